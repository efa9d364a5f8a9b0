/*
 * Static helpers that map screen touches onto a plane in the world.
 */
using UnityEngine;

public class PlaneLogic
{
	public static Vector3 DetermineTouchPosition(Plane plane, Vector2 screenPos)
    {
        Vector3 camPos = MainCameraController.instance.cam.transform.position;
        Ray touch = MainCameraController.instance.cam.ScreenPointToRay(screenPos);
        float enter = 0f;
        // The hit flag is ignored. A ray parallel to the plane leaves enter at 0 and returns the
        // camera position.
        plane.Raycast(touch, out enter);
        return camPos + (touch.direction * enter);
    }

    public static Plane ConstructPlane(Vector3 origin, Vector3 target)
    {
        // The plane's normal runs from origin to target and the plane passes through target, so it
        // stands square to that line of sight.
        Vector3 direction = (target - origin).normalized;
        return new Plane(direction, target);
    }
}
