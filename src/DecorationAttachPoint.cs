/*
 * Marks a spot a decoration can occupy. For nearest-to-touch picking, the spot is projected onto
 * the drag plane. A point holds at most one occupier, and a new one destroys the old. Place keeps
 * ProcessManager in step by silencing a point when it fills and reactivating it when it is
 * cleared.
 */
using UnityEngine;

public class DecorationAttachPoint : MonoBehaviour
{
    GameObject currentOccupier;

    public Vector3 PositionOnPlane(Vector3 cameraPos, Plane plane)
	{
        Vector3 directionVector = transform.position - cameraPos;
        // The ray starts at the point and runs away from the camera. The hit flag is ignored; when
        // the ray is parallel to the plane, enter stays 0 and the point's own position is
        // returned.
        Ray cameraToObject = new Ray(transform.position, directionVector);

        float enter = 0f;
        plane.Raycast(cameraToObject, out enter);
        return transform.position + (cameraToObject.direction * enter);
	}

    public bool CanPlace(GameObject newDecoration)
    {
        if (currentOccupier == null)
        {
            return true;
        }

        // Names are compared with "(Clone)" stripped. "Star(Clone)" against "Star" counts as the
        // same piece and is refused, while a different piece may replace the occupier.
        return newDecoration.name.Replace("(Clone)", string.Empty) != currentOccupier.name.Replace("(Clone)", string.Empty);
    }

    public void Place(GameObject newDecoration)
    {
        // When we pull the decoration away, we want this attachPoint to become reactive to snapping.
        if (currentOccupier != null && newDecoration == null)
        {
            ProcessManager.instance.ReactivateAttachPoint(gameObject);
        }

        if (currentOccupier != null)
        {
            Destroy(currentOccupier);
        }

        if (newDecoration != null)
        {
            ProcessManager.instance.SilenceAttachPoint(gameObject);
        }

        currentOccupier = newDecoration;
    }

    public bool Occupied()
    {
        return currentOccupier != null;
    }

    public static GameObject FindClosestAttachPoint(Plane plane, GameObject[] attachPoints, Vector2 screenPos)
    {
        if (attachPoints == null || attachPoints.Length == 0)
        {
            return null;
        }

        // Ties keep the earlier entry. If every entry is null, the result is null.
        float minDistance = float.MaxValue;
        GameObject closest = null;

        Vector3 camPos = MainCameraController.instance.cam.transform.position;
        Vector3 touchPosInMap = PlaneLogic.DetermineTouchPosition(plane, screenPos);

        foreach (GameObject attachPoint in attachPoints)
        {
            if (attachPoint == null)
            {
                continue;
            }

            Vector3 attachPointPosInMap = attachPoint.GetComponent<DecorationAttachPoint>().PositionOnPlane(camPos, plane);
            // Distances are measured on the plane, so nearness matches what the user sees under
            // the finger.
            float distanceToMouse = Vector3.Distance(attachPointPosInMap, touchPosInMap);
            if (distanceToMouse < minDistance)
            {
                minDistance = distanceToMouse;
                closest = attachPoint;
            }
        }

        return closest;
    }
}
