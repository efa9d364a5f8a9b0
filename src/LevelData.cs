using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
/// <summary>
/// This class will contain all information that will be parsed to save and load a level.
/// This includes whetrer each tile is tallgrass or snow, tripler positons, building positions
/// and rotations, character positions, etc, for now.  
/// 
/// The constructor will be where the data is mapped from the actual gameobjects in the game to
/// the data.
/// </summary>
[XmlRoot("LevelData")]
public class LevelData
{
    [XmlElement("buildings")]
    public List<ProcessObjectData> constructed = new List<ProcessObjectData>();

    [XmlElement("characters")]
    public List<CharacterData> characters = new List<CharacterData>();

    [XmlElement("triplers")]
    public List<TripleObjectData> triplers = new List<TripleObjectData>();

    [XmlElement("levels")]
    public List<AreaData> levels = new List<AreaData>();

    [XmlElement("tutorialFinished")]
    public bool tutorialFinished;

    #region Constructors
    /// <summary>
    /// Scans the whole scene. XmlSerializer also calls this constructor when loading, so the scan
    /// happens then too.
    /// </summary>
    public LevelData()
    {
        SaveableObject[] saveable = GameObject.FindObjectsOfType<SaveableObject>();
        foreach(SaveableObject save in saveable)
        {
            //check first if we are a member of the preview, skip us if we are.
            if (PreviewManager.instance.IsPreviewObject(save.gameObject))
                continue;
            //add process finished objects here
            if (save.GetComponent<ProcessGridObject>() != null && save.GetComponent<ProcessGridObject>().GetComponent<ProcessBuildStages>().finishedBuild)
                constructed.Add(new ProcessObjectData(save.gameObject));
            //deal with character information
            else if (save.GetComponent<Character>() != null)
                characters.Add(new CharacterData(save.gameObject));
            //deal with the tripler objects
            else if (save.GetComponent<TripleGridObject>() != null)
                triplers.Add(new TripleObjectData(save.gameObject));
            //deal with the levels
            else if (save.GetComponent<LevelReward>() != null)
                levels.Add(new AreaData(save.gameObject));
        }
        tutorialFinished = TutorialManager.instance.Finished;
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Whether the tutorial is finished comes back first; areas are unlocked next, then buildings,
    /// characters and triplers, with one frame between groups.
    /// </summary>
    public IEnumerator BuildObjects(Dictionary<string, GameObject> referenceMap)
    {
        TutorialManager.instance.Finished = tutorialFinished;
        //go through the areas and make sure they are unlocked properly
        foreach(AreaData obj in levels)
        {
            obj.SetState();
        }
        yield return null;

        //go through finished objects and build each
        foreach(ProcessObjectData obj in constructed)
        {
            obj.ConstructGameObject(referenceMap);
        }
        yield return null;
        //Then constructed the characters in as well
        foreach(CharacterData data in characters)
        {
            data.ConstructGameObject(referenceMap);
        }
        yield return null;
        //then construct the triplers
        foreach(TripleObjectData data in triplers)
        {
            data.ConstructGameObject(referenceMap);
        }
        yield return null;
    }

    #endregion
}
