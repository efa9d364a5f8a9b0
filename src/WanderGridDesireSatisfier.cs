/*
 * Gives each character its own random wander target near the centre of the grid plane, created on
 * the first request and stored in a dictionary. When the character reaches the target or its path
 * ends, it is told to idle. Meanwhile a coroutine waits idleTime seconds and then replaces the
 * target. Hero characters have the area narrowed by FindBoundsWithinAnchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WanderGridDesireSatisfier : DesireSatisfier
{
  public static WanderGridDesireSatisfier instance;
  public float wanderDistance;
  public float idleTime = 2.0f;

  /// <summary>
  /// An entry stays until ResetCharacter removes it or the coroutine overwrites it.
  /// </summary>
  private Dictionary<Character, Vector3> personalWanderLocs = new Dictionary<Character, Vector3>();
  // This is used to make sure we don't generate a bunch of new wander spots for a character that's choosing one
  private List<Character> choosing = new List<Character>();

  protected override void Awake()
  {
    base.Awake();
    instance = this;
  }

  private void OnDestroy()
  {
    if (instance == this)
    {
      instance = null;
    }
  }

  public override Vector3 GetSatisfactionPoint(Character character)
  {
    if (!personalWanderLocs.ContainsKey(character))
    {
      personalWanderLocs.Add(character, GenerateWanderLocation(character));
    }

    return personalWanderLocs[character];
  }

  public override bool WithinSatisfactionArea(Character character)
  {
    // Compares ground vectors, so a difference in height alone does not keep a character outside
    // the satisfaction range.
    var dist = Vector3.Distance(CharacterPathfinder.GroundVector(GetSatisfactionPoint(character)), CharacterPathfinder.GroundVector(character.transform.position));
    if (dist <= satisfactionRange)
    {
      Debug.Log("---------reached end of wander");
      return true;
    }
    return false;
  }

  public override Character.State DetermineReactionState(Character character)
  {
    if (WithinSatisfactionArea(character) || character.GetComponent<CharacterPathfinder>().AtEndOfPath())
    {
      // The choosing list prevents a second delayed re-pick from starting while one is still
      // waiting for the same character.
      if (!choosing.Contains(character))
      {
        StartCoroutine(ChooseNewWanderLocationAfterDelay(character));
      }
      return Character.State.Idle;
    }

    return Character.State.Walking;
  }

  IEnumerator ChooseNewWanderLocationAfterDelay(Character character)
  {
    choosing.Add(character);
    yield return new WaitForSeconds(idleTime);
    choosing.Remove(character);
    // The character may have been destroyed during the wait, and Unity's null check then skips
    // storing a new target.
    if (character != null)
    {
      personalWanderLocs[character] = GenerateWanderLocation(character);
    }
  }

  public override float GetInertia()
  {
    return INERTIA_VALUE;
  }

  public override bool CanSatisfy(Character character)
  {
    return true;
  }

  private Vector3 GenerateWanderLocation(Character character)
  {
    var relBounds = GridManager.instance.gridPlane.GetComponent<Collider>().bounds;
    if (character is HeroCharacter)
    {
      relBounds = (character as HeroCharacter).FindBoundsWithinAnchor(relBounds);
    }
    // Offsets x and z by up to ±wanderDistance from the bounds centre, not from the bounds
    // extents. For example, centre (10,0,4) and wanderDistance 3 give x in [7,13], z in [1,7] and
    // y 0.1.
    Vector3 newPosition = relBounds.center + new Vector3(Random.Range(-wanderDistance, wanderDistance), 0.1f, Random.Range(-wanderDistance, wanderDistance));

    return newPosition;
  }

  /// <summary>
  /// The next GetSatisfactionPoint call then generates a fresh target for this character.
  /// </summary>
  public void ResetCharacter(Character character)
  {
    personalWanderLocs.Remove(character);
  }
}
