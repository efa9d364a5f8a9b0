using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scene's camera, world map, narration and ambience: what the camera follows, the world view that
/// the world-view button opens (the map camera, an icon per hero and per unbought region, a tap that moves the
/// camera there), the narration's settings and idle lines, the sun's day, and the small components on the
/// objects they serve (the spinning snowflake, the billboard over a hero, the popup sliding in, the effects).
/// </summary>
public static partial class GameplayScene
{
    static void Ambience()
    {
        EnterSceneController enter = managers.GetComponent<EnterSceneController>();
        Camera main = Object.FindObjectsOfType<MainCameraController>()[0].cam;
        WorldView(enter, main);
        SceneKit.Add<TurnOffCanvasOnCameraDisable>(hud.gameObject, t => { t.cam = main; t.canvas = hud.GetComponent<Canvas>(); });
        SceneKit.Add<TweenOnEnable>(enter.iapPopup, t => { t.initialOffset = new Vector3(0f, -400f, 0f); t.moveCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f); t.timeUntilFinished = 0.5f; });
        SceneKit.Add<SmoothLookAt>(enter.flybyCamera.GetComponentInChildren<Camera>(true).gameObject, s => s.target = SceneKit.Obj("FlybyTarget", enter.flybyCamera.pivot).transform);

        Object.FindObjectsOfType<DialogueManager>()[0].suppressionTime = 5f;
        GameObject shatterExit = selection.destructionExitButton;
        shatterExit.GetComponent<IdleDialogueOnEnable>().timeToWait = 10f;
        shatterExit.GetComponent<IdleDialogueOnEnable>().suppressors = new GameObject[0];
        SceneKit.Add<FlashOnDialogueEvent>(shatterExit, f => { f.type = DialogueManager.Type.ShatterModeIdle; f.subType = DialogueManager.SubType.None; f.scaleCurve = AnimationCurve.EaseInOut(0f, 1f, 2f, 1.3f); f.colorCurve = AnimationCurve.Linear(0f, 1f, 2f, 0f); f.flashColor = Color.blue; });

