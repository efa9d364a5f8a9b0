using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// A new snow globe's tutorial, played from the main menu's empty slot, its gates step by step, and the globe after it.
/// </summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// Taps an empty slot and plays the tutorial through: the intro, the build menu, the house on cells (1..2, 3..4),
    /// its four crystals, a roof, the lantern, Elsa on her seat and the four snowflakes; the check is asked as each
    /// step begins.
    /// </summary>
    private void PlayTutorial(Action<string> at)
    {
        Play("wait 2", "tap @SaveSlot1", "wait 20");
        at("Intro");
        Play("wait 100");
        at("OpenBuildMenu");
        Play("tap @BuildButton", "wait 2");
        at("PlaceBuilding");
        DragFromTray(0, new Vector3(2f, 0f, 4f));
        Play("wait 40"); // the camera comes to the house
        at("PlaceCrystals");
        ProcessBuildStages house = Find<ProcessBuildStages>();
        foreach (BlockLocation block in house.GetComponent<ProcessBlockHandler>().blockLocations)
        {
            DragFromTray(0, block.transform.position);
        }
        Play("wait 2");
        at("Build");
        Play("wait 150");
        DragFromTray(1, ((ProcessStructureBuildStage)house.currentBuildStage).objectChoices[1].transform.position);
        Play("wait 40");
        DragFromTray(0, ((ProcessDecorationBuildStage)house.currentBuildStage).decorationPoints[0].transform.position);
        Play("wait 40");
        at("AttachCharacter");
        DragFromTray(0, ((ProcessCharacterBuildStage)house.currentBuildStage).heroAttachPoints[0].transform.position);
        Play("wait 150");
        at("TapSnowflakes");
        foreach (GameObject snowflake in GameObject.FindGameObjectsWithTag("Snowflake"))
        {
            // Left of its middle: Elsa, seated at the house's corner, covers the middle of the one beside her.
            Vector3 point = Camera.main.WorldToScreenPoint(snowflake.transform.position - new Vector3(0.3f, 0f, 0f));
            Player.Tap(new Vector3(point.x, point.y, 0f));
        }
        Play("wait 100");
        at("Done");
    }

    private string[] Lines(string prefix = "Tutorial")
    {
        return Regex.Matches(Log, "Audio: " + prefix + "(.*)").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void AnEmptySlotsNewGlobeLeadsThroughItsTutorialWithItsLinesToItsFixedProps()
    {
        HashSet<GameObject> snowflakes = null, hinted = null;
        PlayTutorial(step =>
        {
            if (step == "OpenBuildMenu")
            {
                Play("wait 300"); // long enough to hear the build menu's line again
            }
            else if (step == "TapSnowflakes")
            {
                snowflakes = GameObject.FindGameObjectsWithTag("Snowflake").ToHashSet();
                hinted = UnityEngine.Object.FindObjectsOfType<TutorialDisplay>().Select(d => d.target).ToHashSet();
            }
        });
        // An idle line repeats until its step is done, and stops there (the crystals' at the base's reveal).
        Assert.Equal(new[] { "Intro", "OpenBuildMenu", "OpenBuildMenu", "PlaceBuilding", "PlaceCrystals", "AttachCharacter", "TapSnowflake",
            "PopSnowflake", "PopSnowflake", "PopSnowflake", "PopSnowflake", "Finish" }, Lines());
        Assert.Equal(4, snowflakes.Count);
        Assert.True(snowflakes.SetEquals(hinted), "a hint over each snowflake");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TutorialDisplay>());
        Assert.Equal(new[] { "Mountain0(Clone)", "Mountain0B(Clone)", "Mountain0(Clone)", "Mountain0B(Clone)" }, new[] { new Vector2(0f, 3f), new Vector2(3f, 3f), new Vector2(1f, 5f), new Vector2(2f, 5f) }.Select(c => GridManager.instance.GetGridOccupier(c).name));
        Assert.NotNull(Find<HeroCharacter>().home);
        Assert.True(TutorialManager.instance.Finished);
    }

    [Fact]
    public void EachTutorialStepOpensOnlyTheGatesAndOffersOnlyWhatItNeeds()
    {
        List<string> rows = new List<string>();
        PlayTutorial(step =>
        {
            TutorialManager t = TutorialManager.instance;
            rows.Add(step + " " + string.Concat(new[] { t.CanMoveCharacters(), t.CanMoveBuilding(), t.CanMoveCamera(), t.ShowDestructionButton(), t.ShowBuildButton() }.Select(b => b ? "1" : "0"))
                + " " + string.Concat(new[] { "BuildButton", "ShatterButton", "WorldViewButton" }.Select(b => Named(b) != null ? "1" : "0"))
                + " " + string.Join(",", PreviewManager.instance.previewObjects.Where(o => o != null && o.GetComponent<PreviewParentTouchHandler>() != null).Select(o => o.GetComponentInChildren<TouchablePreviewObject>().prefabToSpawn.name)));
        });
        // Gates: characters, building, camera, shatter button, build button; then the buttons shown: build, shatter, world view; then the tray.
        Assert.Equal(new[]
        {
            "Intro 00000 000 ",
            "OpenBuildMenu 00001 101 ",
            "PlaceBuilding 01001 000 House",
            "PlaceCrystals 00000 000 Crystal0,Crystal1,Crystal2,Crystal3",
            "Build 00000 000 ",
            "AttachCharacter 00000 000 Elsa",
            "TapSnowflakes 00100 000 ",
            "Done 11111 111 ",
        }, rows);
    }

    [Fact]
    public void AfterItTheGlobePlaysNormallyAndEnteringAgainSkipsItWhileANewGlobeStartsItsOwn()
    {
        PlayTutorial(step =>
        {
            if (step == "Build")
            {
                Play("pause");
            }
        });
        Assert.False(File.Exists(SaveFile), "no save during the tutorial");
        ActivityManager.instance.timeUntilPropCheck = 1f;
        Vector3 rig = MainCameraController.instance.transform.position;
        Player.Drag(InputScript.PointOf(Cell(5, 6).gameObject), InputScript.PointOf(Cell(5, 2).gameObject), 20);
        Assert.NotEqual(rig, MainCameraController.instance.transform.position);
        Play("wait 1000");
        Assert.Contains("<tutorialFinished>true</tutorialFinished>", File.ReadAllText(SaveFile));
        Assert.Contains("PropIdle", Lines(""));
        Assert.Single(Lines(), l => l == "TapSnowflake");

        Play("tap @MenuButton", "wait 40", "tap @SaveSlot1", "wait 120");
        Assert.True(TutorialManager.instance.Finished);
        Assert.Single(Lines(), l => l == "Intro");
        Assert.All(new[] { "BuildButton", "ShatterButton", "WorldViewButton" }, b => Assert.NotNull(Named(b)));

        Play("tap @MenuButton", "wait 40", "tap @SaveSlot2", "wait 60");
        Assert.False(TutorialManager.instance.Finished);
        Assert.Equal(2, Lines().Count(l => l == "Intro"));
    }
}
