using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scene ("BuildProto"), built as the scene file would hold it. This file holds the backbone: the
/// layers, the ground with its areas, river, rocks and IAP zones, the grid, the camera rig, the managers with
/// their configs and the HUD. Each later part (buildings, props, characters, tutorial) has its own file with a
/// method that Build() calls; the parts find what they hook into in the fields below.
/// </summary>
public static partial class GameplayScene
{
    /// <summary>The object that holds the managers and configs.</summary>
    static GameObject managers;
    /// <summary>The HUD canvas.</summary>
    static Transform hud;
    static SelectionManager selection;

    /// <summary>CreationConfig, ProcessConfig, the tray and the building managers; SelectionManager's build controls.</summary>
    static partial void Buildings();
    /// <summary>TripleConfig with the props and the snowflake, TripleObjectManager; SelectionManager's combine panel.</summary>
    static partial void Props();
    /// <summary>CharacterConfig, CharacterManager, the hero prefabs (CreationConfig.characterPrefabs) and the wander spots.</summary>
    static partial void Characters();
    /// <summary>TutorialManager with its lines and hints, offering what the parts above made.</summary>
    static partial void Tutorial();

    public static void Build()
    {
        string[] layers = { "Grid", "PlayerArea", "LockedArea", "River", "InvalidGround", "IapZone", "Building", "Prop", "Character", "CharacterFloating", "Touch", "Decoration" };
        for (int i = 0; i < layers.Length; i++)
        {
            LayerMask.SetLayerName(8 + i, layers[i]);
        }
        managers = SceneKit.Obj("Managers");
        // First, so that its Start (where it takes its instance) runs before EnterSceneController's waits on it.
        SceneKit.Add<LevelDataManager>(managers, l => l.defaultLevel = ((TextAsset)Resources.Load("DefaultLevel")).text);
        // For a direct start; the holder that comes from the main menu wins, and this one then destroys itself.
        SceneKit.Add<LevelDataHolder>(SceneKit.Obj("LevelDataHolder"), h => h.levelSaveName = "_default");
        Ground();
        Grid();
        CameraRig();
        Managers();
        Hud();
        Buildings();
        Props();
        Characters();
        Tutorial();
        Ambience();
    }

    /// <summary>
    /// The ground is the areas (LevelReward): each is a box on LockedArea until it is unlocked, when it moves to
    /// PlayerArea, the layer the grid's ground check looks for. The starting area is unlocked by the default
    /// level; the second waits behind its fence. A river strip and a rock lie in the starting area, and a
    /// corner of it is Anna's IAP zone.
    /// </summary>
    static void Ground()
    {
        LevelReward start = Area("StartArea", 2.5f), second = Area("SecondArea", 8.5f);
        second.boundariesToDestroy = new[] { Box("Fence", new Vector3(5.5f, 0.5f, 4f), new Vector3(0.2f, 1f, 9f), "Default") };
        SceneKit.Add<TerrainManager>(managers, t => { t.cameraConstraints = new List<Bounds>(); t.rewards = new List<LevelReward> { start, second }; });
        Box("River", new Vector3(2.5f, 0.1f, 7.1f), new Vector3(6f, 0.2f, 1f), "River");
        Box("Rock", new Vector3(4f, 0.25f, 2f), new Vector3(0.8f, 0.5f, 0.8f), "InvalidGround");
        SceneKit.Add<PropGridOccupier>(Box("AnnaZone", new Vector3(0.5f, 0.15f, 0.5f), new Vector3(2f, 0.3f, 2f), "IapZone"), p => p.iap = StoreManager.IAP.Anna);
        SceneKit.Add<GridLocationConfig>(managers, g =>
        {
            g.grassMaterial = SceneKit.Material("Grass");
            g.highlightMaterial = SceneKit.Material("Highlight");
            g.invalidHighlightMaterial = SceneKit.Material("InvalidHighlight");
            g.constructionHighlightMaterial = SceneKit.Material("ConstructionHighlight");
            g.questHighlightMaterial = SceneKit.Material("QuestHighlight");
            g.triplePulseMaterial = SceneKit.Material("TriplePulse");
            g.groundCollisionLayer = LayerMask.GetMask("PlayerArea");
            g.invalidGroundCollisionLayer = LayerMask.GetMask("InvalidGround");
            g.collidableGroundLayers = LayerMask.GetMask("PlayerArea", "River");
            g.iapZones = LayerMask.GetMask("IapZone");
        });
    }

