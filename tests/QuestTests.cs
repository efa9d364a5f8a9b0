using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests: after the tutorial a hero asks for a building or a prop, and what was asked standing on the asked cells
/// earns a snowgie.
/// </summary>
public class QuestTests : GameTest
{
    private const string Turn = "<XmlQuaternion><x>0</x><y>0</y><z>0</z><w>1</w></XmlQuaternion>";
    /// <summary>A saved hero standing at (3, 5).</summary>
    private static string Hero(string name)
    {
        return "<characters><position><x>3</x><y>0.05</y><z>5</z></position>" + Turn + "<prefabName>" + name + "</prefabName></characters>";
    }
    /// <summary>A level-2 mountain on cells (4..5, 0..1).</summary>
    private const string Mountain1 = "<triplers><position><x>4.5</x><y>0.05</y><z>0.5</z></position>" + Turn + "<prefabName>Mountain1</prefabName><gridLocations><x>4</x><y>0</y></gridLocations>"
        + "<gridLocations><x>4</x><y>1</y></gridLocations><gridLocations><x>5</x><y>0</y></gridLocations><gridLocations><x>5</x><y>1</y></gridLocations></triplers>";

    /// <summary>Enters a globe past its tutorial, waits for its request (a building's when asked) and for the hero
    /// to reach it, and taps the hero there.</summary>
    private QuestRequest Reveal(string globe, bool building)
    {
        Globe(globe);
        Enter();
        Ask(building);
        Play("wait 900");
        QuestRequest request = QuestManager.instance.currentRequest;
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

    /// <summary>Has the next request ask for the house (not Kristoff's troll house) or else a level-2 mountain.</summary>
    private static void Ask(bool building)
    {
        QuestManager.instance.buildingRequestChance = building ? 1f : 0f;
        CreationConfig.instance.creationOptions.RemoveAll(g => !g.isDefaultIncluded);
        TripleLevelData mountain = TripleConfig.instance.levelData[0];
        mountain.level2Objects = mountain.level3Objects = mountain.level2Objects.Take(1).ToArray();
        TripleConfig.instance.levelData = new[] { mountain };
    }

    /// <summary>Builds the house from the tray on cells (x - 1 .. x, z - 1 .. z), Anna dragged to its seat when asked.</summary>
    private ProcessBuildStages Build(Vector3 at, bool hero)
    {
        Play("tap @BuildButton", "wait 3");
        DragTo(InputScript.PointOf(PreviewManager.instance.previewObjects[0]), at);
        Play("wait 5");
        ProcessBuildStages house = Find<ProcessBuildStages>();
        foreach (BlockLocation block in house.GetComponent<ProcessBlockHandler>().blockLocations)
        {
            DragFromTray(0, block.transform.position);
            Play("wait 20");
        }
        Play("wait 150");
        DragFromTray(1, ((ProcessStructureBuildStage)house.currentBuildStage).objectChoices[1].transform.position);
        Play("wait 60");
        DragFromTray(0, ((ProcessDecorationBuildStage)house.currentBuildStage).decorationPoints[0].transform.position);
        if (hero)
        {
            Play("wait 60");
            DragFromTray(1, ((ProcessCharacterBuildStage)house.currentBuildStage).heroAttachPoints[0].transform.position);
            Play("wait 100");
        }
        return house;
    }

    /// <summary>A drag from a screen point to a point on the ground; the pointer keeps aiming there while the
    /// camera, moved by the drag, comes to rest.</summary>
    private void DragTo(Vector3 from, Vector3 world)
    {
        Player.Down(from);
        for (int i = 1; i <= 40; i++)
        {
            Player.Move(Vector3.Lerp(from, Screen(world.x, world.z), i / 20f));
        }
        Player.Up();
    }

    private static Vector3 Screen(float x, float z)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        return new Vector3(p.x, p.y, 0f);
    }

    private static int Snowgies
    {
        get { return Object.FindObjectsOfType<SnowgieCharacter>().Length; }
    }

