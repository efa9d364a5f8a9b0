/*
 * Holds the name of the save to load as a persistent singleton and builds file paths from it under
 * Unity's persistent data path. The first holder to initialise becomes the instance and survives
 * scene loads, and later ones destroy themselves. Instance path methods use the current name,
 * while the static GetSpecific variants take a name so other saves can be located without changing
 * the holder.
 */
using UnityEngine;

public class LevelDataHolder : MonoBehaviour 
{   

    #region Static Members
    //a singleton that is dontdestroyonload; hold's the string value for the level name that should be loaded
    //when the scene is loaded

    public static LevelDataHolder instance;
    #endregion

    #region Serialized Fields
    public string levelSaveName;
    public bool useDrone;
    #endregion

    #region Instance Methods
    void Awake()
    {
        Init(levelSaveName);
    }

    private void OnDestroy()
    {
        // Clearing only when this is the instance keeps a destroyed duplicate from wiping the live
        // singleton.
        if (instance == this)
        {
            instance = null;
        }
    }

    // Use this for initialization
    public void Init (string saveToLoad) 
	{
	    // The live instance may call Init again to switch saves. For example, Init("slot2") makes
	    // GetSaveLocation return persistentDataPath + "/slot2.xml".
	    if(instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            levelSaveName = saveToLoad;
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public static string GetSaveName()
    {
        if(instance == null)
        {
            // With no holder present, callers get "_default" as the save name.
            return "_default";
        }
        return instance.levelSaveName;
    }

    public string GetSaveLocation()
    {
        return Application.persistentDataPath + "/" + levelSaveName + ".xml";
    }

    public string LoadDrone()
    {
        // Reads a Resources text asset with the same name as the save. An empty result means no
        // asset exists, and LoadTextAtPath then falls back to the file on disk.
        TextAsset droneAsset = Resources.Load(levelSaveName) as TextAsset;

        if (droneAsset == null)
        {
            return string.Empty;
        }

        return droneAsset.text;
    }

    public string GetPaintFileLocation()
    {
        // No separator is added between PMTTextures and the name, so "slot2" gives the folder
        // "/PMTTexturesslot2/".
        return Application.persistentDataPath + "/PMTTextures" + levelSaveName + "/";
    }

    public string GetSaveOverviewLocation()
    {
        return Application.persistentDataPath + "/" + levelSaveName + "Overview.xml";
    }
    public string GetScreenshotFolder()
    {
        return Application.persistentDataPath + "/" + levelSaveName + "Screenshots/" ;
    }

    public string GetScreenshotName()
    {
        return levelSaveName + "Screenshot.png";
    }

    public static string GetSpecificSaveLocation(string levelName)
    {
        return Application.persistentDataPath + "/" + levelName + ".xml";
    }

    public static string GetSpecificPaintFileLocation(string levelName)
    {
        return Application.persistentDataPath + "/PMTTextures" + levelName + "/";
    }

    public static string GetSpecificSaveOverviewLocation(string levelName)
    {
        return Application.persistentDataPath + "/" + levelName + "Overview.xml";
    }

    public static string GetSpecificScreenshotName(string levelName)
    {
        return levelName + "Screenshot.png";
    }

    public static string GetSpecificScreenshotFolder(string levelName)
    {
        return Application.persistentDataPath + "/" + levelName + "Screenshots/";
    }
    #endregion
}
