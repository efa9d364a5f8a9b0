/*
 * A physics raycaster that reports the assigned shadowCamera as its event camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicsRenderRaycaster : PhysicsRaycaster
{
    public Camera shadowCamera;

    public override Camera eventCamera
    {
        get
        {
            return shadowCamera;
        }
    }
}
