/*
 * Each frame, shows the canvas only while its camera is enabled and active.
 */
using UnityEngine;

public class TurnOffCanvasOnCameraDisable : MonoBehaviour
{
    public Camera cam;
    public Canvas canvas;

    private void LateUpdate()
    {
        canvas.enabled = (cam.enabled && cam.gameObject.activeInHierarchy);
    }
}
