/*
 * Handles a tap on a triple preview by passing its material and object to the triple selection UI
 * and logging the chosen customization.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TriplePreviewObject : TouchablePreviewObject {
    protected override void CreateObject(PointerEventData eventData) {
        // get color
        Material material = GetComponentInChildren<Renderer>().material;
        Debug.Log("Color used: " + material.color);
        // The first child renderer's material becomes the selected material.
        SelectionManager.instance.tripleSelectionUI.SetSelectedMaterial(material);
        SelectionManager.instance.tripleSelectionUI.SetSubTypeChoice(gameObject);

        // analytics
        TripleAnalyticsHandler.RecordCustomizationChoice(gameObject.GetComponent<TripleHandler>().type.ToString(), gameObject.GetComponent<TripleHandler>().subType);
        
    }

    /// <summary>
    /// Empty body, so ending a drag on a preview does nothing here.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData) {

    }
}
