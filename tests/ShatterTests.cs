/*
 * Checks shatter mode on a saved globe holding a finished house, Elsa and a mountain prop. The
 * ShatterButton turns DestructionManager's mode on, hides the tray and the other buttons, and
 * blocks dragging; the exit button restores them and logs how long the mode lasted. A tap in the
 * mode removes a building or prop from the scene, its grid cells and the save. DragPropAndHero
 * tries both drags and returns where each ended, so comparing with earlier positions shows whether
 * dragging was allowed.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Shatter mode: its button turns it on and its exit button off, and in it a tap shatters a finished building
/// or a prop.
/// </summary>
public class ShatterTests : GameTest
{
    /// <summary>A finished house on cells (1..2, 3..4), Elsa and a mountain prop on (4, 6).</summary>
    private static readonly string Saved = SavedHouse(1, 3) + SavedCharacter("Elsa", 3, 5) + SavedProp("Mountain0", 4, 6);
    /// <summary>
    /// Kept in this order because the first four are shown outside the mode and only the last
    /// inside it. The Take(4) and Where checks rely on this.
    /// </summary>
    private static readonly string[] Buttons = { "BuildButton", "WorldViewButton", "ShatterButton", "MenuButton", "ShatterExitButton" };

    private void DragTo(string name, Vector3 world)
    {
        // The world target becomes a screen point through the main camera and is reached in 20
        // steps. Five frames then let the drop settle.
        Player.Drag(InputScript.PointOf(name), Camera.main.WorldToScreenPoint(world), 20);
        Play("wait 5");
    }

    /// <summary>Where the mountain and Elsa stand after an attempt to drag each away.</summary>
    private Vector3[] DragPropAndHero()
    {
        DragTo("Mountain0(Clone)", new Vector3(2f, 0f, 6f));
        DragTo("Elsa(Clone)", new Vector3(4f, 0f, 3f));
        return new[] { Named("Mountain0(Clone)").transform.position, Named("Elsa(Clone)").transform.position };
    }

    [Fact]
    public void TheShatterButtonTurnsTheModeOnWhereNothingIsPickedUpAndItsExitTurnsItOffReportingHowLongItLasted()
    {
        Globe(Saved);
        Enter();
        // Elsa stands still, so that only a drag could move her.
        Find<CharacterAI>().enabled = Find<CharacterPathfinder>().enabled = false;
        Vector3[] before = { Named("Mountain0(Clone)").transform.position, Named("Elsa(Clone)").transform.position };
        Play("tap @BuildButton", "wait 3", "tap @ShatterButton", "wait 3");
        Assert.True(DestructionManager.instance.destructionMode);
        Assert.False(Named("Tray").GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { "ShatterExitButton" }, Buttons.Where(b => Named(b) != null));
        Assert.Contains("Audio: ShatterEnter\nAudio: EnterShatterMode\n", Log);
        Assert.Equal(before, DragPropAndHero());

        Play("wait 30", "tap @ShatterExitButton", "wait 2");
        Assert.False(DestructionManager.instance.destructionMode);
        Assert.Equal(Buttons.Take(4), Buttons.Where(b => Named(b) != null));
        Assert.Contains("Audio: ShatterLeave\n", Log);
        // The first freeze_time value in the log is parsed and must fall between 2.5 and 3.5.
        Assert.InRange(float.Parse(Regex.Match(Log, "freeze_time, ([0-9.]+)").Groups[1].Value), 2.5f, 3.5f);
        Vector3[] after = DragPropAndHero();
        Assert.True(after[0] != before[0] && after[1] != before[1]);
    }

    [Fact]
    public void InTheModeATapShattersABuildingLettingItsResidentGoAndKnockingSnowgiesAwayAndItsCellsTakeANewBuilding()
    {
        Globe(Saved);
        Enter();
        DragTo("Elsa(Clone)", new Vector3(1.5f, 0f, 3.5f));
        HeroCharacter elsa = Find<HeroCharacter>();
        Assert.NotNull(elsa.home);
        // Spawned east of the house centre (1.5, 3.5), so the shatter is expected to push it
        // toward positive x and upward.
        Rigidbody snowgie = Object.Instantiate(CharacterConfig.instance.npcPrefab, new Vector3(3.5f, 0f, 3.5f), Quaternion.identity).GetComponent<Rigidbody>();
        Play("tap @ShatterButton", "wait 3", "tap @House(Clone)", "wait 2");
        Assert.Null(Named("House(Clone)"));
        // The pathfinding update must span the house's 2x2 footprint around its centre (1.5, 3.5).
        Assert.Contains(AstarPath.active.updatedAreas, b => b.center.x == 1.5f && b.center.z == 3.5f && b.size == new Vector3(2f, 1f, 2f));
        Vector3 particles = Named("Particles(Clone)").transform.position;
        Assert.True(particles.x == 1.5f && particles.z == 3.5f);
        Assert.Contains("Audio: Shatter\nAnalytics GameAction: shatter, delete_item, , \n", Log);
        Assert.True(snowgie.velocity.x > 0f && snowgie.velocity.y > 0f, "knocked away");
        Assert.True(elsa != null && elsa.home == null && elsa.GetComponent<CharacterAI>().enabled && !elsa.GetComponent<Rigidbody>().isKinematic);

        // The camera has followed Elsa since she sat down: the tray's drag waits until it lets go.
        Play("tap @ShatterExitButton", "wait 80", "tap @BuildButton", "wait 3");
        // Tray item 0 dropped at (2, 0, 4) fills the freed cells again, so (1,3) holds a new
        // house.
        DragFromTray(0, new Vector3(2f, 0f, 4f));
        Play("wait 5");
        Assert.Equal("House(Clone)", GridManager.instance.GetGridOccupier(new Vector2(1f, 3f)).name);
    }

    [Fact]
    public void OnlyATapInTheModeShattersAndWhatItShattersLeavesItsCellsAndTheSave()
    {
        Globe(Saved);
        Enter();
        // Taps before entering the mode, and a 30-unit drag inside it, must leave both objects
        // standing.
        Play("tap @House(Clone)", "tap @Mountain0(Clone)", "wait 2", "tap @ShatterButton", "wait 3");
        Player.Drag(InputScript.PointOf("House(Clone)"), InputScript.PointOf("House(Clone)") + new Vector3(30f, 0f, 0f), 10);
        Play("wait 2");
        Assert.NotNull(Named("House(Clone)"));
        Assert.NotNull(Named("Mountain0(Clone)"));

        Play("tap @House(Clone)", "tap @Mountain0(Clone)", "wait 2", "pause");
        // After the pause the freed cells are available, and the save text matches neither name.
        Assert.True(new[] { Cell(1, 3), Cell(1, 4), Cell(2, 3), Cell(2, 4), Cell(4, 6) }.All(c => c.IsAvailable()));
        Assert.DoesNotMatch("House|Mountain0", File.ReadAllText(SaveFile));
    }
}
