/*
 * Static screen helpers. AtEdgeOfScreen measures how far a screen point sits into the outer 20%
 * band on each axis and turns that into a drag amount. CanSeeQuick tests whether a point is in
 * front of a camera and inside the middle of its viewport.
 */
using UnityEngine;

public class CameraHelper
{
    private const float HORZ_EDGE_THRESHOLD = 0.2f;

    private const float VERT_EDGE_THRESHOLD = 0.2f;

    private const float VIEW_HORZ_EDGE_THRESHOLD = 0.08f;

    private const float VIEW_VERT_EDGE_THRESHOLD = 0.08f;

    private const float CAMERA_DRAG_SPEED = 0.2f;

    /// <summary>
    /// Overshoot adds up per axis, so a corner counts twice, and the middle 60% returns 0. For
    /// example, x at 10% of the width gives 0.2 - 0.1 = 0.1, times 0.2 = 0.02. On the right side
    /// the same applies: x at 90% gives 0.2 + 0.9 - 1 = 0.1.
    /// </summary>
    public static float AtEdgeOfScreen(Vector2 screenPos)
    {
        float pixelHeight = Camera.main.pixelHeight;
        float pixelWidth = Camera.main.pixelWidth;
        float overshoot = 0f;
        if (screenPos.x / pixelWidth < HORZ_EDGE_THRESHOLD)
        {
            overshoot += HORZ_EDGE_THRESHOLD - screenPos.x / pixelWidth;
        }
        else if (screenPos.x / pixelWidth > 0.8f)
        {
            overshoot += HORZ_EDGE_THRESHOLD + screenPos.x / pixelWidth - 1f;
        }
        if (screenPos.y / pixelHeight < VERT_EDGE_THRESHOLD)
        {
            overshoot += VERT_EDGE_THRESHOLD - screenPos.y / pixelHeight;
        }
        else if (screenPos.y / pixelHeight > 0.8f)
        {
            overshoot += VERT_EDGE_THRESHOLD + screenPos.y / pixelHeight - 1f;
        }
        return overshoot * CAMERA_DRAG_SPEED;
    }

    /// <summary>
    /// Tests only the centre of the bounds, so a large object that is partly in view can still
    /// return false.
    /// </summary>
    public static bool CanSeeQuick(Bounds b, Camera camToCheck)
    {
        return CameraHelper.CanSeeQuick(b.center, camToCheck);
    }

    /// <summary>
    /// A disabled camera never counts as seeing anything.
    /// </summary>
    public static bool CanSeeQuick(Vector3 pos, Camera camToCheck)
    {
        if (!camToCheck.enabled)
        {
            return false;
        }
        // Only this single point is projected. z > 0 rules out points behind the camera, and the
        // 0.08 to 0.92 limits reject points near the viewport border.
        Vector3 viewportPos = camToCheck.WorldToViewportPoint(pos);
        return viewportPos.z > 0f && viewportPos.x >= VIEW_HORZ_EDGE_THRESHOLD && viewportPos.x <= 0.92f && viewportPos.y >= VIEW_VERT_EDGE_THRESHOLD && viewportPos.y <= 0.92f;
    }
}
