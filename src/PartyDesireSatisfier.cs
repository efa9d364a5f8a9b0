/*
 * A temporary satisfier that gathers heroes into a dance party. CreateParty spawns the prefab at
 * the heroes' average ground position and enrolls each one. Each frame, heroes whose AI no longer
 * points here are removed, and the object destroys itself once two or fewer remain. Heroes within
 * 8 units who are not held can join through InteractWith.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyDesireSatisfier : DesireSatisfier {

	List<HeroCharacter> partying = new List<HeroCharacter>();

	
	void Update () {
		if (partying.Count <= 2) {
			Destroy(gameObject);
		} else {
			UpdateParty();
		}
	}

	void UpdateParty () {
		// A second list is used because a List cannot be changed while it is being enumerated.
		var removed = new List<HeroCharacter>();
		foreach (var hero in partying) {
			if (hero.GetComponent<CharacterAI>().userSetSatisfier != this) {
				removed.Add(hero);
			}
		}

		foreach (var character in removed) {
			partying.Remove(character);
		}
	}

	public void SetToPartying (HeroCharacter character) {
		// Skipping heroes already enrolled keeps their desire and dance animation from restarting.
		if (!partying.Contains(character)) {
			partying.Add(character);
			character.ChangeDesire(this, true);
			character.GetComponent<CharacterAnimator>().PlayAnimationForDesire(Desire.Type.Dance, this);
		}
	}

	public override void InteractWith (Character.State interactionType, Character character) {
		if (character is HeroCharacter && WithinSatisfactionArea(character) 
		    && !character.pickedUp) {
			SetToPartying((HeroCharacter)character);
		}
	}

	public override Character.State DetermineReactionState (Character character) {
		if (WithinSatisfactionArea(character)) {
			return Character.State.Playing;
		}
		
		return Character.State.Walking;
	}

	public static void CreateParty (List<HeroCharacter> partyGoers) {
		var center = Vector3.zero;
		foreach (var goer in partyGoers) {
			center += goer.transform.position;
		}
		// The list must be non-empty; HeroCharacter calls this only with three or more heroes.
		center /= partyGoers.Count;
		center.y = 0;
		var partyGO = Instantiate(CharacterConfig.instance.partyPrefab, center, Quaternion.identity);

		foreach (var goer in partyGoers) {
			partyGO.GetComponent<PartyDesireSatisfier>().SetToPartying(goer);
		}
	}

	public override bool WithinSatisfactionArea (Character character) {
		return Vector3.Distance(GetSatisfactionPoint(character), character.transform.position) <= 8;
	}
}
