/*
 * Records an area's save id and whether its reward is unlocked, as text for XML. On load, SetState
 * finds the reward with the same save id among the terrain manager's rewards and unlocks it if the
 * stored text is "True".
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("AreaData")]
public class AreaData
{
    public AreaData() { }

    public AreaData(GameObject area)
    {
        name = area.GetComponent<SaveableObject>().saveId;
        unlocked = area.GetComponent<LevelReward>().IsUnlocked().ToString();
    }

    #region Serialized Data
    [XmlElement("name")]
    public string name { get; set; }

    [XmlElement("locked")]
    public string unlocked { get; set; }
    #endregion

    #region Public Methods
    public void SetState()
    {
        //we should already have the context to find the level rewards for our game
        foreach(LevelReward reward in TerrainManager.instance.rewards)
        {
            if(reward.GetComponent<SaveableObject>().saveId == this.name)
            {
                // The flag was written with bool.ToString, so it is compared with bool.TrueString.
                // An area saved as locked is left as it is and is never relocked.
                if (this.unlocked == bool.TrueString)
                {
                    reward.Unlock();
                }
                break;
            }
        }
    }
    #endregion
} 
