/*
 * Builds the scene's building content: four crystal prefabs, two buildings made by the shared
 * Building template, and the configs, managers and UI that build them. The crystals are made first
 * because each building's build blocks point at them. The house and the troll house (whose
 * structure options are rocks and which gets a Troll) go into CreationConfig as build-menu
 * options. The tray canvas, the hidden limit and store popups, the creation and process panels
 * follow, handed to selection for other code. The characterPrefabs list starts empty here; the
 * characters setup assigns the hero list to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scene's buildings: what the build menu offers (CreationConfig: the house, and the troll house in
/// Kristoff's package), the crystals of the four colours, how a building goes up stage by stage (ProcessConfig),
/// Kristoff's troll area, the tray and its canvas, the process-building panel and the managers behind them.
/// </summary>
public static partial class GameplayScene
{
    static partial void Buildings()
    {
        // The index ties crystal, colour and material slot together: Crystal2 gets color 2, and
        // Building pairs it with build-block choice 2, the same slot the lantern's materialChoice
        // 2 names.
        GameObject[] crystals = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject crystal = Prefab("Crystal" + i, typeof(BoxCollider), typeof(BuildBlockGridObject), typeof(BuildBlockTouchHandler));
            crystal.GetComponent<BuildBlockGridObject>().color = i;
            SceneKit.Add<PreviewObjectData>(crystal, d => { d.previewType = PreviewObjectData.PreviewType.BuildingMaterial; d.scale = 30f; });
            return crystal;
        }).ToArray();
        GameObject house = Building("House", crystals, null);
        // Both buildings share the same four crystal prefabs. Only the troll house gets a troll,
        // which renames its structure options to rocks and adds TrollBuildingController.
        GameObject trollHouse = Building("TrollHouse", crystals, Troll());
        // Kristoff's IAP zone in the second area is where trolls live.
        GameObject trollArea = Box("TrollArea", new Vector3(7.5f, 0.15f, 2.5f), new Vector3(2f, 0.3f, 2f), "IapZone");
        // The world view collects every PropGridOccupier as an unbought region and builds its
        // icon, hero and building prefab names from the iap value, so this area's map entry comes
        // from StoreManager.IAP.Kristoff.
        trollArea.tag = "TrollArea";
        SceneKit.Add<PropGridOccupier>(trollArea, p => p.iap = StoreManager.IAP.Kristoff);
        SceneKit.Add<CreationConfig>(managers, c =>
        {
            // The first group is included by default, the second only with the Kristoff package.
            // The ambience setup walks every group's unlockables to add camera follow settings and
            // reveal particles, so both buildings get them.
            c.creationOptions = new List<ObjectGroupData>
            {
                new ObjectGroupData { isDefaultIncluded = true, unlockables = new[] { house } },
                new ObjectGroupData { iap = StoreManager.IAP.Kristoff, unlockables = new[] { trollHouse } }
            };
            c.characterPrefabs = new List<GameObject>();
            // The chained assignment gives all three snap ranges the same 1.5.
            c.decorationSnapRange = c.componentSnapRange = c.characterSnapRange = 1.5f;
        });
        SceneKit.Add<ProcessConfig>(managers, p =>
        {
            p.blockLocationPrefab = Prefab("BlockLocation", typeof(BlockLocation), typeof(BoxCollider));
            p.ghostPrefab = SceneKit.Prefab("Ghost");
            p.revealParticlePrefab = SceneKit.Prefab("RevealParticles", typeof(ParticleSystem));
            p.highlightPrefab = SceneKit.Prefab("PointHighlight", typeof(Pulse));
            // A curve running from 1 to 1 is flat, so the block scale stays at 1 all the way
            // through; snapShiftTowardsMouse is flat at 0 the same way.
            p.buildBlockScaleSize = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            p.plankDropSpeed = 2f;
            p.componentRevealCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            p.componentRevealTime = 0.3f;
            p.snapShiftTowardsMouse = AnimationCurve.Linear(0f, 0f, 1f, 0f);
            p.characterRevealTime = 0.5f;
            p.endZoomOutTime = 0.5f;
            p.cameraRigOffset = Vector3.one;
            p.placeBaseClip = SceneKit.Clip("PlaceBase");
        });
        SceneKit.Add<ProcessManager>(managers);

        Transform tray = SceneKit.Canvas("Tray", 1).transform;
        GameObject strip = SceneKit.Ui("Strip", tray, 512f, 60f, 800f, 120f, typeof(Image), typeof(ScrollRect));
        ScrollRect scroll = strip.GetComponent<ScrollRect>();
        // The content matches the strip's 800 by 120 size, and with vertical scrolling off the
        // strip scrolls only sideways. The ambience setup later finds this canvas by its
        // PreviewCanvas, adds a horizontal scrollbar and re-parents the content.
        scroll.content = (RectTransform)SceneKit.Ui("Content", strip.transform, 512f, 60f, 800f, 120f).transform;
        scroll.vertical = false;
        SceneKit.Add<PreviewCanvas>(tray.gameObject, c => { c.scrollRect = scroll; c.distanceToCreate = 0.2f; c.percentToStopMovement = 0.3f; c.scaleOverDrag = AnimationCurve.Linear(0f, 1f, 1f, 1.5f); });
        GameObject slot = SceneKit.Prefab("Slot", typeof(RectTransform), typeof(Image), typeof(PreviewParentTouchHandler));
        ((RectTransform)slot.transform).sizeDelta = new Vector2(100f, 100f);
        GameObject maxPanel = SceneKit.Ui("MaxObjectsPanel", hud, 512f, 384f, 300f, 200f, typeof(Image));
        SceneKit.Add<SetActiveOnClick>(SceneKit.Ui("CloseButton", maxPanel.transform, 512f, 320f, 120f, 60f, typeof(Image)), c => c.target = maxPanel);
        // The panel is hidden only after its close button is built under it; PreviewManager holds
        // it as MaxObjectsPanel.
        maxPanel.SetActive(false);
        SceneKit.Add<PreviewManager>(managers, p => { p.slotPrefab = slot; p.slotSpacing = 110f; p.aspectRatioScaler = AnimationCurve.Linear(0f, 1f, 2f, 1f); p.MaxObjectsPanel = maxPanel; });
        GameObject storePrompt = SceneKit.Ui("StorePrompt", hud, 512f, 384f, 300f, 200f, typeof(Image));
        MenuButton("StorePromptButton", storePrompt.transform, 432f, 340f, true);
        SceneKit.Add<SetActiveOnClick>(SceneKit.Ui("CloseButton", storePrompt.transform, 592f, 340f, 120f, 60f, typeof(Image)), c => c.target = storePrompt);
        storePrompt.SetActive(false);
        SceneKit.Add<CreationManager>(managers, c => { c.limits = new Limit[0]; c.storePrompt = storePrompt; });
        Camera blockCamera = SceneKit.Camera("BlockCamera", new Vector3(100f, 100f, 100f), Vector3.zero, "Untagged");
        // The block camera starts inactive and is handed to BlockPreviewManager, whose move speed
        // and size change share the value 10.
        blockCamera.gameObject.SetActive(false);
        SceneKit.Add<BlockPreviewManager>(managers, b => { b.cam = blockCamera; b.blockMoveSpeed = b.blockSizeChange = 10f; });

        GameObject creation = SceneKit.Ui("CreationPanel", hud, 900f, 200f, 10f, 10f);
        CreationDataController controller = SceneKit.Add<CreationDataController>(creation);
        GameObject panel = SceneKit.Ui("ProcessPanel", hud, 512f, 700f, 200f, 60f);
        ProcessBuildingUI processUi = SceneKit.Add<ProcessBuildingUI>(panel, u =>
        {
            // The buttons are made inside the init lambda so their click handlers can call
            // FinishDecoration on this same component and Backout on selection.
            u.nextDecorationButton = SceneKit.Button("NextButton", panel.transform, 600f, 700f, 80f, 40f, () => u.FinishDecoration()).gameObject;
            u.closeButton = SceneKit.Button("CloseButton", panel.transform, 400f, 700f, 80f, 40f, () => selection.Backout()).gameObject;
        });
        // Pulse is added only after the lambda has run, because nextDecorationButton is assigned
        // in it.
        SceneKit.Add<Pulse>(processUi.nextDecorationButton);
        panel.SetActive(false);
        selection.creationPanel = creation;
        selection.buildButton = SceneKit.Button("BuildButton", hud, 960f, 200f, 80f, 80f, controller.TurnOn).gameObject;
        selection.processBuildingUI = processUi;
    }

    /// <summary>
    /// A 2 by 2 building on the Building layer that goes up in four stages, one crystal per material: its base
    /// (the floor, with a lantern point), a structure with two options (the one not chosen is removed), a
    /// decoration stage with its lantern and a second lantern point on the first option, and a seat for a hero,
    /// with a bench on the first option. The lantern is a template the stage holds (a restored building destroys
    /// its stages' templates and points). With a troll, the chosen option is the rock that the troll replaces.
    /// </summary>
    static GameObject Building(string name, GameObject[] crystals, GameObject troll)
    {
        GameObject building = Prefab(name, typeof(BoxCollider), typeof(ProcessGridObject), typeof(ProcessBlockHandler), typeof(GridObjectTouchHandler));
        building.layer = LayerMask.NameToLayer("Building");
        building.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
        // Width and height of 2 cells match the 2 by 2 footprint of the box collider above.
        building.GetComponent<ProcessGridObject>().width = building.GetComponent<ProcessGridObject>().height = 2;
        SceneKit.Add<SaveableObject>(building, s => s.saveId = name);
        SceneKit.Add<PreviewObjectData>(building, d => { d.previewType = PreviewObjectData.PreviewType.Model; d.scale = 20f; });

        ProcessBaseBuildStage baseStage = SceneKit.Add<ProcessBaseBuildStage>(SceneKit.Obj("Base", building.transform));
        baseStage.toDisplay = new GameObject[0];
        GameObject floor = Part("Floor", baseStage.transform, Vector3.zero);
        baseStage.objectsToColor = new[] { new ColorChoice { target = floor } };

        ProcessStructureBuildStage structure = SceneKit.Add<ProcessStructureBuildStage>(SceneKit.Obj("Structure", building.transform));
        structure.objectChoices = new[] { "A", "B" }.Select(option =>
        {
            // The options are RoofA and RoofB, or RockA and RockB with a troll, placed one unit
            // up. Part gives each a material of the same name.
            GameObject part = Part((troll == null ? "Roof" : "Rock") + option, structure.transform, new Vector3(0f, 1f, 0f));
            SceneKit.Add<PreviewObjectData>(part, d => { d.previewType = PreviewObjectData.PreviewType.ModelComponent; d.scale = 20f; });
            return part;
        }).ToArray();
        // Both options are coloured from material slot 1, so whichever is chosen takes the same
        // colour.
        structure.objectsToColor = structure.objectChoices.Select(o => new ColorChoice { target = o, materialChoice = 1 }).ToArray();

        ProcessDecorationBuildStage decoration = SceneKit.Add<ProcessDecorationBuildStage>(SceneKit.Obj("Decorations", building.transform));
        GameObject lantern = SceneKit.Obj("Lantern", decoration.transform, typeof(MeshFilter), typeof(MeshRenderer));
        lantern.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Lantern" };
        lantern.GetComponent<MeshRenderer>().sharedMaterial = SceneKit.Material("Lantern");
        SceneKit.Add<PreviewObjectData>(lantern, d => { d.previewType = PreviewObjectData.PreviewType.Decoration; d.scale = 30f; });
        // This point sits under option A, so it exists only while that option does.
        GameObject optional = Point("LanternPoint2", structure.objectChoices[0].transform, new Vector3(1f, -0.5f, 1f));
        decoration.decorationPoints = new[] { Point("LanternPoint", floor.transform, new Vector3(1f, 0.5f, -1f)), optional };
        decoration.decorationPrefabs = new[] { lantern };
        // The cull lists structure choice 1 together with the optional point to remove, pairing
        // the point with the option under which it does not survive.
        decoration.destructionLogic = new[] { new DecorationPointCull { structureStage = structure, choicesToAdd = new List<int>(), choicesToRemove = new List<int> { 1 }, toAdd = new GameObject[0], toRemove = new[] { optional } } };
        decoration.objectsToColor = new[] { new ColorChoice { target = lantern, materialChoice = 2 } };

        ProcessCharacterBuildStage residents = SceneKit.Add<ProcessCharacterBuildStage>(SceneKit.Obj("Residents", building.transform));
        GameObject seat = Point("Seat", residents.transform, new Vector3(-1f, 0.5f, -1f));
        SceneKit.Add<HeroCharacterAttachPoint>(seat, h => h.animationNameToTrigger = "Sit");
        GameObject bench = SceneKit.Obj("Bench", structure.objectChoices[0].transform);
        bench.transform.localPosition = new Vector3(-1f, -0.5f, 1f);
        residents.heroAttachPoints = new[] { seat };
        residents.targetedDecorationPoint = seat;
        // The bench hangs under option A, and the cull lists choice 0 with the bench to add.
        residents.destructionLogic = new[] { new CharacterPointCull { structureStage = structure, choicesToAdd = new List<int> { 0 }, choicesToRemove = new List<int>(), toAdd = new[] { bench }, toRemove = new GameObject[0] } };
        residents.objectsToColor = new ColorChoice[0];

        SceneKit.Add<ProcessBuildStages>(building, s =>
        {
            s.stages = new ProcessBuildStage[] { baseStage, structure, decoration, residents };
            // The four materials are looked up by building name and slot, e.g. HouseMaterial0 to
            // HouseMaterial3; materialChoices starts at all zeros.
            s.objectMaterials = Enumerable.Range(0, 4).Select(i => SceneKit.Material(name + "Material" + i)).ToArray();
            s.cutoutReplacements = new Material[0];
            s.pathingColliders = new List<GameObject> { building };
            s.buildBlocks = crystals.Select((crystal, i) => new BuildBlockData { prefab = crystal, choice = i }).ToArray();
            s.materialChoices = new int[4];
            s.constructionOffsets = new[] { -Vector3.right, Vector3.right, Vector3.up, -Vector3.up };
            s.constructionSize = 0.5f;
            s.zoomOutDistance = 1f;
            // For choice i the other option is destroyed: i = 0 destroys objectChoices[1] (option
            // B), i = 1 destroys objectChoices[0] (option A).
            s.destructionChoices = Enumerable.Range(0, 2).Select(i => new BuildingDestructionLogic { structureStage = structure, choice = i, toDestroy = new[] { structure.objectChoices[1 - i] } }).ToArray();
        });
        if (troll != null)
        {
            // The same troll prefab fills both entries of trollPrefabs.
            SceneKit.Add<TrollBuildingController>(building, t => { t.trollPrefabs = new[] { troll, troll }; t.trollRise = SceneKit.Clip("TrollRise"); t.trollSleep = SceneKit.Clip("TrollSleep"); });
        }
        return building;
    }

    /// <summary>
    /// A troll whose model stands up from a rock and curls up again, each clip ending in the event that
    /// TrollAnimationEvents passes to the building.
    /// </summary>
    static GameObject Troll()
    {
        GameObject troll = SceneKit.Prefab("Troll");
        GameObject model = Part("Model", troll.transform, Vector3.zero);
        model.AddComponent<TrollAnimationEvents>();
        // Trigger TurnToTroll starts StandUp and TurnToRock starts CurlUp. Both states last one
        // second and end in FinishAnimation, and the model otherwise rests in Idle.
        SceneKit.Add<Animator>(model, a =>
        {
            a.defaultState = "Idle";
            a.triggerStates["TurnToTroll"] = "StandUp";
            a.triggerStates["TurnToRock"] = "CurlUp";
            foreach (string state in new[] { "StandUp", "CurlUp" })
            {
                a.stateLengths[state] = 1f;
                a.stateEvents[state] = "FinishAnimation";
            }
        });
        return troll;
    }

    /// <summary>A point that decorations or heroes attach to, at a local position.</summary>
    static GameObject Point(string name, Transform parent, Vector3 local)
    {
        GameObject point = SceneKit.Obj(name, parent, typeof(DecorationAttachPoint));
        // The position is local, so the point moves with its parent: LanternPoint2 goes with
        // option A, LanternPoint with the floor.
        point.transform.localPosition = local;
        return point;
    }

    /// <summary>A part of a model: a blank renderer at a local position.</summary>
    static GameObject Part(string name, Transform parent, Vector3 local)
    {
        GameObject go = SceneKit.Obj(name, parent, typeof(MeshRenderer));
        go.transform.localPosition = local;
        // The material is looked up by the part's own name, so every part called Model shares one
        // material, as do Floor and each roof or rock option.
        go.GetComponent<MeshRenderer>().sharedMaterial = SceneKit.Material(name);
        return go;
    }
}
