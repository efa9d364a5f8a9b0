/*
 * On enable, plays the purchase dialogue if the store flagged a new unlock, then clears the flag.
 */
using UnityEngine;

public class CommentOnUnlock : MonoBehaviour
{
    void OnEnable()
    {
        if (StoreManager.Instance.unlockedNewIAP)
        {
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.IapPurchase, DialogueManager.SubType.None);

            StoreManager.Instance.unlockedNewIAP = false;
        }
    }
}
