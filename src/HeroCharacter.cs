/*
 * A player-movable hero that can be dropped onto grid objects to attach to them, or among other
 * heroes to start a party. Pickup ends any SvenRide relation, empties home and floats the hero
 * with gravity off. Drop reverses this, anchors the hero at the drop point, then tries to attach
 * on the occupied cell under the touch or checks for a party.
 */
using UnityEngine;
using System.Collections;

public class HeroCharacter : Character {

	public HeroCharacterAttachPoint home;
	public float partyTurnSpeed;
	Vector3 anchor;
	bool anchored;
	public Sprite mapSprite;
	public DialogueManager.SubType dialogueType;
	public System.Action OnAttach = () =>{};

	public float rideOffset;

	/// <summary>
	/// Limits x and z to anchorDistance around the anchor, gives zero height and centers the result
	/// on the anchor. For example, anchor x 0, distance 5 and existing x 2..10 give a width of 3.
	/// </summary>
	public Bounds FindBoundsWithinAnchor (Bounds existingBounds) {
		if (!anchored) {
			return existingBounds;
		}

		var boundsMaxX = Mathf.Min(anchor.x + CharacterConfig.instance.anchorDistance, existingBounds.max.x);
		var boundsMinX = Mathf.Max(anchor.x - CharacterConfig.instance.anchorDistance, existingBounds.min.x);
		var boundsMaxZ = Mathf.Min(anchor.z + CharacterConfig.instance.anchorDistance, existingBounds.max.z);
		var boundsMinZ = Mathf.Max(anchor.z - CharacterConfig.instance.anchorDistance, existingBounds.min.z);

		var newBounds = new Bounds(anchor, new Vector3(boundsMaxX - boundsMinX, 0, boundsMaxZ - boundsMinZ));
		return newBounds;
	}

	public void SetAnchor (Vector3 position) {
		anchor = position;
		anchored = true;
	}

	public override void Drop () {
		base.Drop();
		SetAnchor(transform.position);
		gameObject.layer = LayerMask.NameToLayer("Character");
		GetComponent<Rigidbody>().useGravity = true;
		CheckAttach();
		// If home points back at this hero after CheckAttach, the attach succeeded; otherwise the
		// party check and the ordinary drop path run.
		if (home == null || home.occupier != this) {
			CheckUserSetActions();
			OnDropped();
		} else {
			OnAttach();
		}
	}

	public override void Pickup () {
		// Both sides of a ride are dismounted: when this hero sits under a SvenRide parent, and
		// when it carries a rider itself.
		if (transform.parent != null && transform.parent.GetComponent<SvenRide>() != null) {
			transform.parent.GetComponent<SvenRide>().Dismount();
		}

		if (GetComponent<SvenRide>() != null && GetComponent<SvenRide>().rider != null) {
			GetComponent<SvenRide>().Dismount();
		}

		if (home != null) {
			home.AttachOccupier(null);
		}

		base.Pickup();
		gameObject.layer = LayerMask.NameToLayer("CharacterFloating");
		GetComponent<Rigidbody>().useGravity = false;
	}


	public bool AvailableToIrritate () {
		return !pickedUp;
	}

	void CheckUserSetActions () {
		// The sensor excludes this hero's own collider, so two other heroes nearby make a party of
		// three.
		var possibles = GetComponent<CharacterSensor>().GetCustomSatisfactionNearby(CharacterConfig.instance.userActionRange, CharacterConfig.instance.characterLayer);
		var partyGoers = new System.Collections.Generic.List<HeroCharacter>();
		foreach (var thing in possibles) {
			if (thing.GetComponent<HeroCharacter>() != null) {
				partyGoers.Add(thing.GetComponent<HeroCharacter>());
			}
		}

		if (partyGoers.Count > 1) {
			partyGoers.Add(this);
			PartyDesireSatisfier.CreateParty(partyGoers);
		}
	}

	void CheckAttach () {
		GridLocation location = TouchManager.instance.GetGridLocation();
		if (location != null && location.IsOccupied()) {
			AttachToGridObject(location.Occupier);
		}
	}

	public void AttachToGridObject (GridObject gridObject) {
		if (gridObject == null) {
			return;
		}
		Attach (FindClosestAttach(gridObject, transform.position));
		TutorialManager.instance.AttachedCharacter();
	}

	public void Attach (HeroCharacterAttachPoint attach) {
		if (attach != null) {
			if (!string.IsNullOrEmpty(attach.animationNameToTrigger)) {
				Debug.Log("Attachment was manual");
				GetComponent<Character>().StartCoroutine(ZoomOnCharacter());
			}
			attach.AttachOccupier(this);
		}
	}

	public void Detach () {
		if (home != null) {
			home.Release();
		}
	}
	
	/// <summary>
	/// Compares horizontal distance only, since both points are flattened to y 0. Returns null if
	/// there are no attach points; on a tie the first one found is kept.
	/// </summary>
	public static HeroCharacterAttachPoint FindClosestAttach (GridObject gridObject, Vector3 pos) {
		float minDist = float.MaxValue;
		HeroCharacterAttachPoint closest = null;
		var groundedPos = pos;
		groundedPos.y = 0;
		foreach (var attach in gridObject.GetComponentsInChildren<HeroCharacterAttachPoint>()) {
			var groundedAttach = attach.transform.position;
			groundedAttach.y = 0;
			if (Vector3.Distance(groundedAttach, groundedPos) < minDist) {
				minDist = Vector3.Distance(groundedAttach, groundedPos);
				closest = attach;
			}
		}
		return closest;
	}

	IEnumerator PopAfterDelay (float popTime) {
		yield return new WaitForSeconds(popTime);
		if (home != null && !TutorialManager.instance.Finished) {
			home.AttachOccupier(null);
		}
	}

	protected override float GetMaxVelocity () {
		return CharacterConfig.instance.maxHeroVelocity;
	}

	protected override void HandleCollisionWithWorldObject (GameObject worldObj) {

	}
}
