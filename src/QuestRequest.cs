/*
 * Tracks one build request tied to a character. The constructor reads the request id from the
 * prefab and picks grid cells sized to it. Each HandleQuest call moves the request on: it sends
 * the character to an attach point near the cells, marks arrival, and later checks whether the
 * character strayed or the cells were filled. Show reveals the outline once the character stands
 * at the point. Completes matches a finished build against the request, and Cleanup destroys the
 * attach point and the outline.
 */
using UnityEngine;

public class QuestRequest
{
    public const int SQUARE_SLACK = 0;

    public const float CHARACTER_ATTACH_RANGE = 4f;

    private GameObject referencePrefab;

    private GameObject attachPoint;

    private GameObject outline;

    private int diameter;

    public bool cancelled = false;

    public Character character { get; private set; }

    public GridLocation[] gridLocations { get; private set; }

    public bool hasShownRequest { get; private set; }

    public bool characterArrived { get; private set; }

    public bool finished { get; private set; }

    public string requestId { get; private set; }

    public QuestRequest(GameObject prefab, Character character)
    {
        referencePrefab = prefab;
        this.character = character;
        hasShownRequest = false;
        // Searches inactive children too and takes the first match; a prefab with no
        // SaveableObject makes this index throw.
        SaveableObject saveable = referencePrefab.GetComponentsInChildren<SaveableObject>(true)[0];
        requestId = saveable.saveId;
        DetermineGridLocation();
    }

    public bool Completes(GameObject newlyConstructed)
    {
        // The id is read where the constructor reads it, from the first SaveableObject in the
        // build or its children.
        if (newlyConstructed.GetComponentInChildren<SaveableObject>() != null && newlyConstructed.GetComponentInChildren<SaveableObject>().saveId == requestId)
        {
            // A matching id is not enough: the build's GridObject must also overlap the requested
            // cells.
            return QuestHelper.CheckOverlaps(newlyConstructed.GetComponent<GridObject>(), gridLocations);
        }
        return false;
    }

    public GameObject Show()
    {
        // Only the first call made with the character at its point creates the outline, plays the
        // sound, zooms and records analytics; any later call only returns the prefab.
        if (!hasShownRequest && CharacterAtQuestPoint())
        {
            hasShownRequest = true;
            outline = QuestHelper.CreateOutline(referencePrefab, gridLocations);
            SoundManager.instance.PlaySound(SoundConfig.instance.questTapSound, 1f);
            character.StartCoroutine(character.ZoomOnCharacter());
            QuestAnalyticsHandler.RecordClickedQuest(character);
        }
        return referencePrefab;
    }

    public GameObject GetPrefab()
    {
        return referencePrefab;
    }

    public bool CanShow(Character checker)
    {
        return checker == character;
    }

    public void SetupQuestDisplay(GameObject obj)
    {
        if (obj.GetComponent<ProcessBuildStages>() != null)
        {
            obj.GetComponent<ProcessBuildStages>().SetupForDisplay();
        }
    }

    public bool AvailableForCompletion()
    {
        return hasShownRequest && characterArrived;
    }

    private void DetermineGridLocation()
    {
        int square;
        // Triple grid objects need twice their width, so width 3 gives a square of 6; SQUARE_SLACK
        // adds 0. The size is kept as diameter for CheckFilled.
        if (referencePrefab.GetComponent<TripleGridObject>() != null)
        {
            square = referencePrefab.GetComponent<GridObject>().width * 2;
        }
        else
        {
            square = referencePrefab.GetComponent<GridObject>().width;
        }
        square += SQUARE_SLACK;
        diameter = square;
        gridLocations = QuestHelper.FindIdealLocation(square);
    }

    private void CheckArrived()
    {
        if (character != null)
        {
            // Arrival attaches the hero to a HeroCharacterAttachPoint added to the existing attach
            // point object and starts the quest idle animation.
            AttachCharacter(QuestHelper.FindVisibleHeroAttach(gridLocations));
        }
    }

    private void AttachCharacter(Vector3 pointToAttach)
    {
        Debug.Log("attaching character to quest point");
        characterArrived = true;
        character.GetComponent<HeroCharacter>().Attach(attachPoint.AddComponent<HeroCharacterAttachPoint>());
        character.GetComponent<CharacterAnimator>().PlayQuestIdle();
    }

    private bool CheckCharacterValid()
    {
        if (character == null)
        {
            return false;
        }
        // Once arrived, a character more than 4 units from its attach point makes the request
        // invalid.
        if (characterArrived && attachPoint != null && Vector3.Distance(attachPoint.transform.position, character.transform.position) > CHARACTER_ATTACH_RANGE)
        {
            return false;
        }
        // A lost attach point destroys the outline, yet the request still counts as valid.
        if (attachPoint == null)
        {
            Cleanup();
        }
        return true;
    }

    private bool CheckFilled()
    {
        // Filling is checked only while no build is in progress; the result is kept in finished.
        if (ProcessBuildStages.activeProcessBuild == null)
        {
            finished = QuestHelper.CheckFilled(gridLocations, diameter, requestId);
            return finished;
        }
        return false;
    }

    /// <summary>
    /// Returns false when the request is cancelled, the character is invalid or the cells are
    /// filled. The branches run in order: create the attach point, then mark arrival within 1 unit,
    /// then handle an off-screen character. Validity and filling are checked only after arrival.
    /// </summary>
    public bool HandleQuest()
    {
        bool isValid = true;
        if (cancelled)
        {
            return false;
        }
        if (!characterArrived && character != null && attachPoint == null)
        {
            Vector3 visibleHeroAttach = QuestHelper.FindVisibleHeroAttach(gridLocations);
            attachPoint = DesireSatisfier.CreateAndAssignQuestDesire(visibleHeroAttach, character);
        }
        else if (character != null && !characterArrived && Vector3.Distance(character.transform.position, attachPoint.transform.position) < 1f)
        {
            CheckArrived();
        }
        else if (character != null && !characterArrived)
        {
            // When both the character's renderer bounds and a 1-unit box at the attach point are
            // off screen, arrival is marked without the walk finishing.
            bool charFailsBounds = !CharacterManager.instance.IsPositionVisible(character.GetComponentInChildren<Renderer>().bounds);
            if (charFailsBounds && !CharacterManager.instance.IsPositionVisible(new Bounds(attachPoint.transform.position, Vector3.one)))
            {
                UnityEngine.Debug.Log("Teleporting offscreen character!");
                CheckArrived();
            }
        }
        else if (!CheckCharacterValid())
        {
            isValid = false;
        }
        else if (CheckFilled())
        {
            isValid = false;
        }
        bool noBuildActive = ProcessBuildStages.activeProcessBuild == null;
        // Highlights show only for a shown, still valid request while no build is active; the
        // outline is hidden during a build.
        if (isValid && hasShownRequest && noBuildActive)
        {
            TouchManager.instance.HandleHighlights(gridLocations, true, GridHighlight.DisplayState.Quest, null);
        }
        if (outline != null)
        {
            outline.SetActive(noBuildActive);
        }
        return isValid;
    }

    public void Cleanup()
    {
        UnityEngine.Object.Destroy(attachPoint);
        UnityEngine.Object.Destroy(outline);
    }

    public bool CharacterAtQuestPoint()
    {
        if (character == null || attachPoint == null)
        {
            return false;
        }
        // Uses the same 1-unit threshold that HandleQuest uses to mark arrival.
        return Vector3.Distance(character.transform.position, attachPoint.transform.position) < 1f;
    }
}
