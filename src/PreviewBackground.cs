/*
 * A horizontal drag on this background scrolls a linked Scrollbar by the pointer's pixel movement
 * times valueMod.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreviewBackground : MonoBehaviour, IDragHandler {
    public Scrollbar scrollbar;
    public float valueMod;

    public void OnDrag (PointerEventData eventData) {
        scrollbar.value += eventData.delta.x*valueMod;
    }
}
