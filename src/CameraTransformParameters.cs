/*
 * Holds per-object camera settings: position, follow speed, focus offset and rig distance.
 * Subclasses can override the position and offset through the virtual getters.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraTransformParameters : MonoBehaviour
{
    public Vector3 cameraTransform;
    public float followSpeed;
    public Vector3 cameraFocusOffset;
    public float rigDistance;

    public virtual Vector3 GetPosition()
    {
        return this.cameraTransform;
    }

    public virtual Vector3 GetOffset()
    {
        return this.cameraFocusOffset;
    }

    /// <summary>
    /// Returns a point rigDistance units from this object along the normalized shared rig offset.
    /// For example, distance 10 with offset (0,2,0) gives position + (0,10,0).
    /// </summary>
    public Vector3 GetCameraRigPos()
    {
        return base.transform.position + ProcessConfig.instance.cameraRigOffset.normalized * this.rigDistance;
    }
}
