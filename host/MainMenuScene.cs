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
        Canvas menu = SceneKit.Canvas("Menu");
        SceneKit.Add<SetBundleVersionText>(SceneKit.Label("VersionText", menu.transform, 920f, 20f).gameObject);
        var website = SceneKit.Button("WebsiteButton", menu.transform, 80f, 30f, 120f, 40f);
        website.onClick.AddListener(SceneKit.Add<ShowWebsite>(website.gameObject).Show);
    }
}
