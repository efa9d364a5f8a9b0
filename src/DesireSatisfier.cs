/*
 * Marks a place a character can go to satisfy desires. Awake copies setupDesires into a dictionary
 * keyed by type, and AddDesire then updates that dictionary. The queries test whether a character
 * is within satisfactionRange of the satisfaction point and pick the state it should enter.
 * Subclasses override the virtual members to change the point, the range test, the reaction or the
 * interaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class DesireSatisfier : MonoBehaviour {

	public const float INERTIA_VALUE = 10;
	public DesireSatiation[] setupDesires;
	Dictionary<Desire.Type, DesireSatiation> desiresSatisfied;
	public float satisfactionRange = 3;

	public bool available = true;

	protected virtual void Awake () {
		desiresSatisfied = new Dictionary<Desire.Type, DesireSatiation>();
		if (setupDesires != null) {
			foreach (var setupDesire in setupDesires) {
				// Dictionary.Add throws on a duplicate type, so each type may appear only once in
				// setupDesires.
				desiresSatisfied.Add(setupDesire.type, setupDesire);
			}
		}
	}						   
	
	public virtual bool HasDesire (Desire.Type type) {
		return desiresSatisfied.ContainsKey(type);
	}

	public float GetDesire (Desire.Type type) {
		if (desiresSatisfied.ContainsKey(type)) {
			return desiresSatisfied[type].value;
		}
		return 0;
	}

	public void AddDesire (Desire.Type type, float value) {
		if (desiresSatisfied.ContainsKey(type)) {
			desiresSatisfied[type].value = value;
		} else {
			desiresSatisfied.Add(type, new DesireSatiation(type, value));
		}
	}
	
	public virtual Vector3 GetSatisfactionPoint (Character character) {
		return transform.position;
	}
	
	/// <summary>
	/// Inside the area, the first type found in the order Talk, Quest, Dance decides the state; any
	/// other desire, or none, gives Looking. Outside the area the result is Walking.
	/// </summary>
	public virtual Character.State DetermineReactionState (Character character) {
		if (WithinSatisfactionArea(character)) {
			if (desiresSatisfied.Count > 0) {
				if (desiresSatisfied.ContainsKey(Desire.Type.Talk)) {
					return Character.State.Talking;
				}
				if (desiresSatisfied.ContainsKey(Desire.Type.Quest)) {
					return Character.State.Questing;
				}
				if (desiresSatisfied.ContainsKey(Desire.Type.Dance)) {
					return Character.State.Dancing;
				}
				return Character.State.Looking;
			} else {
				return Character.State.Looking;
			}
		}
		
		return Character.State.Walking;
	}

	public virtual bool WithinSatisfactionArea (Character character) {
		// Measures 3D distance, height included. With the default range of 3, a character exactly
		// 3 units away counts as inside.
		return Vector3.Distance(GetSatisfactionPoint(character), character.transform.position) <= satisfactionRange;
	}

	public IList<Desire.Type> GetDesires () {
		return desiresSatisfied.Keys.ToList();
	}

	public virtual float GetInertia () {
		return INERTIA_VALUE;
	}

	public virtual bool CanSatisfy (Character character) {
		return WithinSatisfactionArea(character);
	}

	public virtual void InteractWith (Character.State interactionType, Character character) {

	}

	/// <summary>
	/// Reads the first setup entry, not the dictionary, so setupDesires must be non-empty.
	/// </summary>
	public Desire.Type GetDesiredType () {
		return setupDesires[0].type;
	}

	/// <summary>
	/// AddComponent runs Awake at once, so the dictionary exists before AddDesire, but the
	/// setupDesires assigned later are not copied into it. That is why Quest goes into both: the
	/// dictionary for the queries and the array for GetDesiredType. Range 0 means only the exact
	/// point counts as inside.
	/// </summary>
	public static GameObject CreateAndAssignQuestDesire (Vector3 position, Character character) {
		Debug.Log("Assigning quest desire to character " + character.characterType);
		var attachGO = new GameObject("QuestAttachPoint");
		attachGO.transform.position = position;
		var satisfier = attachGO.AddComponent<DesireSatisfier>();
		satisfier.AddDesire(Desire.Type.Quest, 0);
		satisfier.satisfactionRange = 0;
		var satiation = new DesireSatiation(Desire.Type.Quest, 0);
		satisfier.setupDesires = new DesireSatiation[] {satiation};

		character.GetComponent<CharacterAI>().ForceTarget(Desire.Type.Quest, satisfier);
		character.GetComponentInChildren<Animator>().Play("Idle");

		return attachGO;
	}
}
