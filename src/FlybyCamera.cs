using UnityEngine;

/// <summary>
/// The drone camera: while it is active, its camera (a child) circles the world around a pivot, looking at it.
/// </summary>
public class FlybyCamera : MonoBehaviour
{
    public Vector3 pivot;
    public float degreesPerSecond = 10f;

    void Update()
    {
        transform.RotateAround(pivot, Vector3.up, degreesPerSecond * Time.deltaTime);
    }
}
