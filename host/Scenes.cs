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

    /// <summary>The music and sound managers that each scene holds (one prefab in Unity), the music through the game's one mixer.</summary>
    public static void MusicAndSound()
    {
        GameObject music = SceneKit.Obj("MusicManager", null, typeof(AudioSource));
        music.GetComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { audioMixer = Mixer, volumeParameter = "MusicVolume" };
        SceneKit.Add<MusicManager>(music, m => { m.menuMusic = SceneKit.Clip("MenuMusic", 60f); m.gameMusic = SceneKit.Clip("GameMusic", 60f); m.questStinger = SceneKit.Clip("QuestStinger"); m.buildingStinger = SceneKit.Clip("BuildingStinger"); });
        SceneKit.Add<SoundManager>(SceneKit.Obj("SoundManager", null, typeof(AudioSource)));
    }
}
