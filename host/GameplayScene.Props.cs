using System.Linq;
using UnityEngine;

/// <summary>
/// The gameplay scene's props: TripleConfig with a prop prefab for each type, level and subtype, the snowflake
/// that a finished building leaves, TripleObjectManager and the combine panel.
/// </summary>
public static partial class GameplayScene
{
    static partial void Props()
    {
        GameObject snowflake = Prefab("Snowflake", typeof(BoxCollider), typeof(GridObject));
        snowflake.layer = LayerMask.NameToLayer("Prop");
        snowflake.tag = "Snowflake";
        SceneKit.Add<RewardObjectTouchHandler>(snowflake, r => { r.tapClips = new[] { SceneKit.Clip("SnowflakeTap") }; r.idleAnim = AnimationCurve.Linear(0f, 0f, 1f, 0f); });
        SceneKit.Add<SaveableObject>(snowflake, s => s.saveId = "Snowflake");
        SceneKit.Add<TripleConfig>(managers, t =>
        {
            t.levelUpClips = new[] { SceneKit.Clip("LevelUp"), SceneKit.Clip("LevelUp"), SceneKit.Clip("LevelUp") };
            t.rewardObject = snowflake;
            t.colorChoices = new[] { Color.white, Color.blue };
            t.tripleSelectionHighlightPrefab = SceneKit.Prefab("TripleSelectionHighlight");
            t.tripleZoomTime = 1f;
            t.levelData = new[]
            {
                new TripleLevelData
                {
                    isDefaultIncluded = true,
                    type = TripleHandler.Type.Mountain,
                    level1Objects = new[] { Prop("Mountain0", 0, 0, 1) },
                    level2Objects = new[] { Prop("Mountain1", 1, 0, 2) },
                    level3Objects = new[] { Prop("Mountain2", 2, 0, 3) },
                    chooseColors = new bool[3],
                    chooseTypes = new bool[3],
                    previewObjects = new GameObject[0]
                }
            };
        });
        SceneKit.Add<TripleObjectManager>(managers);
        GameObject combine = SceneKit.Ui("CombinePanel", hud, 512f, 384f, 300f, 200f, typeof(TripleSelectionUI));
        combine.SetActive(false);
        selection.tripleSelectionUI = combine.GetComponent<TripleSelectionUI>();
    }

    /// <summary>A mountain prop of a level and subtype, size cells square, saved under its name.</summary>
    static GameObject Prop(string name, int level, int subType, int size)
    {
        GameObject prop = SceneKit.Prefab(name, typeof(BoxCollider), typeof(TripleGridObject), typeof(TripleHandler), typeof(GridObjectTouchHandler), typeof(GridObjectHighlight), typeof(TripleDisplayOptions), typeof(TripleAnalyticsHandler), typeof(DestructibleObject));
        prop.layer = LayerMask.NameToLayer("Prop");
        prop.GetComponent<BoxCollider>().size = new Vector3(size, 1f, size);
        prop.GetComponent<TripleGridObject>().width = prop.GetComponent<TripleGridObject>().height = size;
        TripleHandler handler = prop.GetComponent<TripleHandler>();
        handler.type = TripleHandler.Type.Mountain;
        handler.level = level;
        handler.subType = subType;
        handler.dialogueType = DialogueManager.SubType.Mountain;
        prop.GetComponent<GridObjectHighlight>().renderersToColor = new Renderer[0];
        SceneKit.Add<SaveableObject>(prop, s => s.saveId = name);
        GameObject model = Part("Model", prop.transform, Vector3.zero);
        model.AddComponent<Animator>().defaultState = "Idle";
        return prop;
    }
}
