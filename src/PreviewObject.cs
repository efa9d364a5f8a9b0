/*
 * Base for entries shown in the preview strip. Awake applies the set scale and rotation.
 * UpdateTransform rescales for the screen's aspect ratio, records an offset from the combined
 * renderer bounds and sets transformSet, which subclasses wait on. The grey helpers tint the other
 * preview entries while one is dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PreviewObject : MonoBehaviour {

	public CreationManager.ObjectType objectType = CreationManager.ObjectType.None;
	public Vector3 rotation;
	public float scale;
	public GameObject prefabToSpawn;
	public PreviewObjectData.PreviewType previewType;
	public bool useRotation;
	public Vector3 offset;
	protected bool transformSet = false;

	protected virtual void Awake() {
		transform.localScale = new Vector3(scale, scale, scale);
		transform.rotation = Quaternion.Euler(rotation);
	}

	public virtual void UpdateTransform() {
		float scaleValue = PreviewManager.instance.aspectRatioScaler.Evaluate((float)Screen.width/Screen.height);
		transform.localScale = Vector3.one * scale * scaleValue;

		// The bounds start from the first child renderer and grow to cover every other one, so at
		// least one renderer is needed.
		Bounds bd = GetComponentInChildren<Renderer>().bounds;
		foreach (var rend in GetComponentsInChildren<Renderer>()) {
			if (rend != GetComponentInChildren<Renderer>()) {
				bd.Encapsulate(rend.bounds);
			}
		}
		// The offset is measured before the rotation below is reapplied.
		offset = transform.position - bd.center;
		transform.rotation = Quaternion.Euler(rotation);
		transformSet = true;
	}

	protected void HandleScrollDrag(PointerEventData eventData) {
		PreviewCanvas.instance.DragEvent(eventData);
	}

	protected void GreyOtherPreviewObjects(float percent) {
		foreach (var item in PreviewManager.instance.previewObjects) {
			if (item == null) {
				continue;
			}
			if (item == gameObject) {
				continue;
			}
			// Skips the entry that is this object's parent, so a parent transform is required.
			if (item == transform.parent.gameObject) {
				continue;
			}
			if (item.GetComponentInChildren<PreviewObject>() != null) {
				item.GetComponentInChildren<PreviewObject>().ApplyGrey(percent);
			}
		}
	}

	public void ApplyGrey(float percent) {
		foreach (var rend in GetComponentsInChildren<Renderer>()) {
			// A percent of 0 gives white, 1 gives grey, and 0.5 gives halfway between.
			MaterialHelper.ApplyColorToRenderer(rend, Color.Lerp(Color.white, Color.grey, percent));
		}
	}
}
