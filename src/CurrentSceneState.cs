using UnityEngine;

/// <summary>
/// This exists only because we cannot put things onto currentScene without it being destroyed on 
/// load; so we must make a separate object that persists in order to keep information about the 
/// last scene.
/// </summary>
public class CurrentSceneState : MonoBehaviour
{
    #region Enumerated Types
    /// <summary>
    /// Records which kind of scene was left, not the one being entered.
    /// </summary>
    public enum LastLevel { JustLoaded, MainMenu, Gameplay }
    #endregion

    #region Static Members
    static CurrentSceneState instance;
    public static CurrentSceneState Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, so the new object survives scene loads straight
                // away.
                instance = new GameObject("CurrentSceneState").AddComponent<CurrentSceneState>();
            }
            return instance;
        }
    }
    #endregion

    #region serialized fields
    public LastLevel lastLevel;
    #endregion

    #region member fields
    #endregion

    #region MonoBehaviour Messages
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        lastLevel = LastLevel.JustLoaded;
    }

    #endregion

    #region Public Methods
    public void LoadMainMenu()
    {
        // Called on the way to the main menu, so the scene being left is gameplay.
        lastLevel = LastLevel.Gameplay;
    }

    public void LoadGameplay()
    {
        lastLevel = LastLevel.MainMenu;
    }
    #endregion

    #region member methods
    #endregion

    #region coroutines
    #endregion
}
