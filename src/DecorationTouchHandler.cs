/*
 * Turns pointer drags into movement of a Decoration. On each drag event it builds a plane facing
 * the camera through the stage's next target position and projects the touch onto it as the target
 * location. In decoration and character stages it also picks the nearest attach point, highlights
 * it and makes it the snap position. When the drag ends, the piece is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DecorationTouchHandler : TouchHandler
{
    bool makingNoise;
    Vector3 lastPos;

    protected override ITouchable GetTouchable()
    {
        return GetComponent<Decoration>();
    }

    protected override void Pickup()
    {
        // The flag is set before the touchable is checked, so it is set even when no Decoration is
        // present.
        pickedUp = true;
        if (touchable != null)
        {
            touchable.Pickup();
        }
    }

    public override void HandleDrag(PointerEventData eventData)
    {
        Vector3 planePosition = ProcessBuildStages.NextTargetPosition();
        Vector3 cameraPosition = MainCameraController.instance.cam.transform.position;
        Plane plane = PlaneLogic.ConstructPlane(cameraPosition, planePosition);

        // The pointer position is scaled by the render-texture resolution factor before it is
        // projected.
        Vector3 touchPosInMap = PlaneLogic.DetermineTouchPosition(plane, eventData.position * CreateMainCameraRT.screenRes);
        GetComponent<Decoration>().SetTargetLocation(touchPosInMap);

        if (ProcessBuildStages.activeProcessBuild.currentBuildStage is ProcessDecorationBuildStage
            || ProcessBuildStages.activeProcessBuild.currentBuildStage is ProcessCharacterBuildStage)
        {
            HandleDecorationDrag(plane, eventData, ProcessBuildStages.activeProcessBuild.currentBuildStage);
        }
        lastPos = touchPosInMap;
    }

    private void HandleDecorationDrag(
        Plane plane,
        PointerEventData eventData, ProcessBuildStage stage)
    {
        if (stage == null)
        {
            return;
        }

        GameObject closest = DecorationAttachPoint.FindClosestAttachPoint(plane, stage.GetDecorationPoints(), eventData.position * CreateMainCameraRT.screenRes);
        stage.SetAttachPoint(closest);
        ProcessManager.instance.SelectHighlight(closest);

        // Snap into object
        if (closest != null)
        {
            Vector3 attachPos = closest.GetComponent<DecorationAttachPoint>().PositionOnPlane(MainCameraController.instance.cam.transform.position, plane);
            GetComponent<Decoration>().SetSnapPosition(attachPos);
        }
        else
        {
            // With no attach point, the snap position is placed 1000 units up, far outside any
            // snap range, so WithinRange fails.
            GetComponent<Decoration>().SetSnapPosition(Vector3.up * 1000f);
        }
    }

    private bool MovingAway(Vector3 targetLocation, Vector3 touchPosInMap)
    {
        // True when the touch is more than 5% farther from the target than it was at the previous
        // drag event.
        return Vector3.Distance(targetLocation, touchPosInMap) > Vector3.Distance(targetLocation, lastPos) * 1.05f;
    }

    protected override void SelectObject()
    {
        ;
    }

    public override bool Available()
    {
        return true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        GetTouchable().Drop();
    }
}
