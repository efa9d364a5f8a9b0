/*
 * Tests the gameplay scene from the main menu onward: a new globe's default level and fade-in,
 * which cells may be built on, the area unlocked by a finished building, when the globe saves, and
 * whether a saved globe loads back unchanged. It also tests the purchase popup shown on every
 * sixth entry and starting with the drone. Most tests first write slot 1's save through Globe,
 * enter through the save-slot button, and then assert on the managers' singletons, the captured
 * log and the save files in the test's own data folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The gameplay scene's jobs: entering a snow globe, saving it, loading it back, its areas, and leaving it.
/// </summary>
public class GameplayTests : GameTest
{
    /// <summary>A saved house on cells (1..2, 3..4) with its second roof and its lantern, Elsa, and a mountain.</summary>
    private static readonly string Saved = SavedHouse(1, 3, true) + SavedCharacter("Elsa", 3, 5) + SavedProp("Mountain0", 4, 6);

    [Fact]
    public void ANewGlobeLoadsTheDefaultLevelFadesInAndStartsTheTutorialUnsaved()
    {
        // No Globe call is made, so slot 1 has no save file and the default level loads.
        Play("wait 2", "tap @SaveSlot1", "wait 20");
        Assert.Equal(Scenes.Gameplay, Application.loadedLevelName);
        Assert.True(LevelDataManager.instance.levelFinishedLoading);
        float alpha = Named("LoadingScreen/Background").GetComponent<Image>().color.a;
        // Twenty frames in, the loading background must be partly transparent, which shows the
        // fade is under way and not finished.
        Assert.InRange(alpha, 0.01f, 0.99f);
        Assert.NotEqual(0f, Named("LoadingScreen/Spinner").transform.eulerAngles.z);
        Play("wait 30", "pause");
        Assert.Null(Named("LoadingScreen"));
        // Checks that the grid holds 12 × 10 = 120 cells.
        Assert.Equal(12 * 10, GridManager.instance.grid.Length);
        Assert.Equal(new[] { true, false }, TerrainManager.instance.rewards.Select(r => r.IsUnlocked()));
        Assert.Equal(new Vector3(2.5f, 0f, 4f), MainCameraController.instance.transform.position);
        Assert.Contains("Audio: TutorialIntro", Log);
        // Even after pausing, no save file exists while the tutorial runs.
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void OnlyCellsOverUnlockedGroundOffTheRiverRocksAndUnboughtZonesAreForBuilding()
    {
        Play("wait 2", "tap @SaveSlot1", "wait 60");
        // Cell(1, 9) runs its ground check explicitly here, so the outside-the-ground assertion
        // below can rely on it.
        Cell(1, 9).CheckOverValidGround();
        Cell(2, 4).CheckOverIAP(); // as each cell's start does after its ground check
        Assert.True(Cell(2, 4).IsAvailable() && Cell(5, 8).IsAvailable());
        Assert.False(Cell(6, 4).IsAvailable(), "a locked area");
        Assert.False(Cell(1, 9).IsAvailable(), "outside the ground");
        Assert.True(Cell(2, 7).isWater && !Cell(2, 7).IsAvailable() && Cell(2, 7).IsAvailableForCharacter(), "the river");
        Assert.False(Cell(4, 2).IsAvailable(), "a rock");
        Assert.True(Cell(1, 1).iapLocked && !Cell(1, 1).IsAvailable() && !Cell(2, 1).iapLocked, "Anna's zone");
    }

    [Fact]
    public void FinishingABuildingUnlocksTheNextArea()
    {
        Globe();
        Enter();
        Vector3 inSecondArea = new Vector3(10f, 0f, 4f);
        // Until the second area unlocks, the camera clamp moves (10, 0, 4) back. After the unlock
        // it passes unchanged.
        Assert.NotEqual(inSecondArea, TerrainManager.instance.ConstrainedMoveCamera(inSecondArea));
        Assert.False(TerrainManager.instance.rewards[1].IsUnlocked());
        ProcessBuildStages house = BuildHouse(new Vector3(2.5f, 0f, 4.5f));
        Assert.True(house.finishedBuild);
        // The (.|\n)* parts let the pattern span log lines, so the regex requires these analytics
        // events in this order.
        Assert.Matches("start_building, House(.|\n)*choose_geo, 1(.|\n)*choose_character, Elsa(.|\n)*build_time(.|\n)*finish_building, House", Log);
        Assert.True(TerrainManager.instance.rewards[1].IsUnlocked());
        Assert.Null(Named("Fence"));
        Assert.True(Cell(8, 4).IsAvailable());
        Assert.Equal(inSecondArea, TerrainManager.instance.ConstrainedMoveCamera(inSecondArea));
    }

    [Fact]
    public void AFinishedGlobeSavesOnPauseOnTheAutosaveAndWhenLeavingForTheMenu()
    {
        Globe(Saved);
        Enter();
        // Deleting the file that Globe wrote means any file found afterwards was written by the
        // game.
        File.Delete(SaveFile);
        Play("pause");
        // Saved objects appear in the order house, character, prop, matching the building,
        // character and prop sections in Saved.
        Assert.Equal(new[] { "House", "Elsa", "Mountain0" }, Regex.Matches(File.ReadAllText(SaveFile), "<prefabName>(.*)</prefabName>").Select(m => m.Groups[1].Value));
        LevelOverviewData overview = LevelDataManager.LoadLevelOverviewData(Path.Combine(DataFolder, "levelData1Overview.xml"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { overview.buildingNum, overview.characterNum, overview.level });

        File.Delete(SaveFile);
        // No autosave happens in the first 1790 frames, but one does within the next 30.
        Play("wait 1790");
        Assert.False(File.Exists(SaveFile));
        Assert.Contains("Audio: InGameIdle", Log); // the entry's idle line
        Play("wait 30");
        Assert.True(File.Exists(SaveFile));

        File.Delete(SaveFile);
        Play("tap @MenuButton", "wait 40");
        Assert.True(File.Exists(SaveFile));
        Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
        Assert.Equal("MenuMusic", MusicManager.Instance.GetComponent<AudioSource>().clip.name);
        Assert.Contains("Audio: MainMenuReturn", Log);
    }

    [Fact]
    public void ASavedGlobeComesBackAsItWasAndRoundTrips()
    {
        Globe(Saved, "True");
        // Waiting only twelve frames keeps the check close to the point where the load finishes.
        Enter(12);
        ProcessStructureBuildStage roof = Find<ProcessStructureBuildStage>();
        Assert.Equal(1, roof.objectChoice);
        // Only the chosen roof, choice 1, stays on the house, and choice 0 is removed.
        Assert.True(roof.objectChoices[0] == null && roof.objectChoices[1] != null);
        Assert.NotNull(Named("House(Clone)/Decorations/Lantern(Clone)"));
        // Cell (2, 4) lies inside the house's cells (1..2, 3..4), so the house occupies it.
        Assert.Equal(roof.GetComponentInParent<ProcessGridObject>(), GridManager.instance.GetGridOccupier(new Vector2(2f, 4f)));
        Assert.Equal("Elsa(Clone)", Find<HeroCharacter>().name);
        Assert.Equal("Mountain0(Clone)", GridManager.instance.GetGridOccupier(new Vector2(4f, 6f)).name);
        Assert.True(TerrainManager.instance.rewards[1].IsUnlocked());

        Play("pause");
        string saved = File.ReadAllText(SaveFile);
        Restart();
        Enter(12);
        Play("pause");
        // Save, restart, load and save again must give identical text, so nothing is lost or
        // altered in the round trip.
        Assert.Equal(saved, File.ReadAllText(SaveFile));
    }

    [Fact]
    public void EverySixthEntryShowsThePopupWhoseStoreSellsAnAreaThatTheNextEntryShows()
    {
        Globe();
        // Sets the entry counter to 5, so the next entry is the sixth.
        PlayerPrefs.SetInt("number_of_times_entered", 5);
        Enter();
        Assert.NotNull(Named("IapPopup"));
        Assert.True(Cell(1, 1).iapLocked);
        Assert.NotNull(Named("AnnaBuilding(Clone)"));

        Play("tap @IapPopup/StoreButton", "wait 40");
        Assert.NotNull(Named("Store"));
        Assert.Contains("Analytics AdAction: iap_popup, snowglobe_entry, click", Log);
        // Billing reports the Anna package as owned, so the purchase that follows succeeds.
        Billing.MarkOwnedForTest("anna");
        Play("tap @BuyAnna", "tap @Store/CloseButton", "wait 2");
        Assert.Contains("Audio: IapPurchase", Log);

        Enter();
        Assert.Null(Named("IapPopup"));
        // On the entry after a purchase, the popup is not shown and the camera starts at (0.5, 0,
        // 0.5).
        Assert.Equal(new Vector3(0.5f, 0f, 0.5f), MainCameraController.instance.transform.position);
        Assert.False(Cell(1, 1).iapLocked);
        Assert.Null(Named("AnnaBuilding(Clone)"));
        Assert.Contains("Audio: EnterGameAfterIapPurchase", Log);
    }

    [Fact]
    public void WithTheDroneTheFlyByCameraStartsInsteadOfTheGame()
    {
        Globe();
        Play("wait 2");
        // Loading slot 1 through the menu manager with the flag set should start the flyby camera
        // and leave the selection UI off.
        MainMenuManager.instance.LoadSpecificLevel("levelData1", true);
        Play("wait 60");
        Assert.NotNull(Named("FlybyCamera"));
        Assert.False(SelectionManager.instance.uiOn);
    }
}
