/*
 * Drag and tap handling for touchable world objects. A drag start, if Available allows it, waits
 * 0.1 seconds and picks the object up only when fewer than two touches remain. This way two-finger
 * gestures don't grab it. While picked up, drags go to HandleDrag, and the drag end drops the
 * object. A tap without a drag selects. Available refuses while a process build is edited, during
 * combining, in destruction mode, or with two or more touches.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public abstract class TouchHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
	public const float TIME_TO_WAIT_FOR_MULTI = 0.1f;

	protected ITouchable touchable;

	protected bool watchingForMultiTouch;
	protected bool pickedUp;

	protected abstract ITouchable GetTouchable();

	protected virtual void Awake() 
	{
		touchable = GetTouchable ();
	}

	/// <summary>
	/// This is reached via SendMessage from a preview parent. It picks up at once, without the
	/// delay or the Available check, and leaves pickedUp false.
	/// </summary>
	public void OnPreviewPointerDown(PointerEventData eventData)
	{
		SelectionManager.instance.Backout ();
		touchable.Pickup ();
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		if (Available () && !watchingForMultiTouch) 
		{
			StartCoroutine( PickupAfterDelay() );
		}
	}

	protected IEnumerator PickupAfterDelay() 
	{
		TouchManager.instance.suppressForceTouch = true;
		// This blocks a second delayed pickup from starting during the 0.1-second window.
		watchingForMultiTouch = true;
		yield return new WaitForSeconds( TIME_TO_WAIT_FOR_MULTI );

		if (Input.touches.Length < 2) 
		{
			Pickup ();
		}

		watchingForMultiTouch = false;
	}

	protected virtual void Pickup() 
	{
		pickedUp = true;
		SelectionManager.instance.Backout ();
		touchable.Pickup ();
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		if (pickedUp) 
		{
			GetTouchable ().Drop ();
			pickedUp = false;
		}
	}

	#region IDragHandler implementation

	public void OnDrag(PointerEventData eventData)
	{
		if (pickedUp) 
		{
			HandleDrag (eventData);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (Available () && !eventData.dragging) 
		{
			SelectObject ();
		}
	}

	#endregion

	public virtual void HandleDrag(PointerEventData eventData)
	{
		
	}

	protected virtual void SelectObject()
	{
		// The base selects null; subclasses override it to choose what a tap selects.
		SelectionManager.instance.SelectGridObject ( null );
	}

	public virtual bool Available() 
	{
		// if editing a process building, don't allow touch drag
		if( ProcessBuildStages.activeProcessBuild != null ) 
		{
			return false;
		}

		if (SelectionManager.instance.tripleSelectionUI.combining)
		{
			return false;
		}

		if (DestructionManager.instance.destructionMode)
		{
			return false;
		}

		if (Input.touchCount >= 2) 
		{
			return false;
		}

		return true;
	}


}
