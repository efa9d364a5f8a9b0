using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The preview strip's canvas: scrolls the strip, and lifts and grows an item as it is dragged up
/// until it leaves the strip for the world.
/// </summary>
public class PreviewCanvas : MonoBehaviour {

	public static PreviewCanvas instance;

	public ScrollRect scrollRect;
	/// <summary>
	/// Upward drag, in screen percent, at which an item leaves the strip.
	/// </summary>
	public float distanceToCreate;
	/// <summary>
	/// Fraction of distanceToCreate past which sideways drags stop scrolling the strip.
	/// </summary>
	public float percentToStopMovement;
	/// <summary>
	/// Whether a sideways drag also moves the lifted item.
	/// </summary>
	public bool resetTranslate;
	/// <summary>
	/// Item scale keyed on the fraction of distanceToCreate dragged.
	/// </summary>
	public AnimationCurve scaleOverDrag;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	private float GetDragPercent (PointerEventData eventData) {
		return TouchPixelHelper.ConvertToScreenPercent(eventData.position - eventData.pressPosition).y / distanceToCreate;
	}

	public bool LeftUI (PointerEventData eventData) {
		return GetDragPercent(eventData) >= 1f;
	}

	public void DragEvent (PointerEventData eventData) {
		scrollRect.OnDrag(eventData);
	}

	/// <summary>
	/// A strip whose items all fit has nothing to scroll.
	/// </summary>
	public bool CanScroll () {
		return scrollRect.content.rect.width > ((RectTransform)scrollRect.transform).rect.width;
	}

	/// <summary>
	/// The item follows the pointer straight up from where it was pressed, never below its slot.
	/// </summary>
	public Vector3 MovePreviewObject (PointerEventData eventData) {
		return Vector3.up * Mathf.Max(0f, eventData.position.y - eventData.pressPosition.y);
	}

	public float ScalePreviewObject (PointerEventData eventData) {
		return scaleOverDrag.Evaluate(GetDragPercent(eventData));
	}

	/// <summary>
	/// Ends an item's drag: the strip stops gliding, and shows again if an item was dragged out
	/// and the strip still has its slots.
	/// </summary>
	public void EndMovement () {
		scrollRect.velocity = Vector2.zero;
		GetComponent<Canvas>().enabled = PreviewManager.instance.previewObjects.Count > 0;
	}
}
