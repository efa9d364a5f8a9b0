using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu scene, built as the scene file would hold it: its camera, the event system, the menu canvas, and
/// the snow globes, settings and store.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        Camera camera = SceneKit.Camera("Main Camera", new Vector3(0f, 1f, -10f), Vector3.zero);
        SnowglobesSettingsAndStore();
        SceneKit.EventSystem();
        Canvas menu = SceneKit.Canvas("Menu");
        SceneKit.Add<SetBundleVersionText>(SceneKit.Label("VersionText", menu.transform, 920f, 20f).gameObject);
        var website = SceneKit.Button("WebsiteButton", menu.transform, 80f, 30f, 120f, 40f);
        website.onClick.AddListener(SceneKit.Add<ShowWebsite>(website.gameObject).Show);
        SmallComponents(camera, menu.transform, website.gameObject);
    }

    /// <summary>
    /// The small components of the menu: its lone camera clears to a colour and keeps the aspect; the first start
    /// marks the intro movie played (the movie itself ships with the iOS edition), the rating prompt and the ad
    /// wait their time; the movie button is an iPhone one, and the website button has nothing to show there and
    /// reports its press.
    /// </summary>
    private static void SmallComponents(Camera camera, Transform menu, GameObject website)
    {
        camera.gameObject.AddComponent<SelectCameraClearMode>();
        camera.gameObject.AddComponent<ScaleCameraBasedOnAspectRatio>();
        GameObject intro = SceneKit.Obj("IntroMovie", null, typeof(PlayIntroMovieOnce));
        SceneKit.Add<DestroyOnSku>(intro, d => d.validTypes = new[] { Sku.Type.IOS });
        GameObject managers = Object.FindObjectsOfType<MainMenuManager>()[0].gameObject;
        managers.AddComponent<PromptForRatingThenDestroy>();
        managers.AddComponent<ShowAddAfterTime>();
        SceneKit.Ui("MovieButton", menu, 220f, 30f, 120f, 40f, typeof(Image), typeof(ShowMovieOnClick));
        SceneKit.Add<GameActionOnPress>(website, g => { g.context = "home_screen"; g.action = "website"; });
        SceneKit.Add<PerPlatformObjectDestroyer>(website, p => { p.supportedPlatform = RuntimePlatform.IPhonePlayer; p.invert = true; });
    }

    /// <summary>
    /// The managers with their audio, the snow globe slots with the delete panel, the settings switches and the
    /// store menu with a button per package.
    /// </summary>
    private static void SnowglobesSettingsAndStore()
    {
        Scenes.MusicAndSound();
        SceneKit.Add<DialogueManager>(SceneKit.Obj("DialogueManager", null, typeof(AudioSource)), d => d.entries = new[]
        {
            Line(DialogueManager.Type.MainMenuReturn), Line(DialogueManager.Type.EditSnowglobe),
            Line(DialogueManager.Type.DeleteConfirmation), Line(DialogueManager.Type.IapPurchase)
        });
        SceneKit.Add<LevelLoadListener>(SceneKit.Obj("LevelLoadListener"), l => l.levelToTest = "Snow Globe 1");

        Transform menu = SceneKit.Canvas("Snowglobes").transform;
        SceneKit.Add<CommentOnUnlock>(menu.gameObject);
        GameObject managers = SceneKit.Obj("MainMenuManager");
        MainMenuManager mainMenu = SceneKit.Add<MainMenuManager>(managers, m => { m.usedSlotSprite = SceneKit.Sprite("UsedSlot"); m.unusedSlotSprite = SceneKit.Sprite("UnusedSlot"); });
        SaveSlotManager slots = SceneKit.Add<SaveSlotManager>(managers, s =>
        {
            s.snowglobeSprites = new[] { SceneKit.Sprite("Snowglobe1"), SceneKit.Sprite("Snowglobe2"), SceneKit.Sprite("Snowglobe3") };
            s.createSaveSprite = SceneKit.Sprite("CreateSnowglobe");
        });
        for (int i = 1; i <= 3; i++)
        {
            SaveSlot(menu, i, 256f * i);
        }
        slots.deleteSnowglobePanel = DeletePanel();

        Setting(menu, "MusicButton", "id_music_and_sound_on", 890f);
        Setting(menu, "NarrationButton", "id_narration_on", 960f);
        mainMenu.storeMenu = StoreMenu(menu.gameObject);
        GameObject storeButton = SceneKit.Button("StoreButton", menu, 90f, 710f, 140f, 60f, mainMenu.storeMenu.Open).gameObject;
        SceneKit.Add<NavigationAnalyticOnPress>(storeButton, n => { n.fromLoc = "home_screen"; n.buttonPressed = "store"; n.toLoc = "store_screen"; });
    }

    private static void Setting(Transform menu, string name, string key, float x)
    {
        Button button = SceneKit.Button(name, menu, x, 710f, 60f, 60f);
        button.onClick.AddListener(SceneKit.Add<PlayerPrefsButton>(button.gameObject, p => { p.preferenceKey = key; p.onSprite = SceneKit.Sprite("On"); p.offSprite = SceneKit.Sprite("Off"); }).Toggle);
    }

    private static DialogueEntry Line(DialogueManager.Type type)
    {
        return new DialogueEntry { type = type, clips = new[] { SceneKit.Clip(type.ToString(), 2f) }, subTypeClips = new SubTypeSound[0] };
    }

    /// <summary>A slot: its globe image (tapped to load), its name field below and its delete button above.</summary>
    private static void SaveSlot(Transform menu, int slotNum, float x)
    {
        GameObject go = SceneKit.Ui("SaveSlot" + slotNum, menu, x, 450f, 200f, 200f, typeof(Image));
        SaveSlotObject slot = SceneKit.Add<SaveSlotObject>(go, s => { s.slotNum = slotNum; s.image = go.GetComponent<Image>(); });
        InputField field = SceneKit.Ui("Name", go.transform, x, 320f, 200f, 40f, typeof(Image), typeof(InputField), typeof(Button)).GetComponent<InputField>();
        field.textComponent = SceneKit.Label("Text", field.transform, x, 320f);
        field.onEndEdit.AddListener(slot.UpdateText);
        field.GetComponent<Button>().onClick.AddListener(slot.SelectText);
        slot.nameField = field;
        slot.deleteButton = SceneKit.Button("DeleteButton", go.transform, x + 80f, 580f, 40f, 40f, slot.AttemptDelete).gameObject;
        slot.emailButton = SceneKit.Button("EmailButton", go.transform, x - 80f, 580f, 40f, 40f, slot.EmailLevel).gameObject;
    }

    /// <summary>The panel that asks before a globe is deleted; its yes button deletes it and reloads the menu.</summary>
    private static DeleteSnowglobePanel DeletePanel()
    {
        Transform panel = SceneKit.Canvas("DeletePanel", 2).transform;
        DeleteSnowglobePanel delete = SceneKit.Add<DeleteSnowglobePanel>(panel.gameObject);
        SceneKit.Ui("Background", panel, 512f, 384f, 1024f, 768f, typeof(Image));
        delete.snowglobeName = SceneKit.Label("SnowglobeName", panel, 512f, 450f);
        Button yes = SceneKit.Button("YesButton", panel, 412f, 300f, 120f, 60f, delete.ConfirmDelete);
        yes.onClick.AddListener(SceneKit.Add<ReloadScene>(yes.gameObject).Reload);
        SceneKit.Button("NoButton", panel, 612f, 300f, 120f, 60f, delete.Close);
        panel.gameObject.SetActive(false);
        return delete;
    }

    /// <summary>
    /// The store, in front of the menu it covers, with its popups, a restore button and a row of buy buttons, one per
    /// package, that scrolls and keeps the package nearest its first place there, and goes back to its start when the
    /// store shuts. While shown, it is reported as a page and timed.
    /// </summary>
    private static CanvasMenu StoreMenu(GameObject coveredMenu)
    {
        Transform store = SceneKit.Canvas("Store", 1).transform;
        SceneKit.Ui("Background", store, 512f, 384f, 1024f, 768f, typeof(Image));
        GameObject packages = SceneKit.Ui("Packages", store, 200f, 400f, 832f, 240f, typeof(Image), typeof(ScrollRect));
        ((RectTransform)packages.transform).pivot = new Vector2(90f / 832f, 0.5f);
        Transform row = SceneKit.Ui("Row", packages.transform, 200f, 400f, 832f, 240f, typeof(ScrollSnapOnEnable)).transform;
        packages.GetComponent<ScrollRect>().content = (RectTransform)row;
        packages.GetComponent<ScrollRect>().vertical = false;
        // The snap keeps the row within its items itself.
        packages.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
        SceneKit.Add<HorizontalScrollSnap>(packages, h => h.itemsParent = row);
        int i = 0;
        foreach (StoreManager.IAP iap in System.Enum.GetValues(typeof(StoreManager.IAP)))
        {
            Button button = SceneKit.Button(iap == StoreManager.IAP.BuyAll ? "BuyAll" : "Buy" + iap, row, 200f + 208f * i++, 400f, 180f, 240f);
            button.onClick.AddListener(SceneKit.Add<BuyIAPButton>(button.gameObject, b => b.iap = iap).Buy);
        }
        GameObject allBought = SceneKit.Label("AllBought", store, 512f, 600f, "Everything is bought").gameObject;
        GameObject purchasing = SceneKit.Label("PurchasingPopup", store, 512f, 200f, "Purchasing").gameObject;
        GameObject restoring = SceneKit.Label("RestoringPopup", store, 512f, 160f, "Restoring").gameObject;
        StoreCanvasMenu menu = SceneKit.Add<StoreCanvasMenu>(store.gameObject, m => { m.coveredMenu = coveredMenu; m.allBought = allBought; m.purchasingPopup = purchasing; m.restoringPopup = restoring; });
        SceneKit.Button("CloseButton", store, 960f, 710f, 60f, 60f, menu.Close);
        SceneKit.Button("RestoreButton", store, 512f, 80f, 200f, 60f, () => StoreManager.Instance.RestorePurchases());
        foreach (GameObject go in new[] { allBought, purchasing, restoring, store.gameObject })
        {
            go.SetActive(false);
        }
        SceneKit.Add<PageAnalyticsOnEnable>(store.gameObject, p => p.location = "store_screen");
        SceneKit.Add<TimedEventOnActiveToggle>(store.gameObject, t => t.eventName = "store_time");
        return menu;
    }
}
