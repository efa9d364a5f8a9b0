using System.Linq;
using UnityEngine;

/// <summary>
/// The gameplay scene's tutorial: TutorialManager with its lines (TutorialDialogue), the hint over each
/// snowflake (MultiTutorialDisplayHandler), and what the tutorial offers: the house, Elsa, and the mountain
/// props its snowflakes give.
/// </summary>
public static partial class GameplayScene
{
    static partial void Tutorial()
    {
        GameObject tutorial = SceneKit.Obj("Tutorial", null, typeof(AudioSource));
        SceneKit.Add<TutorialDialogue>(tutorial, d => d.clips = System.Enum.GetNames(typeof(TutorialDialogue.Clip)).Select(n => SceneKit.Clip("Tutorial" + n, 2f)).ToArray());
        GameObject hint = SceneKit.Prefab("TapHint", typeof(TutorialDisplay));
        SceneKit.Add<MultiTutorialDisplayHandler>(tutorial, m => m.displayPrefabs = new[] { hint.GetComponent<TutorialDisplay>() });
        CreationConfig creation = managers.GetComponent<CreationConfig>();
        SceneKit.Add<TutorialManager>(tutorial, t =>
        {
            t.previewObjectsForTutorial = new[] { creation.creationOptions[0].unlockables[0] };
            t.characterObjectsForTutorial = new[] { creation.characterPrefabs[0] };
            t.tutorialTriples = managers.GetComponent<TripleConfig>().levelData;
            t.tripleOffsets = new[] { new Vector2(-1f, 0f), new Vector2(2f, 0f), new Vector2(0f, 2f), new Vector2(1f, 2f) };
            t.tutDialogue = tutorial.GetComponent<TutorialDialogue>();
        });
    }
}
