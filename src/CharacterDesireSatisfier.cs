/*
 * Makes a character usable as another character's DesireSatisfier target. The visitor counts as
 * arrived within 1.5 units of the satisfaction point. A visiting Snowgie is told to Bother this
 * object's HeroCharacter.
 */
using UnityEngine;

public class CharacterDesireSatisfier : DesireSatisfier {
  const float MIN_LOVE = 2;
  const float TALK_DELAY = 0.4f;

  CharacterAI characterAI;

  bool talking;

  protected override void Awake() {
    base.Awake();
    characterAI = GetComponent<CharacterAI>();
  }

  public override bool WithinSatisfactionArea(Character character) {
    // The distance check is inclusive, so exactly 1.5 units away still counts as inside.
    return (Vector3.Distance(GetSatisfactionPoint(character), character.transform.position) <= 1.5f);
  }
  

  public override void InteractWith(Character.State interactionType, Character character) {
    if (character is HeroCharacter) {
    } else if (character is SnowgieCharacter) {
      ((SnowgieCharacter)character).Bother(GetComponent<HeroCharacter>());
    }
  }


  /// <summary>
  /// Within range, Talk gives Talking and Dance gives Dancing. Ride gives Riding only if this
  /// object has a SvenRide with no rider, and Talking otherwise. Any other desire gives Talking,
  /// and being out of range gives Walking.
  /// </summary>
  public override Character.State DetermineReactionState(Character character) {
    CharacterAI otherCharacterAI = character.GetComponent<CharacterAI>();
    if (WithinSatisfactionArea(character)) {
      if (otherCharacterAI.currentDesire == Desire.Type.Talk) {
        return Character.State.Talking;
      } else if (otherCharacterAI.currentDesire == Desire.Type.Dance) {
        return Character.State.Dancing;
      } else if(otherCharacterAI.currentDesire == Desire.Type.Ride) {
        SvenRide svenRide = GetComponent<SvenRide>();
        if (svenRide != null && svenRide.rider == null) {
          return Character.State.Riding;
        }
        return Character.State.Talking;
      }
      return Character.State.Talking;
    } else {
      return Character.State.Walking;
    }
  }

  //Used for resetting talking = false when the object is disabled due to picking up
  void OnEnable() {
    talking = false;
  }
}
