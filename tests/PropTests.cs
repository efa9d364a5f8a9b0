/*
 * Covers props on the globe grid: the snowflakes a finished house drops, what a tapped one
 * becomes, dragging a prop onto a taken cell or beside props of its kind, the combine panel and
 * its preview, the merge done without a panel, and which groups of four count as a chain. Each
 * check builds a saved globe from SavedProp strings, enters it, drives input, and reads grid
 * occupancy through At, the SelectionManager and PreviewManager singletons, material tints and the
 * Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Props: a finished building's snowflakes, moving a prop, combining four matching props into the next level, and
/// the chain rules the combine rests on.
/// </summary>
public class PropTests : GameTest
{
    /// <summary>A saved prop with its south-west cell at (x, y), as many cells square as its level plus one.</summary>
    private static GridObject At(int x, int y)
    {
        // A prop that covers several cells is returned from each of them. The merge checks use
        // this to test a merged prop's extent.
        return GridManager.instance.GetGridOccupier(new Vector2(x, y));
    }

    private static Color Tint(GridObject prop)
    {
        // The asserts tell props apart by tint: green marks a highlighted chain, and blue marks
        // the B subtypes.
        return prop.GetComponentInChildren<Renderer>().material.color;
    }

    [Fact]
    public void AFinishedBuildingDropsSnowflakesAroundItAndATappedOneBecomesAPropOfItsType()
    {
        Globe();
        Enter();
        BuildHouse(new Vector3(2.5f, 0f, 4.5f));
        RewardObjectTouchHandler[] flakes = Object.FindObjectsOfType<RewardObjectTouchHandler>();
        Vector2[] cells = flakes.Select(f => f.GetComponent<GridObject>().GetGridLocation()[0].GridCoord).ToArray();
        // The house stands on (2..3, 4..5); the snowflakes fall on free cells up to two cells from it.
        Assert.True(flakes.Length > 1 && cells.All(c => c.x >= 0 && c.x <= 5 && c.y >= 2 && c.y <= 7 && !(c.x >= 2 && c.x <= 3 && c.y >= 4 && c.y <= 5)), string.Join(" ", cells));

        Player.Tap(InputScript.PointOf(flakes[0].gameObject));
        Play("wait 2");
        // cells[0] belongs to flakes[0], so this is the prop the tap made. It must share the
        // flake's type and be at level 0.
        TripleHandler prop = At((int)cells[0].x, (int)cells[0].y).GetComponent<TripleHandler>();
        Assert.Equal(new object[] { flakes[0].type, 0 }, new object[] { prop.type, prop.level });
        Assert.Equal("Unmelt", prop.GetComponentInChildren<Animator>().currentState);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this confirms
        // the tapped flake is gone.
        Assert.True(flakes[0] == null);
        Assert.Contains("Audio: PopSnowflake", Log);
    }

    [Fact]
    public void APropDroppedOnAnotherGoesBackAndOneDroppedNearItsKindIsGuidedToCompleteTheirChain()
    {
        // The props at (1,3), (2,3) and (1,4) form three corners of a square whose fourth corner,
        // (2,4), is free. The snow at (5,0) and the lone mountain at (5,6) are the two props
        // dragged.
        Globe(SavedProp("Mountain0", 1, 3) + SavedProp("Mountain0B", 2, 3) + SavedProp("Mountain0", 1, 4) + SavedProp("Mountain0", 5, 6) + SavedProp("Snow0", 5, 0));
        Enter();
        GridObject snow = At(5, 0), moved = At(5, 6);
        Player.Drag(InputScript.PointOf(snow.gameObject), Screen(1f, 3f), 10);
        Play("wait 5");
        Assert.Equal(snow, At(5, 0));
        Assert.Contains("move_prop_failure, Snow_1", Log);

        Vector3 from = InputScript.PointOf(moved.gameObject);
        Player.Down(from);
        // The pointer moves in ten steps without a release, so the viability display and highlight
        // can be read mid-drag. The highlight sits on the free corner (2,4), not under the pointer
        // at (3,5).
        for (int i = 1; i <= 10; i++)
        {
            Player.Move(Vector3.Lerp(from, Screen(3f, 5f), i / 10f));
        }
        Play("wait 5");
        Assert.NotNull(Named("ViabilityDisplay(Clone)"));
        Assert.Equal(new Vector3(2f, 0.2f, 4f), Named("TripleSelectionHighlight(Clone)").transform.position);
        Player.Up();
        Play("wait 3");
        Assert.Equal(moved, At(2, 4));
        Assert.Contains("move_prop_success, Mountain_1", Log);
        Assert.All(new[] { At(1, 3), At(2, 3), At(1, 4), moved }, p => Assert.Equal(Color.green, Tint(p)));
    }

    [Fact]
    public void ATappedChainOpensThePanelWhoseChoiceMergesTheFourIntoOneOfTheNextLevel()
    {
        Globe(SavedProp("Mountain0", 2, 3) + SavedProp("Mountain0B", 3, 3) + SavedProp("Mountain0", 2, 4) + SavedProp("Mountain0", 3, 4));
        Enter();
        // The first tap opens the panel and its close button cancels it, leaving combining false.
        // The second tap opens the panel again for the choice.
        Play("tap @Mountain0B(Clone)", "wait 3", "tap @CombinePanel/CloseButton", "wait 2");
        Assert.False(SelectionManager.instance.tripleSelectionUI.combining);
        Play("tap @Mountain0B(Clone)", "wait 3");
        Assert.True(SelectionManager.instance.tripleSelectionUI.combining);
        Assert.Equal(new[] { "Mountain1", "Mountain1", "Mountain1B", "Mountain1B" }, PreviewManager.instance.previewObjects.Select(o => o.GetComponentInChildren<TripleHandler>().name.Replace("(Clone)", "")));
        Assert.Equal(new[] { Color.white, Color.blue, Color.white, Color.blue }, PreviewManager.instance.previewObjects.Select(o => o.GetComponentInChildren<Renderer>().material.color));

        // Preview index 3 is a blue Mountain1B, and dropping it picks that result. The merged prop
        // lands with its south-west cell at (2,3) and also covers the other three cells.
        Player.Drag(InputScript.PointOf(PreviewManager.instance.previewObjects[3]), Screen(3f, 6f), 10);
        Play("wait 3");
        GridObject merged = At(2, 3);
        Assert.Equal("Mountain1B(Clone)", merged.name);
        Assert.True(new[] { At(3, 3), At(2, 4), At(3, 4) }.All(p => p == merged));
        Assert.Single(Object.FindObjectsOfType<TripleHandler>());
        Assert.Equal(Color.blue, Tint(merged));
        Assert.False(SelectionManager.instance.tripleSelectionUI.combining);
        Assert.Contains("Audio: LevelUp", Log);
        Assert.Contains("Audio: QuadrupleSuccess", Log);
        Assert.Contains("2nd_prop_quad, Mountain", Log);
    }

    [Fact]
    public void WithNothingToChooseTheChainMergesAtOnceIntoTheMajoritysSubtypeAndALevelTwoPropIsFinal()
    {
        // Level-1 props cover 2x2 cells, so these four fill (2..5, 3..6). Three are B and one is
        // plain, so the merge yields Snow2B. The Mountain2 group is already level 2 and must stay
        // as four props.
        Globe(SavedProp("Snow1B", 2, 3) + SavedProp("Snow1B", 4, 3) + SavedProp("Snow1", 2, 5) + SavedProp("Snow1B", 4, 5)
            + SavedProp("Mountain2", 6, 0) + SavedProp("Mountain2", 9, 0) + SavedProp("Mountain2", 6, 3) + SavedProp("Mountain2", 9, 3), "True");
        Enter();
        Play("tap @Snow1(Clone)", "wait 3");
        GridObject marshmallow = At(4, 5);
        Assert.Equal("Snow2B(Clone)", marshmallow.name);
        Assert.True(marshmallow.GetComponent<TripleHandler>().IsMarshmellow());
        // The level-2 result covers a square three cells wide, here (3..5, 4..6), which leaves
        // (2,3) empty.
        Assert.True(At(3, 4) == marshmallow && At(5, 6) == marshmallow && At(2, 3) == null);
        Assert.Contains("Audio: MarshmellowAdded", Log);
        Assert.Contains("3rd_prop_quad, Snow", Log);

        Play("tap @Mountain2(Clone)", "wait 3");
        Assert.False(SelectionManager.instance.tripleSelectionUI.combining);
        Assert.Equal(4, Object.FindObjectsOfType<TripleHandler>().Count(h => h.level == 2 && h.type == TripleHandler.Type.Mountain));
    }

    [Fact]
    public void FourMatchingPropsThatTouchChainAndTheMergedPropMustFitOnTheirCells()
    {
        Globe(SavedProp("Mountain0", 6, 0) + SavedProp("Mountain0", 7, 0) + SavedProp("Mountain0", 6, 1) + SavedProp("Mountain0", 7, 1) // a square
            + SavedProp("Mountain0", 9, 0) + SavedProp("Mountain0", 10, 0) + SavedProp("Mountain0", 11, 0) + SavedProp("Mountain0", 11, 1) // an L
            + string.Concat(Enumerable.Range(3, 5).Select(y => SavedProp("Mountain0", 11, y))) // five in a line (clear of Kristoff's zone)
            + SavedProp("Mountain0", 0, 3) + SavedProp("Mountain0", 1, 3) + SavedProp("Mountain0", 0, 4) // three
            + SavedProp("Mountain0", 1, 6) + SavedProp("Mountain0", 2, 6) + SavedProp("Mountain0", 3, 6) + SavedProp("Mountain0", 3, 5) + SavedProp("Snow0", 2, 5) // an L whose merged prop would cover the snow
            + SavedProp("Mountain0", 2, 0) + SavedProp("Mountain0", 3, 0) + SavedProp("Mountain0", 2, 1) + SavedProp("Snow0", 3, 1) // another type
            + SavedProp("Mountain0", 6, 5) + SavedProp("Mountain0", 7, 5) + SavedProp("Mountain0", 6, 6) + SavedProp("Mountain1", 7, 6) // another level
            + SavedProp("Snow0", 4, 3) + SavedProp("Snow0", 5, 3) + SavedProp("Snow0", 5, 2) + SavedProp("Snow0", 5, 1), "True"); // an L whose merged prop would cover the rock
        Enter();
        // Each group is probed from one member. A null result becomes an empty array and Distinct
        // drops repeats, so a non-chain counts 0 and a chain counts 4, even in the line of five.
        int[] chains = new[] { At(6, 0), At(9, 0), At(11, 3), At(0, 3), At(1, 6), At(2, 0), At(6, 5), At(4, 3) }
            .Select(p => (p.GetComponent<TripleHandler>().FindNonSquareCombination() ?? new TripleGridObject[0]).Distinct().Count()).ToArray();
        Assert.Equal(new[] { 4, 4, 4, 0, 0, 0, 0, 0 }, chains);
        Play("wait 2");
        Assert.Contains("Audio: FailedMatchSpace", Log);
    }
}
