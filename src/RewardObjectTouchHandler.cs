/*
 * Reward object that drops in from 10 units up, then bobs on idleAnim. When tapped while no build,
 * combine or destruction mode is active, it replaces itself on its grid cell with a triple object
 * and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class RewardObjectTouchHandler : MonoBehaviour, IPointerDownHandler {
	public AudioClip[] tapClips;
	public AnimationCurve idleAnim;
	public TripleHandler.Type type;
	public float offsetFromGround = 0.75f;
	public float dropTimer = 2.0f;

	void Awake() {
		// During the tutorial, the object registers for the TapSnowflake display.
		if (!TutorialManager.instance.Finished) {
			TutorialManager.instance.GetComponent<MultiTutorialDisplayHandler>().AddToDisplay(this.gameObject, TutorialDisplay.Type.TapSnowflake);
		}
	}

	void OnDisable() {
		Debug.Log("--- turning off snowflake");
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (Available()) {
			// Clears the current grid selection before the reward spawns.
			SelectionManager.instance.SelectGridObject(null);
			SoundManager.instance.PlaySound(tapClips[Random.Range(0, tapClips.Length)], 1.0f);
			SpawnReward();
			if (TutorialManager.instance.Finished) {
				DialogueManager.instance.PlayDialogue(DialogueManager.Type.PopSnowflake);
			} else {
				TutorialManager.instance.tutDialogue.PlayOneOff(TutorialDialogue.Clip.PopSnowflake);
			}
		}
	}

	private void SpawnReward() {
		// Only the object's first grid location is used.
		GridLocation loc = GetComponent<GridObject>().GetGridLocation()[0];
		GameObject triple;
		// After the tutorial the triple is chosen by type, and during it by grid coordinate.
		if (TutorialManager.instance.Finished) {
			triple = TripleConfig.instance.GetSpecificStartTriple(type);
		} else {
			triple = TutorialManager.instance.GetSpecificTriple(loc.GridCoord);
		}
		// The cell is released first so the new triple can be placed there.
		GridManager.instance.ReleaseLocation(loc.X, loc.Y);
		GameObject newTriple = GameObject.Instantiate(triple);
		newTriple.GetComponent<GridObjectHighlight>().SetDefaultColor(Color.white);
		Vector2[] pos = new Vector2[] {new Vector2(loc.X, loc.Y)};
		GridManager.instance.AttemptPlaceGridObject(newTriple.GetComponent<GridObject>(), pos, false);
		newTriple.GetComponent<TripleGridObject>().PlayUnmelt();
		ParticleManager.instance.RewardReveal(transform.position);
		// Pathfinding is refreshed over this object's collider bounds, since the object is removed
		// next.
		TripleConfig.instance.UpdatePathfinding(GetComponent<Collider>().bounds);
		Destroy(gameObject);
	}

	IEnumerator Start () {
		// The resting point is computed before the object is lifted 10 units for the drop.
		Vector3 endPosition = transform.localPosition + offsetFromGround * Vector3.up;
		transform.localPosition += Vector3.up * 10;
		Vector3 startPosition = transform.localPosition;
		float timer = dropTimer;
		while (timer > 0) {
			timer -= Time.deltaTime;
			// With dropTimer 2 and timer 1 this gives the midpoint. Once timer reaches zero or
			// less, Lerp clamps to endPosition.
			transform.localPosition = Vector3.Lerp(endPosition, startPosition, timer/dropTimer);
			yield return null;
		}
		// Pathfinding graphs update once, after landing.
		AstarPath.active.UpdateGraphs(GetComponent<Collider>().bounds);
		while (true) {
			timer += Time.deltaTime;
			// Wraps the timer every second so idleAnim loops over its 0–1 range.
			timer %= 1f;
			transform.localPosition = endPosition + Vector3.up * idleAnim.Evaluate(timer);
			yield return null;
		}
	}

	/// <summary>
	/// Taps are ignored during an active build, while combining, or in destruction mode.
	/// </summary>
	private bool Available() {
		if (ProcessBuildStages.activeProcessBuild != null) {
			return false;
		}
		if (SelectionManager.instance.tripleSelectionUI.combining) {
			return false;
		}
		if (DestructionManager.instance.destructionMode) {
			return false;
		}
		return true;
	}
}
