using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leads a new snow globe's first play: the intro, opening the build menu, placing the tutorial building
/// and its crystals, its stages, attaching its hero, then tapping the snowflakes for props. Each step opens
/// the gate the next one needs. Whether it is finished rides with the globe's save (LevelData).
/// </summary>
public class TutorialManager : MonoBehaviour
{
    #region Singleton Members
    public static TutorialManager instance;
    #endregion

    #region Serialized Fields
    /// <summary>
    /// The build menu's only offer during the tutorial: the tutorial building.
    /// </summary>
    public GameObject[] previewObjectsForTutorial;
    /// <summary>
    /// The character stage's only offer during the tutorial: the tutorial hero.
    /// </summary>
    public GameObject[] characterObjectsForTutorial;
    /// <summary>
    /// The props the snowflakes give: [0].type is the snowflakes' type, and the snowflake on
    /// tripleOffsets[i] gives [0].level1Objects[i].
    /// </summary>
    public TripleLevelData[] tutorialTriples;
    /// <summary>
    /// The snowflakes' cells, counted from the tutorial building's south-west cell.
    /// </summary>
    public Vector2[] tripleOffsets;
    public TutorialDialogue tutDialogue;
    /// <summary>
    /// Seconds left to look at the props after the last snowflake before the globe plays normally.
    /// </summary>
    public float finishDelay = 3f;
    #endregion

    #region Public Fields
    public bool Finished { get; set; }
    public bool finishedIntro { get; private set; }
    #endregion

    private Step step = Step.Intro;
    private int blocksPlaced;
    private List<Vector2> tripleCells = new List<Vector2>();
    private int snowflakesLeft;

    #region Instance Methods
    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// The building and the character stage report no step of their own, so their start is watched.
    /// </summary>
    private void Update()
    {
        ProcessBuildStages build = ProcessBuildStages.activeProcessBuild;
        if (step == Step.PlaceBuilding && build != null)
        {
            NextStep(Step.PlaceCrystals, TutorialDialogue.Clip.PlaceCrystals);
        }
        else if (step == Step.Build && build != null && build.currentBuildStage is ProcessCharacterBuildStage)
        {
            NextStep(Step.AttachCharacter, TutorialDialogue.Clip.AttachCharacter);
        }
    }

    public void StartTutorial()
    {
        step = Step.Intro;
        tutDialogue.PlayOneOff(TutorialDialogue.Clip.Intro);
        StartCoroutine(WaitForIntro());
    }

    /// <summary>
    /// The camera's zoom-in after the intro has ended.
    /// </summary>
    public void FinishedMove()
    {
        NextStep(Step.OpenBuildMenu, TutorialDialogue.Clip.OpenBuildMenu);
        // Closing the tray brings up the build button this step asks for.
        SelectionManager.instance.SetCreationPanelOn(false);
    }

    public void OpenedBuildMenu()
    {
        if (step == Step.OpenBuildMenu)
        {
            NextStep(Step.PlaceBuilding, TutorialDialogue.Clip.PlaceBuilding);
        }
    }

    /// <summary>
    /// A crystal was put in an empty slot; once every slot is filled the stages follow.
    /// </summary>
    public void PlacedBlock()
    {
        if (step == Step.PlaceCrystals && ++blocksPlaced == ProcessBuildStages.activeProcessBuild.GetComponent<ProcessBlockHandler>().blockLocations.Length)
        {
            step = Step.Build;
        }
    }

    public void AttachedCharacter()
    {
        if (step == Step.AttachCharacter)
        {
            step = Step.TapSnowflakes;
        }
    }

    public void StopIdleDialogue()
    {
        tutDialogue.StopIdle();
    }

    public bool CanMoveCharacters()
    {
        return Finished;
    }

    public bool CanMoveBuilding()
    {
        return Finished || step == Step.PlaceBuilding;
    }

    public bool CanMoveCamera()
    {
        return Finished || step >= Step.TapSnowflakes;
    }

    public bool ShowDestructionButton()
    {
        return Finished;
    }

    public bool ShowBuildButton()
    {
        return Finished || step == Step.OpenBuildMenu || step == Step.PlaceBuilding;
    }

    /// <summary>
    /// The free cells of tripleOffsets around the finished tutorial building, where its snowflakes fall.
    /// </summary>
    public List<Vector2> GetTriplePossibilities(ProcessGridObject spawner)
    {
        Vector2 corner = spawner.gridLocData.southWestCorner[0];
        List<Vector2> free = new List<Vector2>();
        tripleCells.Clear();
        foreach (Vector2 offset in tripleOffsets)
        {
            tripleCells.Add(corner + offset);
            GridLocation location = GridManager.instance.GetGridLocation(corner + offset);
            if (location != null && !location.IsOccupied() && location.IsAvailable())
            {
                free.Add(corner + offset);
            }
        }
        snowflakesLeft = free.Count;
        NextStep(Step.TapSnowflakes, TutorialDialogue.Clip.TapSnowflake);
        return free;
    }

    /// <summary>
    /// The prop a tapped snowflake gives, fixed by its cell; the last one ends the tutorial.
    /// </summary>
    public GameObject GetSpecificTriple(Vector2 gridCoord)
    {
        GameObject[] props = tutorialTriples[0].level1Objects;
        int index = Mathf.Max(tripleCells.IndexOf(gridCoord), 0);
        if (--snowflakesLeft == 0)
        {
            StartCoroutine(FinishAfterDelay());
        }
        return props[index % props.Length];
    }
    #endregion

    #region Private Methods
    private void NextStep(Step newStep, TutorialDialogue.Clip idleLine)
    {
        step = newStep;
        tutDialogue.PlayIdle(idleLine);
    }

    /// <summary>
    /// From here the globe plays normally: every gate is open, the buttons come back and the
    /// DialogueManager's lines (idle lines included) play.
    /// </summary>
    private void Finish()
    {
        Finished = true;
        step = Step.Done;
        DialogueManager.instance.SetActivated(true);
        SelectionManager.instance.ResetUI();
    }
    #endregion

    #region Coroutines
    private IEnumerator WaitForIntro()
    {
        // The camera holds on the globe until the intro line has played.
        while (tutDialogue.IsPlaying())
        {
            yield return null;
        }
        finishedIntro = true;
    }

    private IEnumerator FinishAfterDelay()
    {
        tutDialogue.StopIdle();
        yield return new WaitForSeconds(finishDelay);
        tutDialogue.PlayOneOff(TutorialDialogue.Clip.Finish);
        Finish();
    }
    #endregion

    private enum Step { Intro, OpenBuildMenu, PlaceBuilding, PlaceCrystals, Build, AttachCharacter, TapSnowflakes, Done }
}
