/*
 * Shows a desire bubble that follows a character at heightAbove and fades out. SetWantsDesire
 * shows the bubble for 3 seconds. SetSatisfiedDesire resets the timer to 2 seconds only for a type
 * not already shown, and does not reactivate the bubble.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterStateDisplay : MonoBehaviour {

	public DesireIndicator toDisplay;
	public Image bubble;
	public Image inside;
	public float heightAbove;
	const float WANT_DURATION = 3f;
	const float SATISFIED_DURATION = 2f;
	const float FADE_START = 1f;
	Character character;

	Desire.Type displayedType;
	float timeLeft;

	public void Init (Character character) {
		this.character = character;
		bubble.gameObject.SetActive(false);
		inside.gameObject.SetActive(false);
	}

	public void SetSatisfiedDesire (Desire.Type type) {
		if (type != displayedType) {
			timeLeft = SATISFIED_DURATION;
			SetDesire(type);
		}
	}

	public void SetWantsDesire (Desire.Type type) {
		timeLeft = WANT_DURATION;

		bubble.gameObject.SetActive(true);
		SetDesire(type);
	}

	void SetDesire (Desire.Type type) {
		toDisplay = CharacterConfig.instance.desireIndicators[type];
		inside.sprite = toDisplay.icon;
		displayedType = type;
	}

	/// <summary>
	/// Full opacity until the last FADE_START second, then linear: with 0.5 s left, alpha is 0.5.
	/// </summary>
	void SetOpacityByTime () {
		float alphaTarget;
		if (timeLeft > FADE_START) {
			alphaTarget = 1;
		} else if (timeLeft > 0) {
			alphaTarget = timeLeft/FADE_START;
		} else {
			alphaTarget = 0;
		}

		SetAlpha(alphaTarget, bubble);
		SetAlpha(alphaTarget, inside);
	}

	void Update () {
		// Nothing happens until Init has set the character.
		if (character != null) {
			var newPos = character.transform.position + Vector3.up * heightAbove;
			transform.position = newPos;

			// The final decrement takes timeLeft to zero or below, so the last call sets alpha to
			// 0 before the countdown stops.
			if (timeLeft > 0) {
				timeLeft -= Time.deltaTime;
				SetOpacityByTime();
			}
		}
	}

	void SetAlpha (float alpha, Image image) {
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}
}