    [Fact]
    public void ThirtySecondsInAHeroAsksWaitsBesideAFreeSeenSpotAndATapThereShowsWhatItAsks()
    {
        Globe(Hero("Elsa"));
        Enter();
        Ask(true);
        Play("wait 840");
        Assert.Null(QuestManager.instance.currentRequest);
        Play("wait 60");
        QuestRequest request = QuestManager.instance.currentRequest;
        HeroCharacter elsa = Find<HeroCharacter>();
        Assert.Same(elsa, request.character);
        Assert.Contains("Audio: StartMissionFemale", Log);
        Play("wait 330");
        Assert.Equal("QuestAttachPoint", elsa.home.name);
        Assert.True(CharacterManager.instance.IsPositionVisible(new Bounds(elsa.transform.position, Vector3.one)));
        Assert.Contains("Audio: MissionIdle", Log);
        Assert.False(request.hasShownRequest);

        Player.Tap(InputScript.PointOf(elsa.gameObject));
        Play("wait 60");
        GameObject outline = Named("House(Clone)");
        Assert.DoesNotContain(outline.GetComponentsInChildren<Component>(), c => c is MonoBehaviour || c is Collider);
        Assert.Equal(new Vector2(2.5f, 4.5f), new Vector2(outline.transform.position.x, outline.transform.position.z));
        Assert.All(request.gridLocations, cell => Assert.StartsWith("QuestHighlight", cell.GetComponent<Renderer>().material.name));
        Assert.Contains("Audio: MissionRevealed", Log);
        Assert.Contains("Analytics GameAction: quest, accept_quest, Elsa", Log);
    }

    [Fact]
    public void BuildingTheAskedHouseOnItsCellsMovesTheHeroInAndEarnsASnowgie()
    {
        QuestRequest request = Reveal(Hero("Elsa"), true);
        HeroCharacter elsa = (HeroCharacter)request.character;
        ProcessBuildStages house = Build(new Vector3(3f, 0f, 5f), false);
        Play("wait 70");
        Assert.True(house.finishedBuild);
        Assert.All(request.gridLocations, c => Assert.Same(house.GetComponent<GridObject>(), c.Occupier));
        Assert.Equal("Seat", elsa.home.name);
        Assert.Null(QuestManager.instance.currentRequest);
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
            GridLocation[] cells = QuestHelper.FindIdealLocation(square);
            Assert.Equal(square * square, cells.Length);
            Assert.All(cells, c => Assert.True(c.IsAvailable() && !c.IsOccupied()));
            Assert.Equal(square - 1, cells.Max(c => c.X) - cells.Min(c => c.X));
        }
        Assert.Null(QuestHelper.FindIdealLocation(5));
        Assert.Single(QuestHelper.GetGridLocFromCorner(Cell(11, 9), 2));
    }

    [Fact]
    public void AHouseBuiltOneCellOffTheAskedCellsLeavesTheRequestOpen()
    {
        QuestRequest request = Reveal(Hero("Elsa"), true);
        Build(new Vector3(4f, 0f, 5f), true);
        Assert.Same(request, QuestManager.instance.currentRequest);
        Assert.Equal(0, Snowgies);
        Assert.Contains("Audio: BuildingStinger", Log);
    }

    [Theory]
    [InlineData(5, 6, false)]
    [InlineData(4, 6, true)]
    public void AnAskedPropEndsTheRequestOnlyWhollyInsideItsSquare(int x, int y, bool inside)
    {
        QuestRequest request = Reveal(Hero("Elsa") + Mountain1, false);
        Assert.Equal("Mountain1", request.requestId);
        GridObject mountain = GridManager.instance.GetGridOccupier(new Vector2(4f, 0f));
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
        QuestRequest request = Reveal(Hero("Kristoff"), true);
        Assert.Contains("Audio: StartMissionMale", Log);
        Character kristoff = request.character;
        Player.Drag(InputScript.PointOf(kristoff.gameObject), Screen(1f, 6f), 20);
        Play("wait 30");
        Assert.Null(QuestManager.instance.currentRequest);
        Assert.Null(Named("House(Clone)"));
        Assert.Null(Named("QuestAttachPoint"));
        Assert.Equal(Desire.Type.Wander, kristoff.GetComponent<CharacterAI>().currentDesire);
        Play("wait 900");
        Assert.NotNull(QuestManager.instance.currentRequest);
    }
}
