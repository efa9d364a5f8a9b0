using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Class responsible for actually saving and loading level data.  This is to be done a bit more on 
/// the object level in a sense that we'll eventually move it to where each individual object can do it,
/// but this is more of a eaiser to implment right now overall manager
/// </summary>
public class LevelDataManager : MonoBehaviour
{
    #region Singleton Members
    public static LevelDataManager instance;
    #endregion

    #region Serialized Fields
    public LevelData loadedLevel;
    public int levelIndex;
    public string defaultLevel;

    public float autoSaveFrequency = 60.0f;
    /// <summary>
    /// Maps saveId to the prefab that loaded data is rebuilt from.
    /// </summary>
    Dictionary<string, GameObject> referenceMap = new Dictionary<string, GameObject>();
    float timeUntilNextSave;
    #endregion

    #region Public Fields
    public bool levelFinishedLoading;
    #endregion

    #region Instance Methods
    void Start()
    {
        instance = this;
        //at this point, we've got the level and grid manager will already been loaded, we now want to grab all of the
        //reference information for our loaded level...assuming this will give us everything.
        foreach(ObjectGroupData data in CreationConfig.instance.creationOptions)
        {
            foreach(GameObject possible in data.unlockables)
            {
                if (possible.GetComponent<SaveableObject>() != null)
                {
                    AddToMap(possible);                    
                } 
            }
        }

        //we'll also need to handle characters
        foreach(GameObject possible in CreationConfig.instance.characterPrefabs)
        {
            if (possible.GetComponent<SaveableObject>() != null)
            {
                AddToMap(possible);
            }
        }

        //we'll also need to handle the tripler characters (which are probably two sets at this point)
        foreach(TripleLevelData data in TripleConfig.instance.levelData)
        {
            foreach(GameObject possible in data.GetAllObjects())
            {
                if (possible.GetComponent<SaveableObject>() != null)
                {
                    AddToMap(possible);
                }
            }
        }
		
		//add rewards
		foreach(LevelReward reward in TerrainManager.instance.rewards)
        {
            if (reward.GetComponent<SaveableObject>() != null)
            {
                AddToMap(reward.gameObject);
            }
        }     

        // Added directly, so this saveId must not match any id registered above. Dictionary.Add
        // throws on a duplicate key.
        referenceMap.Add(TripleConfig.instance.rewardObject.GetComponent<SaveableObject>().saveId, TripleConfig.instance.rewardObject);

        //now, we'll load our level at this point and then do anything else once those are loaded
        LoadCurrentLevel();
        StartCoroutine(Autosave());
    }

    void AddToMap(GameObject toAdd)
    {
        // Duplicate saveIds keep the first prefab registered.
        if (referenceMap.ContainsKey(toAdd.GetComponent<SaveableObject>().saveId))
        {
            Debug.Log("already in reference map: " + toAdd.GetComponent<SaveableObject>().saveId);
            return;
        }
        referenceMap.Add(toAdd.GetComponent<SaveableObject>().saveId, toAdd);
    }

