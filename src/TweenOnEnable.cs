/*
 * Each time it is enabled or StartTween is called, offsets the object from its first-recorded
 * position by moveCurve(t) times initialOffset over timeUntilFinished seconds, then snaps back to
 * that position. UI elements move their anchoredPosition; other objects move their world position.
 */
using UnityEngine;
using System.Collections;

public class TweenOnEnable : MonoBehaviour {
	public float moveSpeed = 1.0f;

	public Vector3 initialOffset;

	public AnimationCurve moveCurve;

	public float timeUntilFinished;

	private bool initPosSet = false;
	private Vector3 target;
	private bool uiElement;

	private bool canTween = true;

	void OnEnable() {
		StartTween();
	}

	public void StartTween() {
		// The rest position is recorded only once, so restarting mid-tween doesn't make a shifted
		// position the new base.
		if (!initPosSet) {
			if (GetComponent<RectTransform>() == null) {
				target = this.transform.position;
			} else {
				target = this.GetComponent<RectTransform>().anchoredPosition;
				uiElement = true;
			}

			initPosSet = true;
		}
		// Stops any running tween so two never fight over the position.
		StopAllCoroutines();
		StartCoroutine(TweenPosition());
	}

	IEnumerator TweenPosition() {
		float timePassed = 0.0f;

		// SetCanTween(false) ends the loop early, and the object then snaps to its target.
		while (timePassed < timeUntilFinished && canTween) {

			timePassed += Time.deltaTime;
			// With timeUntilFinished 0.5 and timePassed 0.25, the curve is evaluated at 0.5.
			Vector3 targetOffset = moveCurve.Evaluate(timePassed / timeUntilFinished) * initialOffset;
			if (uiElement) {
				MoveRectTransform(targetOffset);
			} else {
				MoveTransform(targetOffset);
			}
			yield return null;
		}

		if (uiElement) {
			MoveRectTransform(Vector3.zero);
		} else {
			MoveTransform(Vector3.zero);
		}
	}

	void MoveRectTransform(Vector3 targetOffset) {
		// Converting to Vector2 drops the z part of the offset.
		Vector2 to = target + targetOffset;
		this.GetComponent<RectTransform>().anchoredPosition = to;
	}

	void MoveTransform(Vector3 targetOffset) {
		targetOffset += target;
		this.transform.position = targetOffset;
	}

	public void SetCanTween(bool canTween) {
		this.canTween = canTween;
	}
}
