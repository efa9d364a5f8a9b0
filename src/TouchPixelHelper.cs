using UnityEngine;

public class TouchPixelHelper
{
    /// <summary>
    /// Pixels as a fraction of the screen on each axis, so touch gestures move the same on any
    /// resolution. For example, 512 pixels across a 1024-wide screen gives 0.5.
    /// </summary>
    public static Vector2 ConvertToScreenPercent(Vector2 pixels)
    {
        return new Vector2(pixels.x / Screen.width, pixels.y / Screen.height);
    }
}
