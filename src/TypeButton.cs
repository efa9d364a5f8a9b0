/*
 * Tags a UI element with a creation type and its data controller, and receives pointer clicks on
 * that element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TypeButton : MonoBehaviour, IPointerClickHandler {
	public CreationConfig.Type type;
	public CreationDataController creationDataController;

	public void OnPointerClick(PointerEventData eventData) {
	}
}
