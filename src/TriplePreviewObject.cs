using UnityEngine;
using UnityEngine.EventSystems;

public class TriplePreviewObject : TouchablePreviewObject {
    protected override void CreateObject(PointerEventData eventData) {
        // get color
        Material color = GetComponentInChildren<Renderer>().material;
        Debug.Log("Color used: " + color.color);
        SelectionManager.instance.tripleSelectionUI.SetSelectedMaterial(color);
        SelectionManager.instance.tripleSelectionUI.SetSubTypeChoice(gameObject);

        // analytics
        TripleAnalyticsHandler.RecordCustomizationChoice(gameObject.GetComponent<TripleHandler>().type.ToString(), gameObject.GetComponent<TripleHandler>().subType);
        
    }

    /// <summary>
    /// Left empty so the base drag end behaviour does not run for previews.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData) {

    }
}
