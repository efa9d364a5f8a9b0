/*
 * Each test taps the build button, drags items out of the preview tray with DragFromTray or Hold,
 * and checks the build in progress, the grid cells it holds and the log. A build is reached
 * through ProcessBuildStages.activeProcessBuild, and its currentBuildStage is cast to the stage
 * the steps have reached: structure, then decoration, then character. BuildBase runs the shared
 * first part, a house and four crystals, which the troll and cancel tests build on. The same tray
 * slot numbers pick different items as the stages go on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Buildings: placing one from the tray, building it stage by stage from the chosen crystals, parts and
/// decorations, and cancelling a build; where a footprint may go, and what a structure choice keeps.
/// </summary>
public class BuildingTests : GameTest
{
    /// <summary>
    /// Drops the house on cells (1..2, 3..4), as the first test asserts; the cancel test checks
    /// these same four cells.
    /// </summary>
    private readonly Vector3 middle = new Vector3(2.5f, 0f, 4.5f);

    /// <summary>Drags from a tray slot to where the camera shows a world point, and holds there a moment.</summary>
    private void Hold(int slot, Vector3 world)
    {
        // The start is the tray item's screen point and the end is the world point seen through
        // the current camera; the end's z is set to 0 for the lerp.
        Vector3 from = InputScript.PointOf(PreviewManager.instance.previewObjects[slot]), to = Camera.main.WorldToScreenPoint(world);
        Player.Down(from);
        // Thirty moves at i/30, from 1/30 to 30/30, so the last one lands exactly on the target.
        // The wait 15 keeps the finger down on the spot before it lifts.
        for (int i = 1; i <= 30; i++)
        {
            Player.Move(Vector3.Lerp(from, new Vector3(to.x, to.y, 0f), i / 30f));
        }
        Play("wait 15", "up");
    }

    /// <summary>From the build button, a house onto the given point, and a crystal of each colour onto its slots, the last colour first.</summary>
    private ProcessBuildStages BuildBase(int slot, Vector3 world)
    {
        Play("tap @BuildButton", "wait 3");
        DragFromTray(slot, world);
        Play("wait 40"); // the camera comes to the house
        ProcessBuildStages house = ProcessBuildStages.activeProcessBuild;
        BlockLocation[] slots = house.GetComponent<ProcessBlockHandler>().blockLocations;
        // Crystal slots 3, 2, 1, 0 go onto block locations 0..3, which is why the troll test
        // expects materialChoices to be {3, 2, 1, 0}.
        for (int i = 0; i < 4; i++)
        {
            DragFromTray(3 - i, slots[i].transform.position);
            Play("wait 20");
        }
        // Callers cast currentBuildStage to the structure stage straight after this wait, so the
        // build must be past the crystals by then.
        Play("wait 150");
        return house;
    }

    [Fact]
    public void TheBuildButtonOpensTheTrayWithBoughtPackagesOnlyAndAHouseDraggedOutIsPlacedUnlessTheAreaIsFull()
    {
        Globe();
        Enter();
        Play("tap @BuildButton", "wait 3");
        // Opening the tray hides the build button, which the cancel test expects to come back.
        Assert.Null(Named("BuildButton"));
        TouchablePreviewObject[] items = PreviewManager.instance.previewObjects.Select(o => o.GetComponentInChildren<TouchablePreviewObject>()).ToArray();
        // The tray lists both packages, with TrollHouse locked. Tapping it opens the store prompt
        // and logs the package and the store screen.
        Assert.Equal(new[] { "House", "TrollHouse" }, items.Select(i => i.prefabToSpawn.name));
        Assert.Equal(new[] { false, true }, items.Select(i => i.locked));
        Player.Tap(InputScript.PointOf(PreviewManager.instance.previewObjects[1]));
        Play("tap @StorePrompt/CloseButton");
        Assert.Contains("Kristoff_package, store_screen", Log);
        // Dragging the locked TrollHouse out must start no build.
        DragFromTray(1, middle);
        Assert.True(ProcessBuildStages.activeProcessBuild == null);

        // Adding 1000 to the object count gets the next placement refused with the max-objects
        // panel. Subtracting it again restores the count, so the third drag succeeds.
        GridObjectCounter.Instance.Add(1000);
        DragFromTray(0, middle);
        Play("tap @MaxObjectsPanel/CloseButton");
        Assert.True(ProcessBuildStages.activeProcessBuild == null);
        GridObjectCounter.Instance.Subtract(1000);
        DragFromTray(0, middle);
        Play("wait 5");
        ProcessBuildStages house = ProcessBuildStages.activeProcessBuild;
        // From middle (2.5, 4.5) the footprint is these four cells, in this order, and each has
        // the house's GridObject as its Occupier.
        Assert.Equal(new[] { Cell(1, 3), Cell(1, 4), Cell(2, 3), Cell(2, 4) }, house.GetComponent<GridObject>().GetGridLocation());
        Assert.All(house.GetComponent<GridObject>().GetGridLocation(), cell => Assert.Equal(house.GetComponent<GridObject>(), cell.Occupier));
        Assert.Contains("Audio: PlacedBuilding", Log);
        Assert.NotNull(Named("ProcessPanel"));
        // Once the house is placed, four tray slots hold BuildBlockGridObject items, the four
        // crystals that BuildBase drags.
        Assert.Equal(4, PreviewManager.instance.previewObjects.Count(o => o.GetComponentInChildren<BuildBlockGridObject>() != null));
    }

    /// <summary>
    /// Three drops at (x, 0, y). (0, 4) is at the grid's edge and must be moved inside, onto
    /// columns 0..1 and rows 3..4. (2, 2) lies over an unbought zone, and (4, 6) is the Mountain0
    /// saved below. An empty refusal means the placement must succeed.
    /// </summary>
    [Theory]
    [InlineData(0, 4, "")]
    [InlineData(2, 2, "PlaceOnLockedIap")]
    [InlineData(4, 6, "InvalidPlaceLocation")]
    public void AFootprintAgainstTheGridsEdgeIsMovedInsideAndOneOverAnUnboughtZoneOrATakenCellIsRefused(int x, int y, string refusal)
    {
        // A saved world with one Mountain0 at position (4, 0.05, 6), holding grid cell (4, 6), the
        // cell the third case aims at.
        Globe("<triplers><position><x>4</x><y>0.05</y><z>6</z></position><XmlQuaternion><x>0</x><y>0</y><z>0</z><w>1</w></XmlQuaternion>"
            + "<prefabName>Mountain0</prefabName><gridLocations><x>4</x><y>6</y></gridLocations></triplers>");
        Enter();
        Play("tap @BuildButton", "wait 3");
        DragFromTray(0, new Vector3(x, 0f, y));
        Play("wait 5");
        if (refusal == "")
        {
            Assert.Equal(new[] { Cell(0, 3), Cell(0, 4), Cell(1, 3), Cell(1, 4) }, ProcessBuildStages.activeProcessBuild.GetComponent<GridObject>().GetGridLocation());
            return;
        }
        Assert.Contains("Audio: " + refusal, Log);
        Assert.True(ProcessBuildStages.activeProcessBuild == null);
        // After a refusal the target cell must not be held by a building, and the tray must stay
        // open for another try.
        Assert.False(Cell(x, y).Occupier is ProcessGridObject);
        Assert.True(PreviewCanvas.instance.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void ABoughtTrollHouseGoesUpFromTheChosenCrystalsPartsAndLanternAndItsTrollStandsWhileAHeroSitsOnIt()
    {
        // Kristoff's package is marked owned before Restart, so the restarted game treats
        // TrollHouse as bought.
        Billing.MarkOwnedForTest("kristoff");
        Restart();
        Globe("", "True");
        Enter();
        // The troll house goes at (8, 0, 3) from tray slot 1, with the crystals in BuildBase's
        // order.
        ProcessBuildStages house = BuildBase(1, new Vector3(8f, 0f, 3f));
        Assert.Equal(new[] { 3, 2, 1, 0 }, house.materialChoices);
        // The first structure choice is the rock; the end asserts that it is hidden while a hero
        // sits and shown again when she leaves.
        GameObject rock = ((ProcessStructureBuildStage)house.currentBuildStage).objectChoices[0];
        DragFromTray(0, rock.transform.position);
        Play("wait 60");
        ProcessDecorationBuildStage decorations = (ProcessDecorationBuildStage)house.currentBuildStage;
        Assert.Equal(2, decorations.decorationPoints.Length);
        // Holding a decoration on the first of the two points arms the next button: its scale
        // differs between two samples 2 waits apart, so it pulses.
        Hold(0, decorations.decorationPoints[0].transform.position);
        Play("wait 2");
        Vector3 pulse = Named("NextButton").transform.localScale;
        Play("wait 2");
        Assert.NotEqual(pulse, Named("NextButton").transform.localScale);
        Play("tap @NextButton", "wait 60");
        // The character stage offers the Seat and the Bench, and the Bench triggers Sit. Elsa,
        // from slot 0, is dropped on the Seat.
        GameObject[] seats = ((ProcessCharacterBuildStage)house.currentBuildStage).heroAttachPoints;
        Assert.Equal(new[] { "Seat", "Bench" }, seats.Select(s => s.name));
        Assert.Equal("Sit", seats[1].GetComponent<HeroCharacterAttachPoint>().animationNameToTrigger);
        DragFromTray(0, seats[0].transform.position);
        Play("wait 100");

        Assert.True(house.finishedBuild);
        // The single chosen decoration's target is the lantern. Floor, rock and lantern must carry
        // materials 3, 2 and 1, the first three of materialChoices in that order.
        GameObject lantern = decorations.GetDecorationIndexes().Single().target;
        Assert.Equal(new[] { "TrollHouseMaterial3", "TrollHouseMaterial2", "TrollHouseMaterial1" },
            new[] { Named("TrollHouse(Clone)/Base/Floor"), rock, lantern }.Select(g => g.GetComponent<Renderer>().sharedMaterial.name));
        // Finishing must leave snowflakes, play the building stinger, make the Seat Elsa's home,
        // spawn the troll and hide the rock.
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Snowflake"));
        Assert.Contains("Audio: BuildingStinger", Log);
        HeroCharacter elsa = Find<HeroCharacter>();
        Assert.Equal(seats[0], elsa.home.gameObject);
        Assert.NotNull(Named("Troll(Clone)"));
        Assert.False(rock.activeSelf);

        // Dragging Elsa off to middle undoes the seat's effects: her home is cleared, the troll is
        // removed and the rock is shown again.
        Player.Drag(InputScript.PointOf(elsa.gameObject), Camera.main.WorldToScreenPoint(middle), 20);
        Play("wait 60");
        Assert.Null(elsa.home);
        Assert.Null(Named("Troll(Clone)"));
        Assert.True(rock.activeSelf);
    }

    [Fact]
    public void ClosingThePanelCancelsTheBuildAndLeavesTheGridAsBefore()
    {
        Globe();
        Enter();
        ProcessBuildStages house = BuildBase(0, middle);
        // Choice 1, from slot 1, leads to a decoration stage whose only point is LanternPoint.
        DragFromTray(1, ((ProcessStructureBuildStage)house.currentBuildStage).objectChoices[1].transform.position);
        Play("wait 60");
        Assert.Equal(new[] { "LanternPoint" }, ((ProcessDecorationBuildStage)house.currentBuildStage).decorationPoints.Select(p => p.name));
        // The panel is closed mid-build. There must be no active build, and house must compare
        // equal to null once its object is gone, though the test still holds the reference.
        Play("tap @ProcessPanel/CloseButton", "wait 2");
        Assert.True(ProcessBuildStages.activeProcessBuild == null);
        Assert.True(house == null);
        // No highlight pulses remain, the four footprint cells are free and available, the tray is
        // closed and the build button is back: the grid is as it was before the build.
        Assert.DoesNotContain(Object.FindObjectsOfType<Pulse>(), p => p.name.StartsWith("PointHighlight"));
        Assert.All(new[] { Cell(1, 3), Cell(1, 4), Cell(2, 3), Cell(2, 4) }, cell => Assert.True(cell.IsAvailable() && !cell.IsOccupied()));
        Assert.False(PreviewCanvas.instance.GetComponent<Canvas>().enabled);
        Assert.NotNull(Named("BuildButton"));
    }
}
