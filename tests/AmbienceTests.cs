/*
 * Drives the camera, the world map, the narration, the day cycle and the music with scripted
 * input, then checks component fields and the lines the game writes to Log, such as "Audio: ..."
 * and "Analytics ...". Three tests build their world with Globe, some with saved-object strings,
 * before Enter. The day test instead taps the music button on the menu first, so the setting it
 * checks is the one carried in by Enter. The waits between inputs and assertions are what the
 * timings below rest on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera, the world map, the narration and the ambience, played through the host's scenes.
/// </summary>
public class AmbienceTests : GameTest
{
    /// <summary>
    /// Saved-object fragments appended to a Globe string: Elsa only in the hero case of the map
    /// test, Mountain in the narration test; Elsa's numbers are her saved ground x and z, as the
    /// character tests bear out.
    /// </summary>
    public static readonly string Elsa = SavedCharacter("Elsa", 3, 6);
    public static readonly string Mountain = SavedProp("Mountain0", 4, 5);

    [Fact]
    public void OneFingerPansTwoPinchOrPanTheWheelZoomsTheAreasHoldItASelectionIsFollowedAndAHardPressFlies()
    {
        Globe();
        Enter();
        MainCameraController camera = MainCameraController.instance;
        float x = camera.transform.position.x;
        // An 80-pixel drag (480 to 560) must move the camera more than 0.2 along x.
        Play("drag 480 384 560 384", "wait 5");
        Assert.True(camera.transform.position.x > x + 0.2f, "a drag on the ground pans");
        // Six 300-pixel drags ask for far more travel than the first one. After the wait the
        // camera must sit at x 7.5 to two places, so this checks where panning stops, not how far
        // the finger went.
        for (int i = 0; i < 6; i++)
        {
            Play("drag 400 384 700 384 3", "wait 5");
        }
        Play("wait 30");
        Assert.Equal(7.5f, camera.transform.position.x, 2);

        // The pinch must leave the zoom at 1. The wheel's -0.4 then gives 1 - 0.4 = 0.6, to three
        // places, so a scroll changes the zoom by its own amount.
        Play("pinch 512 384 300 100", "wait 2");
        Assert.Equal(1f, camera.currentZoom);
        Play("scroll -0.4");
        Assert.Equal(0.6f, camera.currentZoom, 3);
        // z is read after the zoom so the two-finger pan is measured on its own; the pan must
        // lower z by more than 0.2.
        float z = camera.transform.position.z;
        Play("pan 512 384 0 -200", "wait 5");
        Assert.True(camera.transform.position.z < z - 0.2f, "two fingers together pan");

        // Placing a house selects it: toFollow becomes the house's CameraTransformParameters, and
        // after the wait the camera's x is within 0.2 of the house's. Closing the process panel
        // clears toFollow.
        Play("tap @BuildButton", "wait 3");
        DragFromTray(0, new Vector3(2.5f, 0f, 4.5f));
        Play("wait 40");
        ProcessGridObject house = Find<ProcessGridObject>();
        Assert.Equal(house.GetComponent<CameraTransformParameters>(), camera.toFollow);
        Assert.InRange(camera.transform.position.x - house.transform.position.x, -0.2f, 0.2f);
        Play("tap @ProcessPanel/CloseButton", "wait 2");
        Assert.Null(camera.toFollow);

        // The press command at the screen centre must bring up an object named FlybyCamera.
        Play("press 512 384 0.3");
        Assert.NotNull(Named("FlybyCamera"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheWorldViewShowsAnIconPerHeroAndUnboughtRegionAndATapTakesTheCameraThere(bool hero)
    {
        // The hero case adds Elsa and a second house at (3, 3), and so a third icon and the drone
        // button.
        Globe(SavedHouse(1, 3) + (hero ? Elsa + SavedHouse(3, 3) : ""));
        Enter();
        Play("tap @WorldViewButton", "wait 40");
        // While the map is open, the world camera must be Camera.main, the page view must be
        // logged, the Hud canvas must be off and fog must be on.
        Camera world = Named("WorldView/WorldCamera").GetComponent<Camera>();
        Assert.Same(world, Camera.main);
        Assert.Contains("Analytics PageView: map_screen", Log);
        Assert.False(Named("Hud").GetComponent<Canvas>().enabled);
        Assert.True(RenderSettings.fog);
        Assert.Equal(hero, Named("DroneButton") != null);
        Play("wait 10");
        Transform icons = Named("MapCanvas/Icons").transform;
        // There is one icon per hero and per unbought region: 2 regions, plus Elsa's icon first in
        // the hero case. Child icons keep scale 1, while the container is scaled by
        // (1024/768)·(4/3) ≈ 1.778.
        Assert.Equal(hero ? 3 : 2, icons.childCount);
        Assert.Equal(1f, icons.GetChild(0).localScale.x, 2);
        Assert.Equal(1024f / 768f * 4f / 3f, icons.localScale.x, 3);
        // Anna's and Kristoff's zones, neither bought, after the hero's icon.
        Vector2[] regions = new[] { "AnnaZone", "TrollArea" }.Select(z => (Vector2)world.WorldToViewportPoint(Named(z).GetComponent<Renderer>().bounds.center + new Vector3(-15f, 0f, -5f))).ToArray();
        Assert.Equal(regions, icons.Cast<Transform>().Skip(hero ? 1 : 0).Select(t => t.GetComponent<RectTransform>().anchorMin));

        // Tapping (1, 0, 6) closes the map. The main camera and the Hud return, fog goes off, the
        // map time and the MapZoom sound are logged, and the camera's x and z must equal 1 and 6
        // to one decimal place.
        Vector3 spot = new Vector3(1f, 0f, 6f);
        Player.Tap(world.WorldToScreenPoint(spot));
        Play("wait 40");
        Assert.Null(Named("WorldView"));
        Assert.Contains("Analytics TimedEvent: map_time", Log);
        Assert.True(MainCameraController.instance.cam.enabled && Named("Hud").GetComponent<Canvas>().enabled);
        Assert.False(RenderSettings.fog);
        Assert.Equal(spot.x, MainCameraController.instance.transform.position.x, 1);
        Assert.Equal(spot.z, MainCameraController.instance.transform.position.z, 1);
        Assert.Contains("Audio: MapZoom", Log);
    }

    [Fact]
    public void LinesPlayInTurnIdleOnesGiveWayRepeatsAreSkippedAndQuietSpellsBringIdleLinesAndHints()
    {
        Globe(Mountain);
        Enter();
        DialogueManager narration = DialogueManager.instance;
        // Two lines are requested at once: the first plays and the second is held, as the check
        // after wait 2 shows.
        narration.PlayDialogue(DialogueManager.Type.BuildingSuccess);
        narration.PlayDialogue(DialogueManager.Type.PlacedBuilding);
        Play("wait 2");
        Assert.Contains("Audio: BuildingSuccess", Log);
        Assert.DoesNotContain("Audio: PlacedBuilding", Log);
        Play("wait 61"); // the entry's idle line gave way first
        Assert.Contains("Audio: PlacedBuilding", Log);
        // A line that was already played is asked for again. After 125 more waits the log still
        // holds exactly one BuildingSuccess, so the repeat was skipped, not delayed.
        narration.PlayDialogue(DialogueManager.Type.BuildingSuccess);
        Play("wait 125");
        Assert.Single(Regex.Matches(Log, "Audio: BuildingSuccess"));
        narration.PlayDialogue(DialogueManager.Type.InGameIdle);
        Play("wait 5");
        narration.PlayDialogue(DialogueManager.Type.TapSnowflake);
        Play("wait 5");
        Assert.Contains("Audio: TapSnowflake", Log);
        Assert.DoesNotContain("Audio: InGameIdle", Log);

        Play("wait 60", "tap @ShatterButton");
        GameObject exit = Named("ShatterExitButton");
        // Polls one wait at a time, at most 700, until the shatter idle line appears, so the flash
        // check that follows is timed from that line.
        for (int i = 0; i < 700 && !Log.Contains("Audio: ShatterModeIdle"); i++)
        {
            Play("wait 1");
        }
        // 15 waits into the line, the exit button must be scaled above 1.05; 60 waits later it
        // must be back at exactly 1.
        Play("wait 15");
        Assert.True(exit.transform.localScale.x > 1.05f, "the exit button flashes with its line");
        Play("wait 60");
        Assert.Equal(1f, exit.transform.localScale.x);

        Play("tap @ShatterExitButton");
        // The countdown is set to 1 right after leaving shatter mode, so the prop check that
        // brings PropIdle falls within the 340 waits.
        ActivityManager.instance.timeUntilPropCheck = 1f;
        Play("wait 340");
        Assert.Contains("Audio: PropIdle", Log);
    }

    [Fact]
    public void TheSunRisesCrossesAndSetsWithTheAmbientLightAndTheMenuMusicAndItsSettingCarryIntoTheGame()
    {
        // MusicButton is tapped on the menu before Enter. The game must then start with both the
        // sound volume and the music source's volume at 0, and stingers are still expected in the
        // log at that volume.
        Play("wait 2", "tap @MusicButton");
        Enter();
        DayNightController day = Find<DayNightController>();
        // Sixty samples of the sun, one wait apart. At each step the ambient intensity must equal
        // the curve at currentTimeOfDay, and the sun must be within 0.1 degree of pitch t·360 - 90
        // (0 at t = 0.25, 90 at t = 0.5) with yaw 17.7.
        float[] light = new float[60];
        for (int i = 0; i < light.Length; i++)
        {
            Play("wait 1");
            light[i] = day.sun.intensity;
            Assert.Equal(day.ambientIntensity.Evaluate(day.currentTimeOfDay), RenderSettings.ambientIntensity);
            Assert.True(Quaternion.Angle(Quaternion.Euler(day.currentTimeOfDay * 360f - 90f, 17.7f, 0f), day.sun.transform.localRotation) < 0.1f);
        }
        // The samples must include full dark (0), full light (1) and a value between, so the 60
        // waits reach both ends of the cycle.
        Assert.Contains(0f, light);
        Assert.Contains(1f, light);
        Assert.Contains(light, l => l > 0f && l < 1f);

        Assert.Equal(0f, SoundManager.instance.volume);
        Assert.Equal(0f, MusicManager.Instance.GetComponent<AudioSource>().volume);
        MusicManager.Instance.PlayBuildingStinger();
        MusicManager.Instance.PlayQuestStinger();
        Assert.Contains("Audio: BuildingStinger", Log);
        Assert.Contains("Audio: QuestStinger", Log);
    }
}
