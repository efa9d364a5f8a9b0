using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The scene table: the main menu (index 0) and the gameplay scene, which the game loads as "BuildProto".
/// </summary>
public static class Scenes
{
    public const string MainMenu = "MainMenu";
    public const string Gameplay = "BuildProto";

    /// <summary>The game's one audio mixer asset, which both scenes' music goes through.</summary>
    public static AudioMixer Mixer;

    /// <summary>A fresh start of the game with its data in the given folder: the main menu loaded.</summary>
    public static void Start(string dataFolder)
    {
        Engine.Reset();
        Mixer = new AudioMixer();
        Application.persistentDataPath = dataFolder;
        Application.identifier = "com.example.snowglobe";
        Application.version = "1.0";
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.RegisterScene(MainMenu, MainMenuScene.Build);
        Engine.RegisterScene(Gameplay, GameplayScene.Build);
        Engine.LoadScene(MainMenu);
    }
}
