/*
 * Drives the quest cycle through the QuestManager singleton: when a request appears, the hero
 * walking to a visible free spot, the tap that reveals an outlined building or highlighted prop
 * cells, completion by building or moving a prop onto the asked cells, and cancellation by
 * dragging the hero away. Ask narrows the CreationConfig and TripleConfig singletons and must run
 * after Enter but before the request is made. Reveal chains Globe, Enter, Ask and the waits, and
 * hands back the current QuestRequest.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests: after the tutorial a hero asks for a building or a prop, and what was asked standing on the asked cells
/// earns a snowgie.
/// </summary>
public class QuestTests : GameTest
{
    /// <summary>A saved Mountain1 prop on cells (4..5, 0..1).</summary>
    private static readonly string Mountain1 = SavedProp("Mountain1", 4, 0);

    /// <summary>Enters a globe past its tutorial, waits for its request (a building's when asked) and for the hero
    /// to reach it, and taps the hero there.</summary>
    private QuestRequest Reveal(string globe, bool building)
    {
        Globe(globe);
        Enter();
        Ask(building);
        Play("wait 900");
        QuestRequest request = QuestManager.instance.currentRequest;
        // Polls in 10-frame steps, at most 60 times, for the hero to reach the quest point.
        // Running out is not a failure here; the hasShownRequest check after the tap is what
        // catches it.
        for (int i = 0; i < 60 && !request.CharacterAtQuestPoint(); i++)
        {
            Play("wait 10");
        }
        Player.Tap(InputScript.PointOf(request.character.gameObject));
        Assert.True(request.hasShownRequest);
        // The camera follows the hero for three seconds.
        Play("wait 120");
        return request;
    }

    /// <summary>Has the next request ask for a building: the house, or, with only Kristoff's unbought troll house left, a
    /// level-2 mountain instead.</summary>
    private static void Ask(bool building)
    {
        // With the chance at 1, RemoveAll keeps only the creation options whose isDefaultIncluded
        // equals building. Passing false leaves only the non-default options.
        QuestManager.instance.buildingRequestChance = 1f;
        CreationConfig.instance.creationOptions.RemoveAll(g => g.isDefaultIncluded != building);
        TripleLevelData mountain = TripleConfig.instance.levelData[0];
        // The chained assignment makes both arrays one shared array holding the first level-2
        // object. levelData is then cut to that single entry, so a prop request has only one
        // choice.
        mountain.level2Objects = mountain.level3Objects = mountain.level2Objects.Take(1).ToArray();
        TripleConfig.instance.levelData = new[] { mountain };
    }

    private static int Snowgies
    {
        get { return Object.FindObjectsOfType<SnowgieCharacter>().Length; }
    }

    [Fact]
    public void ThirtySecondsInAHeroAsksWaitsBesideAFreeSeenSpotAndATapThereShowsWhatItAsks()
    {
        Globe(SavedCharacter("Elsa", 3, 5));
        Enter();
        Ask(true);
        Play("wait 840");
        Assert.Null(QuestManager.instance.currentRequest);
        Play("wait 60");
        QuestRequest request = QuestManager.instance.currentRequest;
        HeroCharacter elsa = Find<HeroCharacter>();
        Assert.Same(elsa, request.character);
        Assert.Contains("Audio: StartMissionFemale", Log);
        // After 330 more frames Elsa's home is the QuestAttachPoint and she stands in view, yet
        // nothing is shown until she is tapped.
        Play("wait 330");
        Assert.Equal("QuestAttachPoint", elsa.home.name);
        Assert.True(CharacterManager.instance.IsPositionVisible(new Bounds(elsa.transform.position, Vector3.one)));
        Assert.Contains("Audio: MissionIdle", Log);
        Assert.False(request.hasShownRequest);

        Player.Tap(InputScript.PointOf(elsa.gameObject));
        Play("wait 60");
        GameObject outline = Named("House(Clone)");
        // The outline is a bare visual copy with no script or collider. It is centred at (2.5,
        // 4.5), over cells (2..3, 4..5).
        Assert.DoesNotContain(outline.GetComponentsInChildren<Component>(), c => c is MonoBehaviour || c is Collider);
        Assert.Equal(new Vector2(2.5f, 4.5f), new Vector2(outline.transform.position.x, outline.transform.position.z));
        Assert.All(request.gridLocations, cell => Assert.StartsWith("QuestHighlight", cell.GetComponent<Renderer>().material.name));
        Assert.Contains("Audio: MissionRevealed", Log);
        Assert.Contains("Analytics GameAction: quest, accept_quest, Elsa", Log);
    }

    [Fact]
    public void BuildingTheAskedHouseOnItsCellsMovesTheHeroInAndEarnsASnowgie()
    {
        QuestRequest request = Reveal(SavedCharacter("Elsa", 3, 5), true);
        HeroCharacter elsa = (HeroCharacter)request.character;
        ProcessBuildStages house = BuildHouse(new Vector3(3f, 0f, 5f), -1);
        Play("wait 70");
        Assert.True(house.finishedBuild);
        Assert.All(request.gridLocations, c => Assert.Same(house.GetComponent<GridObject>(), c.Occupier));
        Assert.Equal("Seat", elsa.home.name);
        Assert.Null(QuestManager.instance.currentRequest);
        // Exactly one object bears either name, the built house; the outline and the attach point
        // are gone.
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "House(Clone)" || t.name == "QuestAttachPoint");
        Assert.Contains("This character is celebrating!", Log);
        Assert.Same(elsa.GetComponent<CameraTransformParameters>(), MainCameraController.instance.toFollow);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.transform.position == elsa.transform.position);
        Assert.Equal(1, Snowgies);
        Assert.Contains("Audio: QuestStinger", Log);
        Assert.DoesNotContain("Audio: BuildingStinger", Log);
        Assert.Contains("Analytics GameAction: quest, finish_quest, House, Elsa", Log);
    }

    [Fact]
    public void TheIdealSpotIsAFreeSquareInsideTheGridAndThereIsNoneWhenNoneFits()
    {
        Globe(Mountain1);
        Enter();
        for (int square = 1; square <= 4; square++)
        {
            // For sizes 1 to 4 the result is square*square free cells spanning square columns. For
            // example, size 3 gives 9 cells whose x values differ by at most 2.
            GridLocation[] cells = QuestHelper.FindIdealLocation(square);
            Assert.Equal(square * square, cells.Length);
            Assert.All(cells, c => Assert.True(c.IsAvailable() && !c.IsOccupied()));
            Assert.Equal(square - 1, cells.Max(c => c.X) - cells.Min(c => c.X));
        }
        // No free 5x5 square fits while the mountain is on the grid, and the result is null rather
        // than an empty array.
        Assert.Null(QuestHelper.FindIdealLocation(5));
        Assert.Single(QuestHelper.GetGridLocFromCorner(Cell(11, 9), 2));
    }

    [Fact]
    public void AHouseBuiltOneCellOffTheAskedCellsLeavesTheRequestOpen()
    {
        QuestRequest request = Reveal(SavedCharacter("Elsa", 3, 5), true);
        // (4,5) is one cell east of the (3,5) point that the completing build uses, so the house
        // is built but the request stays open.
        BuildHouse(new Vector3(4f, 0f, 5f), 1);
        Assert.Same(request, QuestManager.instance.currentRequest);
        Assert.Equal(0, Snowgies);
        Assert.Contains("Audio: BuildingStinger", Log);
    }

    [Theory]
    [InlineData(5, 6, false)]
    [InlineData(4, 6, true)]
    public void AnAskedPropEndsTheRequestOnlyWhollyInsideItsSquare(int x, int y, bool inside)
    {
        QuestRequest request = Reveal(SavedCharacter("Elsa", 3, 5) + Mountain1, false);
        Assert.Equal("Mountain1", request.requestId);
        GridObject mountain = GridManager.instance.GetGridOccupier(new Vector2(4f, 0f));
        // The two cases differ by one cell in x. Only the drop ending at (4,6) lies wholly in the
        // asked square, which ends the request, adds a snowgie and turns the hero's AI back on.
        DragTo(InputScript.PointOf(mountain.gameObject), new Vector3(x, 0f, y));
        Play("wait 30");
        Assert.Equal(new Vector2(x, y), mountain.GetGridLocation().Last().GridCoord);
        Assert.Equal(inside ? null : request, QuestManager.instance.currentRequest);
        Assert.Equal(inside ? 1 : 0, Snowgies);
        Assert.Equal(inside, request.character.GetComponent<CharacterAI>().enabled);
    }

    [Fact]
    public void MovingTheHeroAwayEndsTheRequestAndANewOneComesLater()
    {
        QuestRequest request = Reveal(SavedCharacter("Kristoff", 3, 5), true);
        Assert.Contains("Audio: StartMissionMale", Log);
        Character kristoff = request.character;
        // Dragging Kristoff to cell (1,6) pulls him off the quest point, which drops the request
        // along with its outline and attach point.
        Player.Drag(InputScript.PointOf(kristoff.gameObject), Screen(1f, 6f), 20);
        Play("wait 30");
        Assert.Null(QuestManager.instance.currentRequest);
        Assert.Null(Named("House(Clone)"));
        Assert.Null(Named("QuestAttachPoint"));
        Assert.NotEqual(Desire.Type.Quest, kristoff.GetComponent<CharacterAI>().currentDesire); // let go to a fresh random desire
        // After a further 900 frames the manager has made a new request.
        Play("wait 900");
        Assert.NotNull(QuestManager.instance.currentRequest);
    }
}
