/*
 * Scales the object from its Awake-time scale by a curve of the camera zoom percent, and reapplies
 * it on each zoom event.
 */
using UnityEngine;

public class TouchCollider : MonoBehaviour
{
    Vector3 startScale;

    private void Awake()
    {
        startScale = transform.localScale;
        MainCameraController.OnUpdateCameraZoom += UpdateForZoom;
        UpdateForZoom();
    }

    void UpdateForZoom()
    {
        if(CharacterConfig.instance != null && MainCameraController.instance != null)
        {
        transform.localScale = startScale * CharacterConfig.instance.touchColliderZoomScaling.Evaluate(MainCameraController.instance.GetZoomPercent());
        }
    }


    /// <summary>
    /// The zoom event is static, so it must drop this handler when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        MainCameraController.OnUpdateCameraZoom -= UpdateForZoom;
    }
}
