using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TripleConfig : MonoBehaviour {
    public static TripleConfig instance;
    public AudioClip[] levelUpClips;
    public GameObject rewardObject;
    public Color[] colorChoices;
    public TripleLevelData[] levelData;
    /// <summary>
    /// Filled in Awake from levelData; a repeated type in levelData makes Dictionary.Add throw, so
    /// each type must appear once.
    /// </summary>
    public Dictionary<TripleHandler.Type, TripleLevelData> levelDict = new Dictionary<TripleHandler.Type, TripleLevelData>();
    public float timeBetweenSnowflakes = .5f;
    public GameObject tripleZoomPrefab;
    public float bounceFreq;
    public AnimationCurve bounceCurve;
    public float snapRange = 3;
    public GameObject thoughtDisplayPrefab;
    public GameObject tripleSelectionHighlightPrefab;
    public float tripleZoomLevel;
    public float tripleZoomTime;
    void Awake() {
        instance = this;
        // Any lookup made before this Awake runs finds the dictionary empty and throws
        // KeyNotFoundException.
        foreach (TripleLevelData data in levelData) {
            levelDict.Add(data.type, data);
        }
    }

    private void OnDestroy() {
        instance = null;
    }
    /// <summary>
    /// Gets the prefab for the type, level and subtype from the config data
    /// </summary>
    public GameObject GetPrefab(TripleHandler.Type type, int level, int subType = 0) {
        // Level is 0-based: 0 reads level1Objects, 1 reads level2Objects, 2 reads level3Objects.
        // Any other level returns null, which CreateNewTriple treats as "too big an object".
        if (level == 0) {
            return levelDict[type].level1Objects[subType];
        } else if (level == 1) {
            return levelDict[type].level2Objects[subType];
        } else if (level == 2) {
            return levelDict[type].level3Objects[subType];
        }
        return null;
    }
    /// <summary>
    /// Gets the prefab for the object (it determines the type, level and subtype from the gameobject)
    /// </summary>
    public GameObject GetPrefab(GameObject choice) {
        // Searches children as well, so a handler on the root or on a child both work. No handler
        // gives null.
        TripleHandler handler = choice.GetComponentInChildren<TripleHandler>();
        if (handler == null) { return null; }
        return GetPrefab(handler.type, handler.level, handler.subType);
    }
    /// <summary>
    /// Chooses whether this object should pick its subtype's matective color after a combine.
    /// If it is false, the color of the new object will be picked from the old object surrounding it.
    /// </summary>
    public bool GetUseColor(TripleGridObject tripleObj) {
        // The flags are indexed by the level the piece will have after the combine. A level 1
        // piece reads chooseColors[2]. An index past the end of the array counts as false.
        int level = tripleObj.GetComponent<TripleHandler>().level + 1;
        TripleHandler.Type type = tripleObj.GetComponent<TripleHandler>().type;
        if (level < levelDict[type].chooseColors.Length) {
            return levelDict[type].chooseColors[level];
        }
        return false;
    }
    /// <summary>
    /// Chooses whether this object should pick its type subtype after a combine. 
    /// If it is false, the subtype of the new object will be picked from the old
    /// object surrounding it.
    /// </summary>  
    public bool GetUseSubType(TripleGridObject tripleObj) {
        // Same indexing as GetUseColor: the level after the combine, false past the end of
        // chooseTypes.
        int level = tripleObj.GetComponent<TripleHandler>().level + 1;
        TripleHandler.Type type = tripleObj.GetComponent<TripleHandler>().type;
        if (level < levelDict[type].chooseTypes.Length) {
            return levelDict[type].chooseTypes[level];
        }
        return false;
    }
    /// <summary>
    /// Every object has a color. This will tabulate how many of each color there are in the objects
    /// and will tell you the color of the majority. 
    /// </summary>  
    public Color GetColorToUse(TripleGridObject[] tripleObjs) {
        Dictionary<Color, int> colorCount = new Dictionary<Color, int>();
        foreach (TripleGridObject tripleObj in tripleObjs) {
            // The majority is counted by exact Color equality, so two shades that differ slightly
            // are counted apart.
            Color color = tripleObj.GetComponentInChildren<Renderer>().material.color;
            if (colorCount.ContainsKey(color)) {
                colorCount[color]++;
            } else {
                colorCount.Add(color, 1);
            }
        }
        // An empty array returns white. On a tie, the first colour the dictionary enumerates wins.
        Color pickedColor = Color.white;
        int maxCount = -1;
        foreach (var kvp in colorCount) {
            if (kvp.Value > maxCount) {
                pickedColor = kvp.Key;
                maxCount = kvp.Value;
            }
        }
        return pickedColor;
    }
    /// <summary>
    /// Returns a random prefab for level 1, that is accessible to players from the start.
    /// </summary>  
    public TripleHandler.Type GetRandomStartingTriple() {
        List<TripleLevelData> choices = new List<TripleLevelData>();
        foreach (TripleLevelData level in levelData) {
            // Only kinds that are included by default or already purchased can be drawn.
            if (level.isDefaultIncluded || StoreManager.Instance.IsProductPurchased(level.iap)) {
                choices.Add(level);
            }
        }
        // If no kind qualifies, choices is empty and Random.Range(0, 0) gives 0, so the indexer
        // throws.
        return choices[Random.Range(0, choices.Count)].type;
    }
    /// <summary>
    /// Gets all the buildable triples for level 1 and 2. This is used to show the player
    /// options for creating this level.
    /// </summary>  
    public List<GameObject> GetBuildableTriples() {
        List<GameObject> options = new List<GameObject>();
        foreach (TripleLevelData level in levelData) {
            if (level.isDefaultIncluded || StoreManager.Instance.IsProductPurchased(level.iap)) {
                options.AddRange(level.level1Objects);
                options.AddRange(level.level2Objects);
            }
        }
        return options;
    }
    /// <summary>
    /// Gets the first level 1 object of a type. This is used for TriggerCondition
    /// when you need to specify a starttype. This is usually used for quests to start
    /// you off with a new type of tripler.
    /// </summary>  
    public GameObject GetSpecificStartTriple(TripleHandler.Type type) {
        // Requires the type to be in levelDict and to have at least one level 1 object.
        return levelDict[type].level1Objects[0];
    }
    /// <summary>
    /// This is used to find out what to show the player when they are preparing for a combine.
    /// It returns the preview objects of the type, or the level 2 objects of the type
    /// when there are no preview objects.
    /// </summary>  
    public GameObject[] GetSubTypePrefabs(GameObject childType) {
        TripleHandler handler = childType.GetComponent<TripleHandler>();
        TripleLevelData data = levelDict[handler.type];
        // An empty previewObjects array falls back to level2Objects; a null one throws.
        if (data.previewObjects.Length > 0) {
            return data.previewObjects;
        }
        return data.level2Objects;
    }
    /// <summary>
    /// This will update the pathfinding afater an object change. It is used after
    /// a combination.
    /// </summary>  
    public void UpdatePathfinding(Bounds bounds) {
        StartCoroutine(UpdatePathfindingAfterDelay(bounds));
    }
    /// <summary>
    /// This is the actual implementation of the update which is delayed by a frame.
    /// </summary> 
    private IEnumerator UpdatePathfindingAfterDelay(Bounds bounds) {
        // Waiting one frame lets the Destroy calls from the combine take effect, so the graph
        // update does not still see the removed pieces.
        yield return null;
        AstarPath.active.UpdateGraphs(bounds);
    }

    /// <summary>
    /// Gets the subtype that is probably the best one to use after a combine.
    /// It does this by sorting all the adjacent matching tripler and finding
    /// the subtype that shows up the most.
    /// </summary> 
    public static int GetSubType(TripleGridObject[] objects) {
        Dictionary<int, int> subtypeCount = new Dictionary<int, int>();
        foreach (TripleGridObject tripleObj in objects) {
            TripleHandler handler = tripleObj.GetComponentInChildren<TripleHandler>();
            if (subtypeCount.ContainsKey(handler.subType)) {
                subtypeCount[handler.subType]++;
            } else {
                subtypeCount.Add(handler.subType, 1);
            }
        }
        // Ties go to the first subtype the dictionary enumerates. An empty array returns -1, which
        // GetPrefab would use as an index and throw.
        int maxCount = int.MinValue;
        int workingSubType = -1;
        foreach (var kvp in subtypeCount) {
            if (kvp.Value > maxCount) {
                workingSubType = kvp.Key;
                maxCount = kvp.Value;
            }
        }
        return workingSubType;
    }
    /// <summary>
    /// Gets whether or not the current triple is the final level.
    /// </summary>
    public bool IsFinal(TripleHandler handler) {
        // Level 2 is the last tier that GetPrefab can resolve.
        return handler.level >= 2;
    }
    /// <summary>
    /// This gets a random tripler to use as a Quest Requirement. It will usually 
    /// be a level 2 tripler so that the player has some work to do.
    /// </summary>
    public GameObject GetRandomQuest() {
        // The kind is drawn from all of levelData, including unpurchased kinds. The result is a
        // level 2 object with 70% chance and a level 3 object otherwise.
        TripleLevelData level = levelData[Random.Range(0, levelData.Length)];
        // Random.value lies in [0,1], so about 70% of draws take the level2Objects branch.
        if (Random.value < .7f) {
            return level.level2Objects[Random.Range(0, level.level2Objects.Length)];
        }
        return level.level3Objects[Random.Range(0, level.level3Objects.Length)];
    }
}
