/*
 * Lets the player pick up a character by dragging and carry it over the grid. A drag start waits
 * TIME_TO_WAIT_FOR_MULTI seconds and carries only if fewer than two touches are active, so
 * multi-touch gestures are not taken as pickups. WatchDrag calls Pickup, moves the character each
 * frame toward the cell under the touch, and calls Drop when input stops or the character is no
 * longer held.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;

public class CharacterTouchHandler : TouchHandler {
	
	protected Character character;
	protected Vector3 target;

	protected bool watchingDrag;

	protected override void Awake () {
		base.Awake();
		character = GetComponent<Character>();
	}

	protected override ITouchable GetTouchable () {
		return GetComponent<Character>();
	}

	public override void OnBeginDrag (PointerEventData eventData) {
		// watchingForMultiTouch stops a second delay coroutine from starting while one is pending.
		if (Available() && !watchingForMultiTouch) {
			StartCoroutine(CharacterPickupAfterDelay());
		}
	}

	IEnumerator CharacterPickupAfterDelay () {
		watchingForMultiTouch = true;
		yield return new WaitForSeconds(TIME_TO_WAIT_FOR_MULTI);
		if (Input.touches.Length < 2 && !watchingDrag) {
			StartCoroutine(WatchDrag());
		}
		watchingForMultiTouch = false;
	}

	protected virtual IEnumerator WatchDrag () {
		watchingDrag = true;

		character.Pickup();

		while (watchingDrag && character != null && character.pickedUp &&
		       TouchManager.instance.RecievingInput()) {
			var loc = TouchManager.instance.GetGridLocation();
			if (loc != null && loc.IsAvailableForCharacter()) {
				// On a free cell, the target is set at the configured float height and recorded as
				// lastValidGround unless the cell is water. On an occupied cell, the character
				// snaps to the occupier's position for it.
				if (loc.Occupier == null) {
							var targ = loc.transform.position;
					targ.y = CharacterConfig.instance.characterFloatHeight;
							character.SetMoveTarget(targ);
							if (!loc.isWater) {
								GetComponent<CharacterPathfinder>().lastValidGround = loc;
							}
					} else {
						var targ = loc.Occupier.GetCharacterPosition(character);
						transform.position = targ;
					character.SetMoveTarget(targ);
				}
			}
			yield return null;
		}

		character.Drop();
		
		Debug.Log("dropping: " + gameObject.name);
		watchingDrag = false;
	}

	public override bool Available () {
		if (ProcessBuildStages.activeProcessBuild != null) {
			return false;
		}

		if (SelectionManager.instance.tripleSelectionUI.combining) {
			return false;
		}

		if (DestructionManager.instance.destructionMode) {
			return false;
		}
		
		if (!TutorialManager.instance.CanMoveCharacters()) {
			return false;
		}
		
		return true;
	}

	protected override void SelectObject () {
		SelectionManager.instance.SelectGridObject(null);
		QuestManager.instance.CheckShowRequest(character);
	}
}
