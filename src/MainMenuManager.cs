using System.IO;
using UnityEngine;

/// <summary>
/// The main menu: the snow globes' slot art, the store menu, and the load of a snow globe into the gameplay
/// scene.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    #region Static Members
    public static MainMenuManager instance;
    #endregion

    #region Serialized Fields
    public Sprite usedSlotSprite;
    public Sprite unusedSlotSprite;
    public CanvasMenu storeMenu;
    #endregion

    #region Instance Methods
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Loads the gameplay scene on the given save (e.g. "levelData3"), flying over it with the drone camera
    /// when useDrone is set.
    /// </summary>
    public void LoadSpecificLevel(string levelName, bool useDrone)
    {
        if (LevelDataHolder.instance == null)
        {
            new GameObject("LevelDataHolder").AddComponent<LevelDataHolder>();
        }
        LevelDataHolder.instance.levelSaveName = levelName;
        LevelDataHolder.instance.useDrone = useDrone;

        CurrentSceneState.Instance.LoadGameplay();
        MusicManager.Instance.TransitionToGame();

        Application.LoadLevel("BuildProto");
    }
    #endregion

    #region Static Methods
    public static bool HasSaveFile(string levelName)
    {
        return File.Exists(LevelDataHolder.GetSpecificSaveLocation(levelName));
    }
    #endregion
}
