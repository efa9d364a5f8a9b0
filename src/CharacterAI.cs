/*
 * Chooses what a character wants next and where to walk to get it. After a half-second delay, and
 * then every five seconds while the character is wandering and not swimming, DetermineTarget draws
 * a desire. It then picks one nearby satisfier that offers that desire and hands its position to
 * CharacterPathfinder. If nothing nearby matches, it retries after a one-second cooldown.
 * ArrivedAtTarget starts the target's interaction and this character's animation, and
 * CharacterAnimator calls DetermineTarget again as animations play out. A Quest desire makes
 * DetermineTarget and the override methods return early until currentDesire is assigned directly,
 * as ForceTarget does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterAI : MonoBehaviour {
  const float REQUEST_THRESHOLD = 10f;
  const float REQUEST_FREQUENCY = 10f;
  public Desire.Type[] desires;
  public float thoughtFrequency;
  public DesireSatisfier userSetSatisfier;

  CharacterSensor sensors;
  Character character;
  CharacterAnimator anim;
  bool thinking;
  float timeUntilRequest;
  public Desire.Type currentDesire;
  bool waitingForCooldown;
  bool eligibleForNewTarget = true;

  void Awake() {
    sensors = GetComponentInChildren<CharacterSensor>();
    character = GetComponentInChildren<Character>();
    anim = GetComponent<CharacterAnimator>();
  }

  IEnumerator Start() {
    yield return new WaitForSeconds(0.5f);
    DetermineTarget();
    while (true) {
      // Only a character whose last pick was Wander re-plans on this timer; other desires rely on
      // the arrival and animation callbacks to call DetermineTarget.
      if (eligibleForNewTarget == true && anim.swimming == false) {
        yield return new WaitForSeconds(5f);
        // Cleared before the re-think; DetermineTarget sets it back to true only if it picks Wander
        // again.
        eligibleForNewTarget = false;
        DetermineTarget();
      }
      yield return null;
    }
  }

  /// <summary>
  /// Clearing the pathfinder's satisfier stops the pursuit but leaves currentDesire as it was.
  /// </summary>
  public void OverrideDesireAndWait() {
    if (currentDesire == Desire.Type.Quest) {
      return;
    }
    GetComponent<CharacterPathfinder>().targetDesire = null;
  }

  /// <summary>
  /// With a null target, the animator also copies this desire into currentDesire, so the reacting
  /// character takes on the visitor's desire.
  /// </summary>
  public void OverrideDesireForReaction(Desire.Type desire) {
    if (currentDesire == Desire.Type.Quest) {
      return;
    }
    GetComponent<CharacterAnimator>().PlayAnimationForDesire(desire, null);
  }

  public void ArrivedAtTarget(DesireSatisfier target) {
    // A Sven carrying a rider skips the interaction and only picks a new target.
    if (GetComponent<SvenRide>() != null && GetComponent<SvenRide>().rider != null) {
      DetermineTarget();
      return;
    }

    if (target.GetComponent<Character>() != null) {
      target.GetComponent<CharacterAI>().OverrideDesireForReaction(currentDesire);
    }
    target.InteractWith(character.state, character);

    GetComponent<CharacterAnimator>().PlayAnimationForDesire(currentDesire, target);
  }

  // Don't call OverrideDesireAndWait
  public void ForceTarget(Desire.Type newDesire, DesireSatisfier newTarget) {
    // Expects a HeroCharacter on this object whenever Quest is forced.
    if (newDesire == Desire.Type.Quest) {
      HeroCharacter hero = GetComponent<HeroCharacter>();
      if (hero.home != null) {
        hero.home.Release();
      }
    }

    currentDesire = newDesire;
    character.currentDesire = newDesire; // add to character's currentDesire local variable too
    CharacterPathfinder pathfinder = GetComponent<CharacterPathfinder>();
    pathfinder.target.position = newTarget.transform.position;
    pathfinder.targetDesire = newTarget;
  }

  public void DetermineTarget() {
    if (currentDesire == Desire.Type.Quest) {
      return;
    }
    IList<DesireSatisfier> options = sensors.GetSatisfactionNearby();
    float bestValue = float.MinValue;
    DesireSatisfier bestTarget = null;

    // Talk and Dance are one-off, so the pick after either is always Wander, with no random draw.
    if (currentDesire == Desire.Type.Talk || currentDesire == Desire.Type.Dance) {
      currentDesire = Desire.Type.Wander;
    } else {
      // Integer Random.Range excludes the upper bound, so each entry is equally likely; an empty
      // desires array makes this index fail.
      currentDesire = desires[Random.Range(0,desires.Length)];
    }
    
    if(GetComponent<CharacterAnimator>().swimming)
      currentDesire = Desire.Type.Wander;
    if(currentDesire == Desire.Type.Wander)
      eligibleForNewTarget = true;
    
    // Each matching option gets a fresh random score in [0, 10) and the highest wins, which is a
    // uniform random choice; with scores 3.1, 7.4 and 0.9 the second option is taken.
    foreach (DesireSatisfier option in options) {
      if (option.HasDesire(currentDesire)) {
        float currentValue = Random.Range(0f, REQUEST_THRESHOLD);
        if (currentValue > bestValue) {
          bestValue = currentValue;
          bestTarget = option;
        }
      }
    }

    character.currentDesire = currentDesire; // add to character's currentDesire local variable too

    if (bestTarget != null) {
      CharacterPathfinder pathfinder = GetComponent<CharacterPathfinder>();
      pathfinder.target.position = bestTarget.transform.position;
      pathfinder.targetDesire = bestTarget;
    } else if (!waitingForCooldown) {
      StartCoroutine(WaitForFindingNewTarget());
    }
  }

  IEnumerator WaitForFindingNewTarget() {
    waitingForCooldown = true;
    yield return new WaitForSeconds(1);
    waitingForCooldown = false;
    DetermineTarget();
  }

  /// <summary>
  /// Returns true when the link to the target no longer holds: the character is picked up, has no
  /// target, has left the satisfaction area, or the target is a hero whose userSetSatisfier is not
  /// this object.
  /// </summary>
  bool SnapConnection(Character character, DesireSatisfier currentTarget){
    if (character.pickedUp || currentTarget == null) {
      return true;
    }

    if(!currentTarget.WithinSatisfactionArea(character))
      return true;
    if(currentTarget.GetComponent<HeroCharacter>() != null && currentTarget.GetComponent<CharacterAI>().userSetSatisfier != GetComponent<DesireSatisfier>()){
      
      return true;
    }
    return false;
  }
}
