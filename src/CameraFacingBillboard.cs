/*
 * Each frame, turns this object to face back toward the main camera and share its up direction.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    private void Update()
    {
        if (Camera.main != null)
        {
            base.transform.LookAt(base.transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
        }
    }
}
