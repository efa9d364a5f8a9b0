using UnityEngine;

/// <summary>
/// The main menu scene, built as the scene file would hold it: its camera, the event system and the menu canvas.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        SceneKit.Camera("Main Camera", new Vector3(0f, 1f, -10f), Vector3.zero);
        SceneKit.EventSystem();
        SceneKit.Canvas("Menu");
    }
}
