using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that asks the player to confirm deleting a snow globe: it names the globe, and its yes button
/// deletes it while its no button only closes the panel.
/// </summary>
public class DeleteSnowglobePanel : MonoBehaviour
{
    public Text snowglobeName;

    private SaveSlotObject snowglobe;

    public void SetSnowglobe(SaveSlotObject slot)
    {
        snowglobe = slot;
        snowglobeName.text = slot.GetSnowglobeName();
        gameObject.SetActive(true);
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.DeleteConfirmation, DialogueManager.SubType.None);
    }

    /// <summary>
    /// Wired to the yes button.
    /// </summary>
    public void ConfirmDelete()
    {
        snowglobe.Delete();
        Close();
    }

    /// <summary>
    /// Wired to the no button.
    /// </summary>
    public void Close()
    {
        snowglobe = null;
        gameObject.SetActive(false);
    }
}
