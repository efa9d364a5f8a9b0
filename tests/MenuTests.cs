/*
 * Tests the main menu: save slots showing their globes, renaming and deleting them, the L key
 * loading a saved globe, sound settings that persist across a restart, and store purchases that
 * billing refuses or grants. MakeGlobe creates a slot's files as a save would and restarts, so
 * each test begins on a menu that lists that globe. Store tests mark products as owned through
 * Billing before tapping, otherwise the purchase is refused.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>Starts a globe in the slot, saves it as the game does, and restarts on the main menu.</summary>
    private void MakeGlobe(int slot)
    {
        // Entering the slot first sets LevelDataHolder to that slot, so the locations asked for
        // below belong to it.
        Play("wait 2", "tap @SaveSlot" + slot, "wait 2");
        SaveSlotManager.SaveNewLevel(0);
        File.WriteAllText(LevelDataHolder.instance.GetSaveLocation(), "<LevelData />");
        File.WriteAllText(LevelDataHolder.instance.GetSaveOverviewLocation(), "<LevelData />");
        Directory.CreateDirectory(LevelDataHolder.instance.GetPaintFileLocation());
        Directory.CreateDirectory(LevelDataHolder.instance.GetScreenshotFolder());
        // Restarting makes the menu read the new files, just as it would on a fresh launch.
        Restart();
        Play("wait 2");
    }

    private static string NameShown(int slot)
    {
        return Named("SaveSlot" + slot + "/Name").GetComponent<InputField>().text;
    }

    [Fact]
    public void AnEmptySlotStartsANewGlobeThatItShowsOnceSaved()
    {
        Play("wait 1");
        // An empty slot shows the creation prompt in place of a name.
        Assert.Equal("Create New Snow Globe", NameShown(2));
        MakeGlobe(2);
        Assert.Equal("Snow Globe 2", NameShown(2));
        Assert.Equal("Snowglobe2", Named("SaveSlot2").GetComponent<Image>().sprite.name);
        Assert.True(Named("SaveSlot2/DeleteButton").activeSelf);
        // Only the slot made above exists, and Single fails if any other slot is listed.
        Assert.Equal(2, SaveSlotManager.GetExistingSaveSlots().Single().slotNum);

        Play("tap @SaveSlot2", "wait 40");
        Assert.Equal(Scenes.Gameplay, Application.loadedLevelName);
        Assert.Equal("levelData2", LevelDataHolder.instance.levelSaveName);
        Assert.False(LevelDataHolder.instance.useDrone);
        // Entering from the menu records MainMenu as the previous level.
        Assert.Equal(CurrentSceneState.LastLevel.MainMenu, CurrentSceneState.Instance.lastLevel);
        Assert.Contains("Audio: GameMusic", Log);
    }

    [Theory]
    [InlineData("Arendelle", "Arendelle")]
    [InlineData("", "Snow Globe 1")]
    public void EditingTheNameRenamesTheGlobe(string typed, string name)
    {
        MakeGlobe(1);
        Play("type @SaveSlot1/Name " + typed);
        // Restarting proves the name was stored, not merely shown in the field.
        Restart();
        Play("wait 2");
        Assert.Equal(name, NameShown(1));
        Assert.Equal(name, SaveSlotObject.GetSaveSlotName(1));
    }

    [Fact]
    public void DeletingAGlobeAsksFirstThenRemovesItsFilesAndName()
    {
        MakeGlobe(1);
        Play("tap @SaveSlot1/DeleteButton", "wait 1");
        Assert.Equal("Snow Globe 1", Named("DeletePanel/SnowglobeName").GetComponent<Text>().text);
        // Answering No leaves the save in place and closes the panel.
        Play("tap @DeletePanel/NoButton", "wait 1");
        Assert.Null(Named("DeletePanel"));
        Assert.True(MainMenuManager.HasSaveFile("levelData1"));

        Play("tap @SaveSlot1/DeleteButton", "wait 1", "tap @DeletePanel/YesButton", "wait 2");
        // Answering Yes removes every entry in the data folder whose name contains levelData1,
        // including the overview file and the two folders that MakeGlobe created.
        Assert.DoesNotContain(Directory.GetFileSystemEntries(DataFolder), f => f.Contains("levelData1"));
        Assert.Empty(SaveSlotManager.GetExistingSaveSlots());
        // GetString returns the null default only when the key is absent, so this shows the slot's
        // stored name was deleted.
        Assert.Null(PlayerPrefs.GetString("id_levelData1_name", null));
        Assert.Equal("Create New Snow Globe", NameShown(1));
        Assert.Null(Named("SaveSlot1/DeleteButton"));
    }

    [Fact]
    public void TheLKeyLoadsTheSavedGlobeOfThatName()
    {
        MakeGlobe(1);
        Play("key L", "wait 2");
        Assert.Equal(Scenes.Gameplay, Application.loadedLevelName);
        Assert.Equal("levelData1", LevelDataHolder.instance.levelSaveName);
    }

    [Fact]
    public void SettingsSwitchTheSoundAndNarrationAndOutlastARestart()
    {
        // Turns music and narration off, then restarts to check that both settings survived.
        Play("wait 2", "tap @MusicButton", "tap @NarrationButton");
        Restart();
        Play("wait 2");
        Assert.Equal(0f, MusicManager.Instance.volume);
        Assert.Equal(0f, SoundManager.instance.volume);
        Assert.Equal(0f, DialogueManager.instance.GetComponent<AudioSource>().volume);
        Assert.Equal("Off", Named("MusicButton").GetComponent<Image>().sprite.name);

        // Tapping both buttons again restores full volume and stores the music-and-sound
        // preference as 1.
        Play("tap @MusicButton", "tap @NarrationButton");
        Assert.Equal(1, PlayerPrefs.GetInt("id_music_and_sound_on", 0));
        Assert.Equal(1f, MusicManager.Instance.volume);
        Assert.Equal(1f, SoundManager.instance.volume);
        Assert.Equal(1f, DialogueManager.instance.GetComponent<AudioSource>().volume);

        Play("tap @NarrationButton", "tap @SaveSlot1", "wait 40");
        // With narration off, the tutorial's dialogue source is silent once the globe is entered.
        Assert.Equal(0f, Find<TutorialDialogue>().GetComponent<AudioSource>().volume);

        SoundManager.instance.ToggleSound(false);
        // Turning sound off also sets the global AudioListener volume to 0.
        Assert.Equal(0f, AudioListener.volume);
        Restart();
        Play("wait 2");
        Assert.Equal(0f, SoundManager.instance.volume);
    }

    [Fact]
    public void ARefusedPurchaseOrRestoreLeavesEveryPackageLocked()
    {
        int started = 0, finished = 0;
        // The same pair of counters serves both purchases and restores, so each attempt adds one
        // start and one finish.
        Action start = () => started++, finish = () => finished++;
        StoreManager.OnStartPurchase += start;
        StoreManager.OnFinishPurchase += finish;
        StoreManager.OnStartRestore += start;
        StoreManager.OnFinishRestore += finish;
        try
        {
            Play("wait 2", "tap @StoreButton", "wait 1", "tap @BuyAnna", "tap @BuyKristoff", "tap @BuyOlaf", "tap @BuyAll", "tap @RestoreButton");
        }
        finally
        {
            StoreManager.OnStartPurchase -= start;
            StoreManager.OnFinishPurchase -= finish;
            StoreManager.OnStartRestore -= start;
            StoreManager.OnFinishRestore -= finish;
        }
        // Four buy taps and one restore make 5 starts and 5 finishes, even though nothing was
        // granted.
        Assert.Equal(new[] { 5, 5 }, new[] { started, finished });
        foreach (StoreManager.StoreItem item in StoreManager.Instance.inventory)
        {
            Assert.False(StoreManager.Instance.IsProductPurchased(item.iap) || item.Unlocked() || item.justUnlocked);
        }
        Assert.False(StoreManager.Instance.CheckPurchasedAll() || StoreManager.Instance.unlockedNewIAP);
        // After refusals every store button stays interactable, and the all-bought banner stays
        // absent.
        Assert.All(Find<StoreCanvasMenu>().GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
        Assert.Null(Named("Store/AllBought"));
    }

    [Fact]
    public void APurchaseBillingReportsPaidUnlocksItsPackageAndIsCommentedOn()
    {
        // Marked before the store opens, so tapping BuyKristoff succeeds.
        Billing.MarkOwnedForTest("kristoff");
        Play("wait 2");
        StoreManager.Instance.PromptStoreOpen();
        Play("wait 1", "tap @BuyKristoff");
        Assert.True(StoreManager.Instance.IsProductPurchased(StoreManager.IAP.Kristoff));
        Assert.True(StoreManager.Instance.GetItem(StoreManager.IAP.Kristoff).justUnlocked);
        Assert.False(StoreManager.Instance.IsProductPurchased(StoreManager.IAP.Anna));
        Assert.False(Named("BuyKristoff").GetComponent<Button>().interactable);

        Play("tap @CloseButton", "wait 10");
        Assert.Contains("Audio: IapPurchase", Log);
        // Closing the store plays the purchase sound and clears the new-purchase flag.
        Assert.False(StoreManager.Instance.unlockedNewIAP);

        Billing.MarkOwnedForTest("buyall");
        Play("tap @StoreButton", "wait 1", "tap @BuyAll");
        Assert.True(StoreManager.Instance.CheckPurchasedAll());
        Assert.NotNull(Named("Store/AllBought"));
        // Once the buy-all package is owned, every buy button is disabled.
        Assert.All(Find<StoreCanvasMenu>().GetComponentsInChildren<BuyIAPButton>(), b => Assert.False(b.GetComponent<Button>().interactable));

        Restart();
        Play("wait 2");
        Assert.True(StoreManager.Instance.GetItem(StoreManager.IAP.Kristoff).Unlocked());
        Assert.False(StoreManager.Instance.GetItem(StoreManager.IAP.Kristoff).justUnlocked);
        Assert.False(StoreManager.Instance.GetItem(StoreManager.IAP.Olaf).Unlocked());
        // After the restart, Olaf counts as purchased through buy-all, while its item is not
        // reported as unlocked.
        Assert.True(StoreManager.Instance.IsProductPurchased(StoreManager.IAP.Olaf));
    }
}
