using UnityEngine;

/// <summary>
/// The gameplay scene ("BuildProto"), built as the scene file would hold it.
/// </summary>
public static class GameplayScene
{
    public static void Build()
    {
        SceneKit.Camera("Main Camera", new Vector3(0f, 20f, -20f), new Vector3(45f, 0f, 0f));
        SceneKit.EventSystem();
        SceneKit.Obj("AstarPath", null, typeof(AstarPath));
    }
}
