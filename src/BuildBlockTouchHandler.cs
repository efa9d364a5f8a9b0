/*
 * Adapts the generic TouchHandler to building blocks. A drag begins only while a process build is
 * active, and it marks both the block and this handler as picked up. After that, the block is held
 * at FLOAT_HEIGHT under the pointer whenever the touch is over a grid cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildBlockTouchHandler : TouchHandler {

	private BuildBlockGridObject block;

	protected override void Awake() {
		base.Awake();
		block = GetComponent<BuildBlockGridObject>();
	}

	public override void OnBeginDrag(PointerEventData eventData) {
		if (Available()) {
			Pickup();
		}
	}
	
	protected override void Pickup() {
		touchable.Pickup();
		pickedUp = true;
	}

	protected override ITouchable GetTouchable() {
		return GetComponent<BuildBlockGridObject>();
	}

	public override void HandleDrag(PointerEventData eventData) {
		if (TouchManager.instance.GetGridLocation() != null) {
			if (block.pickedUp) {
				Vector3 position = TouchManager.instance.GetWorldPosition();
				position.y = BuildBlockGridObject.FLOAT_HEIGHT;
				block.transform.position = position;
			}
		}
	}

	public override bool Available() {
		return ProcessBuildStages.activeProcessBuild != null;
	}

	/// <summary>
	/// Selecting a block does nothing.
	/// </summary>
	protected override void SelectObject() {
	}
}
