/*
 * Opens the store prompt for its purchase on a tap that isn't a drag, once the tutorial is
 * finished and destruction mode is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LockedObject : MonoBehaviour, IPointerClickHandler {

    public StoreManager.IAP iap;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging == false)
        {
            if (TutorialManager.instance.Finished && DestructionManager.instance.destructionMode == false)
            {
                CreationManager.instance.ShowStorePrompt(iap);
            }
        }
    }
}
