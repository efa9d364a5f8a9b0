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
            // The mountain's player picks the subtype and colour of a level-1 prop and the colour of a level-2
            // one; the snow merges into the majority's at once, its level-2 prop being the marshmallow.
            t.levelData = new[]
            {
                PropType(TripleHandler.Type.Mountain, DialogueManager.SubType.Mountain, new[] { false, true }, new[] { false, true, true }),
                PropType(TripleHandler.Type.Snow, DialogueManager.SubType.Snow, new bool[0], new bool[0])
            };
        });
        SceneKit.Add<TripleObjectManager>(managers);
        GameObject combine = SceneKit.Ui("CombinePanel", hud, 512f, 384f, 300f, 200f, typeof(TripleSelectionUI));
        SceneKit.Button("CloseButton", combine.transform, 512f, 300f, 80f, 40f, () => selection.Backout());
        combine.SetActive(false);
        selection.tripleSelectionUI = combine.GetComponent<TripleSelectionUI>();
    }

    /// <summary>A prop type of two subtypes at each of the three levels; chooseTypes and chooseColors by the level made.</summary>
    static TripleLevelData PropType(TripleHandler.Type type, DialogueManager.SubType dialogue, bool[] chooseTypes, bool[] chooseColors)
    {
        GameObject[][] levels = Enumerable.Range(0, 3).Select(l => Enumerable.Range(0, 2).Select(s => Prop(type, dialogue, l, s)).ToArray()).ToArray();
        return new TripleLevelData
        {
            isDefaultIncluded = true,
            type = type,
            level1Objects = levels[0],
            level2Objects = levels[1],
            level3Objects = levels[2],
            chooseColors = chooseColors,
            chooseTypes = chooseTypes,
            previewObjects = new GameObject[0]
        };
    }

    /// <summary>A prop of a type, level and subtype, level + 1 cells square, saved under its name (e.g. Mountain0, Snow2B).</summary>
    static GameObject Prop(TripleHandler.Type type, DialogueManager.SubType dialogue, int level, int subType)
    {
        string name = type.ToString() + level + (subType > 0 ? "B" : "");
        int size = level + 1;
        GameObject prop = SceneKit.Prefab(name, typeof(BoxCollider), typeof(TripleGridObject), typeof(TripleHandler), typeof(GridObjectTouchHandler), typeof(GridObjectHighlight), typeof(TripleDisplayOptions), typeof(TripleAnalyticsHandler), typeof(DestructibleObject));
        prop.layer = LayerMask.NameToLayer("Prop");
        prop.GetComponent<BoxCollider>().size = new Vector3(size, 1f, size);
        prop.GetComponent<TripleGridObject>().width = prop.GetComponent<TripleGridObject>().height = size;
        TripleHandler handler = prop.GetComponent<TripleHandler>();
        handler.type = type;
        handler.level = level;
        handler.subType = subType;
        handler.dialogueType = dialogue;
        prop.GetComponent<GridObjectHighlight>().renderersToColor = new Renderer[0];
        SceneKit.Add<SaveableObject>(prop, s => s.saveId = name);
        SceneKit.Add<PreviewObjectData>(prop, d => { d.previewType = PreviewObjectData.PreviewType.Triple; d.scale = 20f; });
        Animator animator = Part("Model", prop.transform, Vector3.zero).AddComponent<Animator>();
        animator.defaultState = "Idle";
        animator.stateLengths["Unmelt"] = 1f;
        return prop;
    }
}
