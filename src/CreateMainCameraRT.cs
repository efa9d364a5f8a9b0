/// <summary>
/// Scale from screen pixels to the pixels of the main camera's render target. The main camera
/// renders at screen size, so a screen point is already a camera point.
/// </summary>
public class CreateMainCameraRT
{
    public static float screenRes = 1f;
}