    static LevelReward Area(string name, float x)
    {
        GameObject area = Box(name, new Vector3(x, -0.5f, 4f), new Vector3(6f, 1f, 9f), "LockedArea");
        SceneKit.Add<SaveableObject>(area, s => s.saveId = name);
        return SceneKit.Add<LevelReward>(area, r => { r.boundariesToDestroy = new GameObject[0]; r.cameraBoundsMod = 4f; });
    }

    /// <summary>A scene box: a box collider of the given size on a named layer, with a blank renderer.</summary>
    static GameObject Box(string name, Vector3 centre, Vector3 size, string layer)
    {
        GameObject go = SceneKit.Obj(name, centre, null, typeof(BoxCollider), typeof(MeshRenderer));
        go.layer = LayerMask.NameToLayer(layer);
        go.GetComponent<BoxCollider>().size = size;
        go.GetComponent<MeshRenderer>().sharedMaterial = SceneKit.Material(name);
        return go;
    }

    /// <summary>A 12 by 10 grid of unit cells from the origin, over the areas (row 9 lies beyond the ground).</summary>
    static void Grid()
    {
        GameObject cell = SceneKit.Prefab("GridLocation", typeof(BoxCollider), typeof(MeshRenderer), typeof(GridLocation), typeof(GridLocationHighlight), typeof(GridLocationDragCamera));
        cell.layer = LayerMask.NameToLayer("Grid");
        cell.transform.localScale = new Vector3(1f, 0.1f, 1f);
        cell.GetComponent<GridLocationHighlight>().highlightMaxTime = 0.5f;
        GridTemplate template = ScriptableObject.CreateInstance<GridTemplate>();
        template.width = 12;
        template.height = 10;
        template.types = new GridLocation.Type[0];
        GameObject plane = SceneKit.Obj("GridPlane", null, typeof(GridPlane), typeof(BoxCollider));
        plane.GetComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 10f);
        SceneKit.Add<GridManager>(SceneKit.Obj("GridManager"), g =>
        {
            g.gridDiameter = 1f;
            g.gridLocationPrefab = cell;
            g.template = template;
            g.gridPlane = plane;
            g.gridCollider = plane.GetComponent<BoxCollider>();
        });
        SceneKit.Add<GridOptionConfig>(managers, g =>
        {
            g.normalColor = Color.white;
            g.validColor = Color.green;
            g.invalidColor = Color.red;
            g.tapHoverSpeed = 5f;
            g.viabilityDisplayPrefab = Prefab("ViabilityDisplay", typeof(PlaceViabilityDisplay));
        });
    }

    /// <summary>
    /// The camera rig: MainCameraController with its camera and the shadow camera the pointer events are cast
    /// from, the world camera the entry zooms in from, the fly-by camera, and the rig's starting position.
    /// </summary>
    static void CameraRig()
    {
        GameObject rig = SceneKit.Obj("CameraRig", new Vector3(2.5f, 0f, 4f), null, typeof(Rigidbody));
        rig.GetComponent<Rigidbody>().useGravity = false;
        rig.GetComponent<Rigidbody>().drag = 5f;
        Camera cam = SceneKit.Camera("Main Camera", new Vector3(2.5f, 9f, -3f), new Vector3(50f, 0f, 0f), "MainCamera", rig.transform);
        Camera shadow = SceneKit.Camera("ShadowCamera", cam.transform.position, cam.transform.eulerAngles, "Untagged", cam.transform);
        SceneKit.Add<PhysicsRenderRaycaster>(cam.gameObject, r => { r.shadowCamera = shadow; r.eventMask = LayerMask.GetMask("Grid", "Building", "Prop", "Touch", "Decoration"); });
        SceneKit.Add<ScriptedCameraController>(rig, s => s.zoomCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f));
        SceneKit.Add<MainCameraController>(rig, m =>
        {
            m.cam = cam;
            m.shadowCam = shadow;
            m.cameraDragMod = 300f;
            m.zoomCurve = AnimationCurve.Linear(0f, 0f, 1f, 20f);
            m.zoomPosCurve = AnimationCurve.Linear(0f, 1f, 1f, 2f);
            m.zoomDragCurve = AnimationCurve.Linear(0f, 1f, 1f, 2f);
            m.maxZoom = 1f;
            m.moveTowardsSpeed = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        });
        Camera world = SceneKit.Camera("WorldCamera", new Vector3(6f, 25f, -10f), new Vector3(60f, 0f, 0f), "Untagged");
        world.enabled = false;
        GameObject flyby = SceneKit.Obj("FlybyCamera");
        SceneKit.Add<FlybyCamera>(flyby, f => f.pivot = new Vector3(6f, 0f, 4.5f));
        SceneKit.Camera("FlybyView", new Vector3(6f, 12f, -8f), new Vector3(40f, 0f, 0f), "Untagged", flyby.transform);
        flyby.SetActive(false);
        SceneKit.Add<EnterSceneController>(managers, e =>
        {
            e.worldCam = world;
            e.flybyCamera = flyby.GetComponent<FlybyCamera>();
            e.startingPos = SceneKit.Obj("StartingPosition", new Vector3(2.5f, 0f, 4f));
            e.tutorialDelay = 0.5f;
            e.normalDelay = 0.2f;
            e.zoomInTime = 0.5f;
            e.fadeTime = 0.5f;
            e.unlockPositions = new[] { new UnlockPosition { iap = StoreManager.IAP.Anna, targetPosition = SceneKit.Obj("AnnaPosition", new Vector3(0.5f, 0f, 0.5f)) } };
        });
        SceneKit.Add<TouchManager>(managers, t =>
        {
            t.gridLayer = LayerMask.GetMask("Grid");
            t.buildingLayer = LayerMask.GetMask("Building");
            t.decorationDeleteDistance = 0.5f;
            t.flyByCamera = flyby;
        });
    }

    /// <summary>The managers that hold the level, its sound, narration, effects, quests and shatter mode.</summary>
    static void Managers()
    {
        Scenes.MusicAndSound();
        SceneKit.Add<SoundConfig>(managers, s =>
        {
            s.dropSounds = s.dropBlockSounds = s.buildingCompleteSounds = s.pickupSounds = s.pickupBuildingSounds = s.decorationSounds = s.consumeCrystalSounds = new[] { SceneKit.Clip("Sound") };
            s.failSound = s.uiPopSound = s.characterPlace = s.crystalsPlacedAllSound = s.pickupCharacterSound = s.dropCharacterSound = s.questTapSound = SceneKit.Clip("Sound");
            s.destructionEnter = SceneKit.Clip("ShatterEnter"); s.destructionLeave = SceneKit.Clip("ShatterLeave"); s.destructionTriggers = new[] { SceneKit.Clip("Shatter") };
        });
        SceneKit.Add<DialogueManager>(SceneKit.Obj("DialogueManager", null, typeof(AudioSource)), d => d.entries = Enum.GetValues(typeof(DialogueManager.Type)).Cast<DialogueManager.Type>()
            .Select(t => new DialogueEntry { type = t, clips = new[] { SceneKit.Clip(t.ToString(), 2f) }, subTypeClips = new SubTypeSound[0], idle = t.ToString().EndsWith("Idle"), idleTime = 10f }).ToArray());
        SceneKit.Add<ActivityManager>(managers, a => { a.timeUntilPropCheck = 60f; a.timeUntilGameIdle = 120f; a.idleSubTypes = new[] { DialogueManager.SubType.None }; });
        SceneKit.Add<ParticleManager>(managers);
        SceneKit.Add<ParticleConfig>(managers, p =>
        {
            p.locationHighlightPrefab = SceneKit.Prefab("LocationHighlight", typeof(ParticleSystem), typeof(ParticleGridHighlight));
            p.pickedUpCharacterPrefab = SceneKit.Prefab("PickedUpCharacter", typeof(ParticleSystem), typeof(TouchableParticleFollower));
            p.revealRewardPrefab = p.droppedPrefab = p.destroyedPrefab = p.questCompletedPrefab = SceneKit.Prefab("Particles", typeof(ParticleSystem));
        });
        SceneKit.Add<QuestManager>(managers);
        SceneKit.Add<DestructionManager>(managers);
        SceneKit.Obj("AstarPath", null, typeof(AstarPath));
        SceneKit.EventSystem();
        SceneKit.Add<WorldRaycaster>(SceneKit.Obj("WorldCanvas", null, typeof(Canvas)));
    }

    /// <summary>
    /// The HUD: SelectionManager's buttons (menu, shatter and its exit, world view), the loading screen that
    /// covers the entry (with a spinner) and the IAP popup that every sixth entry shows, whose store button leaves
    /// for the store and reports the press as an ad's.
    /// </summary>
    static void Hud()
    {
        hud = SceneKit.Canvas("Hud").transform;
        GameObject shatterExit = SceneKit.Button("ShatterExitButton", hud, 960f, 60f, 80f, 80f, () => selection.EnterDestructionMode(false)).gameObject;
        SceneKit.Add<IdleDialogueOnEnable>(shatterExit, i => { i.type = DialogueManager.Type.ShatterModeIdle; i.timeToWait = 10f; i.suppressors = new GameObject[0]; });
        selection = SceneKit.Add<SelectionManager>(managers, s =>
        {
            s.mainMenuButton = MenuButton("MenuButton", hud, 60f, 710f, false);
            s.destructionButton = SceneKit.Button("ShatterButton", hud, 960f, 60f, 80f, 80f, () => selection.EnterDestructionMode(true)).gameObject;
            s.destructionExitButton = shatterExit;
            s.worldViewButton = SceneKit.Button("WorldViewButton", hud, 960f, 710f, 80f, 80f).gameObject;
        });
        shatterExit.SetActive(false);

        Transform popup = SceneKit.Canvas("IapPopup", 2).transform;
        SceneKit.Ui("Background", popup, 512f, 384f, 600f, 400f, typeof(Image));
        SceneKit.Add<AdAnalyticsOnPress>(MenuButton("StoreButton", popup, 412f, 250f, true), a => { a.creative = "iap_popup"; a.placement = "snowglobe_entry"; a.type = "click"; });
        SceneKit.Add<SetActiveOnClick>(SceneKit.Ui("CloseButton", popup, 612f, 250f, 120f, 60f, typeof(Image)), c => c.target = popup.gameObject);
        popup.gameObject.SetActive(false);

        Transform loading = SceneKit.Canvas("LoadingScreen", 3).transform;
        SceneKit.Ui("Background", loading, 512f, 384f, 1024f, 768f, typeof(Image));
        SceneKit.Add<RotateOnEnable>(SceneKit.Ui("Spinner", loading, 512f, 200f, 60f, 60f, typeof(Image)), r => r.zRot = -180f);
        SceneKit.Add<LoadLevelFade>(loading.gameObject);
        EnterSceneController enter = managers.GetComponent<EnterSceneController>();
        enter.iapPopup = popup.gameObject;
        enter.loadingScreen = loading.gameObject;
    }

    /// <summary>A button that saves and leaves for the main menu, opening the store there when asked.</summary>
    static GameObject MenuButton(string name, Transform parent, float x, float y, bool store)
    {
        GameObject go = SceneKit.Ui(name, parent, x, y, 120f, 60f, typeof(Image));
        SceneKit.Add<ChangeSceneButton>(go, c => { c.sceneName = Scenes.MainMenu; c.promptStoreAfterLoad = store; });
        return go;
    }

    /// <summary>A prefab with the given components and a blank renderer, as most of the art is.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = SceneKit.Prefab(name, components);
        go.AddComponent<MeshRenderer>().sharedMaterial = SceneKit.Material(name);
        return go;
    }
}
