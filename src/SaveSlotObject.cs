/*
 * Drives one numbered save-slot button on the main menu. On Start it asks MainMenuManager whether
 * the save keyed "levelData" plus the slot number exists, and sets up the sprite, name field and
 * delete button to match. A click loads that same key as a level through MainMenuManager, logging
 * whether the save was new or existing. Display names are kept in PlayerPrefs under "id_" plus the
 * key plus "_name". Deletion first hands the slot to SaveSlotManager's confirmation panel, and
 * Delete then asks SaveSlotManager to remove it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SaveSlotObject : MonoBehaviour, IPointerClickHandler
{
     public const string LEVEL = "levelData";

	public GameObject deleteButton;
	public int slotNum;
	public Image image;
	public InputField nameField;
	public GameObject emailButton;

	private bool showingSave;

	public string saveSlotName
	{
		get
		{
			// Slot 3 yields "levelData3", which serves as the save lookup, the level name to load
			// and part of the PlayerPrefs name key.
			return LEVEL + slotNum.ToString(); 
		}
	}

	void Start()
	{
		SetupExistingSave(MainMenuManager.HasSaveFile(saveSlotName)); 
	} //Start

	public string GetSnowglobeName()
	{
		return nameField.text;
	}


	private void SetupExistingSave(bool existingSave)
	{
		image.sprite = existingSave ? MainMenuManager.instance.usedSlotSprite : MainMenuManager.instance.unusedSlotSprite;
		string defaultGlobeName = "Snow Globe " + slotNum.ToString();
		// For slot 3 this reads "id_levelData3_name", falling back to "Snow Globe 3" when nothing
		// is stored.
		string savedName = PlayerPrefs.GetString("id_" + saveSlotName + "_name", defaultGlobeName);
		nameField.text =  existingSave ?  savedName :  "Create New Snow Globe";
		emailButton.SetActive(false); 
		showingSave = existingSave;

        deleteButton.SetActive(existingSave); 

        if (existingSave)
        {
            Sprite[] snowglobeSprites = SaveSlotManager.instance.GetSprites();
            // Sprites cycle by slot number: with 4 sprites, slot 5 gives (5 - 1) % 4 = 0, the
            // first sprite.
            image.sprite = snowglobeSprites[(slotNum - 1) % snowglobeSprites.Length];
        }
		else
        {
            image.sprite = SaveSlotManager.instance.createSaveSprite;
            // An empty slot shows placeholder text, so its name can't be edited until it holds a
            // save.
            nameField.enabled = false;
		}
	}

    public static string GetSaveSlotName(int saveSlotNum)
    {
        string defaultGlobeName = "Snowglobe " + saveSlotNum.ToString();
        // Reads a slot's stored name by number without needing a slot object, e.g. 2 reads
        // "id_levelData2_name".
        return PlayerPrefs.GetString("id_" + SaveSlotObject.LEVEL + saveSlotNum.ToString() + "_name", defaultGlobeName);
    }

	public void Select(bool canTriggerLoad = false)
	{
		if (!showingSave)
		{
			// A new slot gets its default name stored before loading, so the name exists once the
			// save does.
			PlayerPrefs.SetString("id_" + saveSlotName + "_name", "Snow Globe " + slotNum.ToString()); 
			Load(); 
		}
		else
		{
			Load(); 
		}       
	} //Select


    public void OnPointerClick(PointerEventData eventData) 
    {
        this.Select(true);
    }

    public void Load()
	{
        // The analytics tag tells saved and new snow globes apart.
        if (this.showingSave)
            Analytics.DMOAnalyticsNavigationAction("home_screen", "saved_snowglobe", "WorldView");
        else
            Analytics.DMOAnalyticsNavigationAction("home_screen", "new_snowglobe", "WorldView");

        MainMenuManager.instance.LoadSpecificLevel(LEVEL + slotNum.ToString(), false);
	} //Load

    public void Delete()
    {
        Debug.Log("deleting");

        SaveSlotManager.instance.RemoveSaveSlot(this);

        UIAnalyticsHandler.RecordSnowglobeDelete();
	} //Delete

	public void AttemptDelete()
	{
        Debug.Log( "attempting to delete");
        SaveSlotManager.instance.deleteSnowglobePanel.SetSnowglobe(this);
	} //AttemptDelete


	public void UpdateText(string newText)
	{
		if (newText == string.Empty)
		{
			// An empty name falls back to the default, "Snow Globe N".
			newText = "Snow Globe " + slotNum.ToString(); 
		}

        // Written under the same key that SetupExistingSave and GetSaveSlotName read.
        PlayerPrefs.SetString("id_" + saveSlotName + "_name", newText);

        UIAnalyticsHandler.RecordSnowglobeNameEdit();
	}//UpdateText

	public void EmailLevel()
	{
		
	} //EmailLevel

	public void SelectText()
	{
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.EditSnowglobe, DialogueManager.SubType.None);
	}
}