    public static LevelData LoadLevelData(string filePath)
    {
        string xml = LoadTextAtPath(filePath);

        // An empty or missing save falls back to the inspector's default level XML.
        if (string.IsNullOrEmpty(xml))
        {
            xml = instance.defaultLevel;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
        var reader = new StringReader(xml);
        var xmlReader = new XmlTextReader(reader); 
        // With no resolver, external DTDs and entities in the file are not fetched.
        xmlReader.XmlResolver = null;
        var result = serializer.Deserialize(xmlReader) as LevelData;
        xmlReader.Close();
        return result;
    }

    public static LevelOverviewData LoadLevelOverviewData(string filePath)
    {
        string xml = LoadTextAtPath(filePath);
        XmlSerializer serializer = new XmlSerializer(typeof(LevelOverviewData));
        var reader = new StringReader(xml);
        var xmlReader = new XmlTextReader(reader);
        xmlReader.XmlResolver = null;
        var result = serializer.Deserialize(xmlReader) as LevelOverviewData;
        xmlReader.Close();
        return result;
    } 

    public void SaveLevelData(string filePath, LevelData levelData)
    {
        // Create
        var serializer = new XmlSerializer(typeof(LevelData));
        // StreamWriter replaces any existing file at the path.
        using (TextWriter writer = new StreamWriter(filePath))
        {
            serializer.Serialize(writer, levelData);
        }
    }

    public void SaveLevelInformation(string filePath, LevelOverviewData levelOverviewData)
    {

        // Create
        var serializer = new XmlSerializer(typeof(LevelOverviewData));

        using (TextWriter writer = new StreamWriter(filePath))
        {
            serializer.Serialize(writer, levelOverviewData);
        }
    }
    public void SaveCurrentLevel()
    {
        Debug.Log("Saving");
        // Resets the autosave countdown, so a pause save also delays the next autosave.
        timeUntilNextSave = autoSaveFrequency;
        SaveSlotManager.SaveNewLevel(levelIndex);
        LevelData levelData = new LevelData();
        Debug.Log("processed save information");
        SaveLevelData(LevelDataHolder.instance.GetSaveLocation(), levelData);
        Debug.Log("written save information");
        // Built from the same LevelData just written, so the overview counts match the saved file.
        SaveLevelInformation(LevelDataHolder.instance.GetSaveOverviewLocation(), new LevelOverviewData(levelData));
        Debug.Log("processed and written save information");
    }

    public void LoadCurrentLevel()
    {
        string path = LevelDataHolder.instance.GetSaveLocation();

        if (!File.Exists(path))
        {
            // An empty path makes LoadLevelData fall back to the default level.
            path = string.Empty;
        }

        StartCoroutine(ConstructLevel(LoadLevelData(path)));
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Method that actually reconstructs the level.  This needs to construct the grid and then 
    /// build all the dependent objects after that
    /// </summary>
    /// <param name="levelData"></param>
    /// <returns></returns>
    IEnumerator ConstructLevel(LevelData levelData)
    {
        // Objects sit on grid tiles, so they are built only after the grid exists and three more
        // frames have passed.
        GridManager.instance.ConstructGrid(null);
        while(GridManager.instance == null)
        {
            yield return null;
        }
        yield return null;
        yield return null;
        yield return null;


        yield return StartCoroutine(levelData.BuildObjects(referenceMap));
        // Set only after every object group is built.
        levelFinishedLoading = true;
    }

    private static string LoadTextAtPath(string filePath)
    {
        //if either the save information or data we want does not exist, default to the default level.
        if(LevelDataHolder.instance != null && LevelDataHolder.instance.useDrone)
        {
            string droneXml = LevelDataHolder.instance.LoadDrone();
            
            if (droneXml != string.Empty)
            {
                return droneXml;
            }
        }
        if (!File.Exists(filePath))
        {
            return string.Empty;
        }
        return File.ReadAllText(filePath);
    }

    #endregion

    #region Coroutines

    IEnumerator Autosave()
    {
        timeUntilNextSave = autoSaveFrequency;
        while(true)
        {
            // Ticks once per second, so 60 gives a save after about a minute. Before the tutorial
            // finishes, it keeps counting down and saves on the first tick after it finishes.
            timeUntilNextSave--;
            //if time reaches zeriooo, save current state
            if (timeUntilNextSave <= 0 && instance != null && TutorialManager.instance.Finished)
            {
                SaveCurrentLevel();
            }            
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Saves whenever the app is paused or resumed, but only after the tutorial is finished.
    /// </summary>
    private void OnApplicationPause()
    {
        if(TutorialManager.instance != null && TutorialManager.instance.Finished)
        {
            SaveCurrentLevel();
        }
    }

    #endregion
}


/// <summary>
/// Lightweight placeholder data that we can grab for metrics for how many buildings, characters,area,
/// etc a particular save it is, allowing us to present this data to the player for selection.
/// </summary>
[XmlRoot("LevelData")]
public class LevelOverviewData
{
    [XmlElement("buildingNum")]
    public int buildingNum;

    [XmlElement("characterNum")]
    public int characterNum;

    [XmlElement("levelNum")]
    public int level;

    public LevelOverviewData() { }

    public LevelOverviewData(LevelData levelData)
    {
        buildingNum = levelData.constructed.Count;
        characterNum = levelData.characters.Count;
        int unlockedAreas = 0;
        // With three areas, two of them "True", level is 2.
        foreach(AreaData area in levelData.levels)
        {
            if(area.unlocked == bool.TrueString)
            {
                unlockedAreas++;
            }
        }
        level = unlockedAreas;
    }
}
