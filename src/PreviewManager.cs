using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Fills the preview strip: one slot per object, holding a copy of it set up from its
/// PreviewObjectData. previewObjects holds the slots and the objects dragged out of them until they
/// are placed, so turning the strip off removes both.
/// </summary>
public class PreviewManager : MonoBehaviour {

	public static PreviewManager instance;

	public List<GameObject> previewObjects = new List<GameObject>();
	/// <summary>
	/// Item scale keyed on the screen's width over height.
	/// </summary>
	public AnimationCurve aspectRatioScaler;
	public GameObject MaxObjectsPanel;

	/// <summary>
	/// UI slot with a raycast target and a PreviewParentTouchHandler.
	/// </summary>
	public GameObject slotPrefab;
	public float slotSpacing;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// The strip starts closed, with the build button showing in place of the creation panel.
	/// </summary>
	void Start () {
		TurnOff();
	}

	/// <summary>
	/// With lockUnpurchased, objects of a group that is neither included nor bought are shown
	/// locked, and tapping them prompts the store.
	/// </summary>
	public void DisplayGridObjectPreview (GameObject[] objects, bool lockUnpurchased) {
		RemoveAll();
		PreviewCanvas.instance.GetComponent<Canvas>().enabled = true;
		RectTransform content = PreviewCanvas.instance.scrollRect.content;
		content.sizeDelta = new Vector2(slotSpacing * objects.Length, content.sizeDelta.y);
		for (int i = 0; i < objects.Length; i++) {
			GameObject slot = Instantiate(slotPrefab);
			slot.transform.SetParent(content, false);
			((RectTransform)slot.transform).anchoredPosition = new Vector2(slotSpacing * i, 0f);
			previewObjects.Add(slot);

			GameObject model = Instantiate(objects[i]);
			model.transform.SetParent(slot.transform, false);
			model.transform.localPosition = Vector3.zero;
			TouchablePreviewObject preview = SetupPreviewObject(model, objects[i]);
			if (lockUnpurchased) {
				LockIfUnpurchased(preview, objects[i]);
			}
			preview.UpdateTransform();
		}
	}

	/// <summary>
	/// Copies the object's PreviewObjectData into the preview component that its type uses. Types
	/// that strip their components lose their pointer handlers, which would otherwise take the
	/// drags the slot passes down, and have their other scripts and colliders turned off and their
	/// bodies made kinematic, so the copy only shows.
	/// </summary>
	private TouchablePreviewObject SetupPreviewObject (GameObject model, GameObject original) {
		PreviewObjectData data = original.GetComponent<PreviewObjectData>();
		if (data.UseStripComponents()) {
			foreach (MonoBehaviour behaviour in model.GetComponentsInChildren<MonoBehaviour>()) {
				if (behaviour is IEventSystemHandler) {
					Destroy(behaviour);
				} else {
					behaviour.enabled = false;
				}
			}
			foreach (Collider collider in model.GetComponentsInChildren<Collider>()) {
				collider.enabled = false;
			}
			foreach (Rigidbody body in model.GetComponentsInChildren<Rigidbody>()) {
				body.isKinematic = true;
			}
		}
		TouchablePreviewObject preview;
		if (data.previewType == PreviewObjectData.PreviewType.Character) {
			preview = model.AddComponent<CharacterPreviewObject>();
		} else if (data.previewType == PreviewObjectData.PreviewType.Triple || data.previewType == PreviewObjectData.PreviewType.TripleModel) {
			preview = model.AddComponent<TriplePreviewObject>();
		} else {
			preview = model.AddComponent<TouchablePreviewObject>();
		}
		preview.rotation = data.rotation;
		preview.scale = data.scale;
		preview.previewType = data.previewType;
		preview.prefabToSpawn = (data.prefabToSpawn != null) ? data.prefabToSpawn : original;
		preview.offset = data.offset;
		return preview;
	}

	private void LockIfUnpurchased (TouchablePreviewObject preview, GameObject original) {
		foreach (ObjectGroupData group in CreationConfig.instance.creationOptions) {
			if (System.Array.IndexOf(group.unlockables, original) >= 0 && !group.isDefaultIncluded
				&& !StoreManager.Instance.IsProductPurchased(group.iap)) {
				preview.Lock();
				preview.gameObject.AddComponent<LockedObject>().iap = group.iap;
				return;
			}
		}
	}

	/// <summary>
	/// An object dragged out of the strip and placed is no longer the strip's to remove.
	/// </summary>
	public void CheckFinishedPreview (GameObject placed) {
		RemoveFromPreview(placed);
	}

	public void RemoveFromPreview (GameObject toRemove) {
		previewObjects.Remove(toRemove);
	}

	/// <summary>
	/// True for a slot, a dragged-out object, or anything under one.
	/// </summary>
	public bool IsPreviewObject (GameObject obj) {
		for (Transform current = obj.transform; current != null; current = current.parent) {
			if (previewObjects.Contains(current.gameObject)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the strip's slots and unplaced objects and closes the creation panel with it.
	/// </summary>
	public void TurnOff () {
		RemoveAll();
		PreviewCanvas.instance.GetComponent<Canvas>().enabled = false;
		SelectionManager.instance.SetCreationPanelOn(false);
	}

	private void RemoveAll () {
		foreach (GameObject obj in previewObjects) {
			if (obj != null) {
				Destroy(obj);
			}
		}
		previewObjects.Clear();
	}

	/// <summary>
	/// Hides the strip while one of its objects is dragged into the world; the slots live on to
	/// pass that drag along.
	/// </summary>
	public void UITurnOff () {
		PreviewCanvas.instance.GetComponent<Canvas>().enabled = false;
	}
}
