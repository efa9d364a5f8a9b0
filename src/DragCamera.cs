/*
 * Turns pointer drags on this object into camera moves through MainCameraController, measured as
 * fractions of the screen. A coroutine handles two-finger touch: fingers moving in opposing
 * directions zoom, while parallel motion pans by the average delta. Panning is blocked during
 * multi-touch, while a build process is active, or while the selection UI is combining.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragCamera : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerClickHandler, IEventSystemHandler
{
    /// <summary>
    /// Scales the change in finger gap, as a screen fraction, into a zoom amount.
    /// </summary>
    public static float perspectiveZoomSpeed = 30f;

    /// <summary>
    /// Multiplies a horizontal delta, as a screen fraction, to give a rotation amount.
    /// </summary>
    public static float rotateSpeed = 300f;

    /// <summary>
    /// Set while HandleMultiple runs, so single-pointer drags don't also move the camera.
    /// </summary>
    private bool multiTouch;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Pans only with fewer than two touches, and not when a TripleGridObject is under this
        // object.
        if (this.CanMoveCamera() && Input.touchCount < 2 && base.GetComponentInChildren<TripleGridObject>() == null)
        {
            MainCameraController.instance.Move(TouchPixelHelper.ConvertToScreenPercent(eventData.delta));
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }

    private bool CanMoveCamera()
    {
        return !this.multiTouch && ProcessBuildStages.activeProcessBuild == null && (SelectionManager.instance == null || !SelectionManager.instance.tripleSelectionUI.combining);
    }

    private IEnumerator HandleMultiple()
    {
        this.multiTouch = true;
        // Repeats once per frame while two or more fingers are down, reading only the first two
        // touches.
        while (Input.touchCount >= 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            if (this.CheckZoom(touchZero, touchOne))
            {
                this.HandleZoom(touchZero, touchOne);
            }
            else
            {
                this.HandleDragMove(touchZero, touchOne);
            }
            yield return null;
        }
        this.multiTouch = false;
        yield break;
    }

    private void HandleZoom(Touch touchZero, Touch touchOne)
    {
        Vector2 touchZeroPrevPos = TouchPixelHelper.ConvertToScreenPercent(touchZero.position - touchZero.deltaPosition);
        Vector2 touchOnePrevPos = TouchPixelHelper.ConvertToScreenPercent(touchOne.position - touchOne.deltaPosition);
        float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float currentMagnitude = TouchPixelHelper.ConvertToScreenPercent(touchZero.position - touchOne.position).magnitude;
        // Fingers moving apart make this negative. For example, a previous gap of 0.3 and a
        // current gap of 0.4 give -0.1, times 30 = -3 passed to Zoom.
        float difference = prevMagnitude - currentMagnitude;
        Camera.main.GetComponentInParent<MainCameraController>().Zoom(difference * DragCamera.perspectiveZoomSpeed, true);
    }

    private void HandleDragRotate(Touch touchZero, Touch touchOne)
    {
        // Follows whichever finger moved further horizontally.
        if (Mathf.Abs(touchZero.deltaPosition.x) > Mathf.Abs(touchOne.deltaPosition.x))
        {
            Camera.main.GetComponentInParent<MainCameraController>().Rotate(TouchPixelHelper.ConvertToScreenPercent(touchZero.deltaPosition).x * DragCamera.rotateSpeed);
            return;
        }
        Camera.main.GetComponentInParent<MainCameraController>().Rotate(TouchPixelHelper.ConvertToScreenPercent(touchOne.deltaPosition).x * DragCamera.rotateSpeed);
    }

    private void HandleDragMove(Touch touchZero, Touch touchOne)
    {
        if (!this.CanMoveCamera())
        {
            return;
        }
        // Averages both deltas so a two-finger pan moves as far as one finger would.
        Vector2 drag = (TouchPixelHelper.ConvertToScreenPercent(touchZero.deltaPosition) + TouchPixelHelper.ConvertToScreenPercent(touchOne.deltaPosition)) / 2f;
        MainCameraController.instance.Move(drag);
    }

    private bool CheckZoom(Touch touchZero, Touch touchOne)
    {
        // A dot product at or below 0 counts as zoom: fingers moving opposite ways, at right
        // angles, or one finger still. For example, (5,0) and (-4,0) give -20.
        return Vector2.Dot(touchZero.deltaPosition, touchOne.deltaPosition) <= 0f;
    }
}
