using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The main menu's save slots: which slots hold a snow globe (recorded when the game saves it), the slots'
/// art, the panel that confirms a delete, and the removal of a globe with all its files.
/// </summary>
public class SaveSlotManager : MonoBehaviour
{
    #region Static Members
    public static SaveSlotManager instance;
    #endregion

    #region Serialized Fields
    public Sprite[] snowglobeSprites;
    public Sprite createSaveSprite;
    public DeleteSnowglobePanel deleteSnowglobePanel;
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

    public Sprite[] GetSprites()
    {
        return snowglobeSprites;
    }

    /// <summary>
    /// Deletes the slot's globe: its save, overview, painted textures, screenshots, name and record.
    /// </summary>
    public void RemoveSaveSlot(SaveSlotObject slot)
    {
        string levelName = slot.saveSlotName;
        File.Delete(LevelDataHolder.GetSpecificSaveLocation(levelName));
        File.Delete(LevelDataHolder.GetSpecificSaveOverviewLocation(levelName));
        foreach (string folder in new[] { LevelDataHolder.GetSpecificPaintFileLocation(levelName), LevelDataHolder.GetSpecificScreenshotFolder(levelName) })
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
        PlayerPrefs.DeleteKey("id_" + levelName + "_name");

        List<SlotData> slots = GetExistingSaveSlots();
        slots.RemoveAll(s => s.slotNum == slot.slotNum);
        WriteSlots(slots);
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Records the slot of the globe being saved (LevelDataHolder's save name, e.g. "levelData3") as used.
    /// </summary>
    public static void SaveNewLevel(int levelIndex)
    {
        string saveName = LevelDataHolder.GetSaveName();
        int slotNum;
        if (!saveName.StartsWith(SaveSlotObject.LEVEL) || !int.TryParse(saveName.Substring(SaveSlotObject.LEVEL.Length), out slotNum))
        {
            return;
        }
        List<SlotData> slots = GetExistingSaveSlots();
        slots.RemoveAll(s => s.slotNum == slotNum);
        slots.Add(new SlotData { slotNum = slotNum, levelIndex = levelIndex });
        WriteSlots(slots);
    }

    public static List<SlotData> GetExistingSaveSlots()
    {
        if (!File.Exists(GetSlotsLocation()))
        {
            return new List<SlotData>();
        }
        using (TextReader reader = new StreamReader(GetSlotsLocation()))
        {
            return (List<SlotData>)new XmlSerializer(typeof(List<SlotData>)).Deserialize(reader);
        }
    }

    static void WriteSlots(List<SlotData> slots)
    {
        using (TextWriter writer = new StreamWriter(GetSlotsLocation()))
        {
            new XmlSerializer(typeof(List<SlotData>)).Serialize(writer, slots);
        }
    }

    static string GetSlotsLocation()
    {
        return Application.persistentDataPath + "/saveSlots.xml";
    }
    #endregion
}
