/*
 * Times how long a character is dragged and reports it when the drag ends, either as a plain move
 * or as an attach to a building. Awake hooks the Character's pick-up and drop events, plus the
 * attach event when the character is a HeroCharacter, and OnDestroy unhooks them. A pick-up starts
 * a coroutine that builds up the drag time, which the drop and attach handlers then read.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnalyticsHandler : MonoBehaviour
{
    private Character character;
    private float dragTime;

    void Awake()
    {
        character = GetComponent<Character>();
        character.OnDropped += OnDrop;
        character.OnPickedUp += OnPickedUp;

        if (character is HeroCharacter)
        {
            ((HeroCharacter)character).OnAttach += OnAttached;
        }
    }

    private void OnDestroy()
    {
        // Unity's null check also catches a Character that is already destroyed, and in that case
        // unsubscribing is skipped.
        if (character == null)
        {
            return;
        }
        character.OnDropped -= OnDrop;
        character.OnPickedUp -= OnPickedUp;

        if (character is HeroCharacter)
        {
            ((HeroCharacter)character).OnAttach -= OnAttached;
        }
    }

    private void OnDrop()
    {
        Analytics.DMOAnalyticsTimedEvent("character_drag", dragTime);

        Analytics.DMOAnalyticsGameAction("character",
                                    "move_character",
                                    character.characterType.ToString(),
                                    string.Empty);
        
        // Cleared after reporting so that a later event without a fresh pick-up does not resend
        // the old duration.
        dragTime = 0.0f;
    }

    private void OnAttached()
    {
        HeroCharacterAttachPoint attachPoint = ((HeroCharacter)character).home;
        string buildingId = string.Empty;

        // A hero with no home reports an empty building id; otherwise the id is the saveId of the
        // nearest ProcessGridObject above the attach point.
        if (attachPoint != null)
        {
            buildingId = attachPoint.GetComponentInParent<ProcessGridObject>().GetComponent<SaveableObject>().saveId;
        }

        Analytics.DMOAnalyticsTimedEvent("character_attach", dragTime);

        Analytics.DMOAnalyticsGameAction("character",
                                    "attach_character",
                                    buildingId,
                                    character.characterType.ToString());
        
        dragTime = 0.0f;
    }

    private void OnPickedUp()
    {
        StartCoroutine(WatchPickedUp());
    }

    /// <summary>
    /// Adds frame time to dragTime while the character stays picked up. The count stops if this
    /// object is disabled.
    /// </summary>
    private IEnumerator WatchPickedUp()
    {
        dragTime = 0f;

        while (character.pickedUp)
        {
            dragTime += Time.deltaTime;
            yield return null;
        }
    }
}