        GameObject sun = SceneKit.Obj("Sun", null, typeof(Light));
        SceneKit.Add<DayNightController>(sun, d => { d.sun = sun.GetComponent<Light>(); d.ambientIntensity = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, 1f), new Keyframe(1f, 0.2f)); });

        Components();
    }

    /// <summary>
    /// The world view, off until the world-view button turns it on: the entry's world camera (the main camera while
    /// the map shows) with WorldCamera, its fog, its idle line, and the map canvas: a tap anywhere on it moves the
    /// camera (MapNavigationHandler), the icons, and the drone button that shows with more than one building. While
    /// shown, it is reported as a page and timed. Until its package is bought, each store zone shows the package's
    /// hero beside a blank building, in a blank locked texture.
    /// </summary>
    static void WorldView(EnterSceneController enter, Camera main)
    {
        GameObject view = SceneKit.Obj("WorldView");
        Camera world = enter.worldCam;
        world.transform.SetParent(view.transform);
        world.tag = "MainCamera";
        Transform map = SceneKit.Canvas("MapCanvas", 1).transform;
        map.SetParent(view.transform);
        GameObject touch = SceneKit.Ui("MapTouch", map, 512f, 384f, 1024f, 768f, typeof(Image));
        Transform icons = SceneKit.Ui("Icons", map, 512f, 384f, 1024f, 768f, typeof(ScaleBasedOnAspectRatio)).transform;
        GameObject drone = SceneKit.Button("DroneButton", map, 960f, 60f, 80f, 80f).gameObject;
        SceneKit.Add<ToggleOnClick>(drone, t => t.target = enter.flybyCamera.gameObject);
        WorldCamera worldCamera = SceneKit.Add<WorldCamera>(world.gameObject, w =>
        {
            w.mapUIParent = icons;
            w.heroIcons = new GameObject[0];
            w.iapRegions = Object.FindObjectsOfType<PropGridOccupier>();
            w.zoomClips = new[] { SceneKit.Clip("MapZoom") };
            w.droneCamButton = drone;
        });
        SceneKit.Add<MapNavigationHandler>(touch, m => { m.layersToHit = LayerMask.GetMask("PlayerArea"); m.worldViewObject = view; m.cam = world; m.worldCamera = worldCamera; });
        SceneKit.Add<IdleDialogueOnEnable>(view, i => { i.type = DialogueManager.Type.MapScreenIdle; i.timeToWait = 10f; i.suppressors = new GameObject[0]; });
        SceneKit.Add<RenderSettingsStore>(view, r => { r.fogColor = new Color(0.8f, 0.9f, 1f, 1f); r.ambientLightColor = new Color(0.6f, 0.7f, 0.8f, 1f); });
        SceneKit.Add<SetActiveOnClick>(selection.worldViewButton, s => { s.target = view; s.state = true; });

        managers.GetComponent<CharacterConfig>().mapMarkerPrefab = Icon("HeroIcon");
        managers.GetComponent<GridLocationConfig>().lockedRegionMapIconPrefab = Icon("LockedRegionIcon");
        foreach (PropGridOccupier region in worldCamera.iapRegions)
        {
            region.regionMapIcon = SceneKit.Sprite(region.iap + "Region");
            region.iapLink = true;
            region.lockedCharacter = managers.GetComponent<CreationConfig>().characterPrefabs.Find(h => h.name == region.iap.ToString());
            region.lockedBuilding = Prefab(region.iap + "Building");
            region.lockedTexture = new Texture2D(4, 4) { name = "Locked" };
        }
        view.SetActive(false);
        SceneKit.Add<PageAnalyticsOnEnable>(view, p => p.location = "map_screen");
        SceneKit.Add<TimedEventOnActiveToggle>(view, t => t.eventName = "map_time");
    }

    /// <summary>A map icon that pops in when it is made, and lets taps through to the map.</summary>
    static GameObject Icon(string name)
    {
        GameObject icon = SceneKit.Prefab(name, typeof(RectTransform), typeof(Image));
        icon.GetComponent<Image>().raycastTarget = false;
        SceneKit.Add<ScaleOnEnable>(icon, s => s.scaleSpeed = AnimationCurve.Linear(0f, 0f, 0.3f, 1f));
        return icon;
    }

    /// <summary>
    /// The small components on what they serve: the camera follows the buildings and the heroes, a billboard over each
    /// hero, the snowgie's face turns to the camera; the snowflake spins in its sparkles; the effects rise, fly and
    /// change colour; each building's floor reveals with particles; a ghost goes when the build ends; the combine
    /// highlight turns; the tray's slots swing and its margin scrolls it; the build panel's tab selects itself.
    /// </summary>
    static void Components()
    {
        CreationConfig creation = managers.GetComponent<CreationConfig>();
        foreach (GameObject building in creation.creationOptions.SelectMany(o => o.unlockables))
        {
            SceneKit.Add<CameraTransformParameters>(building, c => { c.cameraTransform = new Vector3(0f, 9f, -7f); c.followSpeed = 3f; });
            foreach (ColorChoice floor in building.GetComponentsInChildren<ProcessBaseBuildStage>(true).SelectMany(b => b.objectsToColor))
            {
                SceneKit.Add<RevealParticles>(floor.target).cachedPoints.points = new[] { new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, -1f), new Vector3(1f, 0f, 1f), new Vector3(-1f, 0f, 1f) };
            }
        }
        foreach (GameObject hero in creation.characterPrefabs)
        {
            SceneKit.Add<CameraTransformParameters>(hero, c => { c.cameraTransform = new Vector3(0f, 5f, -4f); c.followSpeed = 3f; c.cameraFocusOffset = Vector3.up; });
            hero.GetComponent<HeroCharacter>().mapSprite = SceneKit.Sprite(hero.name + "Icon");
            SceneKit.Add<CameraFacingBillboard>(Part("Marker", hero.transform, new Vector3(0f, 2f, 0f)));
        }
        SceneKit.Add<RotateTowardsCamera>(Part("Face", managers.GetComponent<CharacterConfig>().npcPrefab.transform, new Vector3(0f, 0.5f, 0f)));

        TripleConfig triples = managers.GetComponent<TripleConfig>();
        GameObject flake = Part("Flake", triples.rewardObject.transform, Vector3.zero);
        flake.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Flake", vertices = new[] { new Vector3(0f, 0.5f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0f, -0.5f, 0f), new Vector3(-0.5f, 0f, 0f) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
        SceneKit.Add<CFX_AutoRotate>(flake, r => r.rotation = new Vector3(0f, 90f, 0f));
        flake.AddComponent<MeshDumper>();
        GameObject sparkles = SceneKit.Obj("Sparkles", triples.rewardObject.transform, typeof(ParticleSystem));
        SceneKit.Add<ParticleShell>(sparkles, s => { s.objectToShell = flake; s.particlesCount = 4; });
        SceneKit.Add<StarsHit>(triples.tripleSelectionHighlightPrefab);

        ParticleConfig particles = managers.GetComponent<ParticleConfig>();
        // The drop's own effect rises and goes; the others that shared its prefab stay where they are made.
        particles.droppedPrefab = SceneKit.Prefab("DropParticles", typeof(ParticleSystem));
        SceneKit.Add<MoveOverTime>(particles.droppedPrefab, m => { m.yPos = AnimationCurve.Linear(0f, 0f, 2f, 1f); m.timeToDestroy = 2f; });
        SceneKit.Add<RandomParticleStartColour>(particles.droppedPrefab, r => r.colours = new[] { Color.white, Color.blue, new Color(0.6f, 0.8f, 1f, 1f) });
        SceneKit.Add<CFX_Demo_Translate>(SceneKit.Obj("Spark", particles.droppedPrefab.transform), t => { t.speed = 1f; t.axis = Vector3.up; });
        SceneKit.Add<DestroyOnProcessFinish>(managers.GetComponent<ProcessConfig>().ghostPrefab);

        managers.GetComponent<ProcessConfig>().previewRotationLimit = 15f;
        SceneKit.Add<PingPongRotate>(managers.GetComponent<PreviewManager>().slotPrefab);
        Transform tray = Object.FindObjectsOfType<PreviewCanvas>()[0].transform;
        Scrollbar bar = SceneKit.Ui("Scrollbar", tray, 512f, 5f, 800f, 10f, typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();
        ScrollRect strip = tray.GetComponent<PreviewCanvas>().scrollRect;
        strip.horizontalScrollbar = bar;
        // Behind the slots: the content goes back on top of it.
        SceneKit.Add<PreviewBackground>(SceneKit.Ui("Background", strip.transform, 512f, 60f, 800f, 120f, typeof(Image)), p => { p.scrollbar = bar; p.valueMod = -0.002f; });
        strip.content.SetParent(null);
        strip.content.SetParent(strip.transform);

        GameObject tab = SceneKit.Ui("BuildingTab", selection.creationPanel.transform, 900f, 280f, 80f, 40f, typeof(Image));
        SceneKit.Add<TypeButton>(tab, t => { t.type = CreationConfig.Type.Building; t.creationDataController = selection.creationPanel.GetComponent<CreationDataController>(); });
        SceneKit.Add<TabButton>(tab, t => t.selectOnStart = true);
        SceneKit.Add<PlaySoundOnClick>(tab, p => p.clip = SceneKit.Clip("TabClick"));
    }
}
