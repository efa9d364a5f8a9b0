/*
 * Turns this object toward a target after all Update calls. It either eases its rotation or snaps
 * its back face toward the target while easing an alpha value by distance.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At CS")]
public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    public float damping = 6.0f;
    public bool smooth = true;
    public float minDistance = 10.0f;
    public string property = string.Empty;
    float alpha = 1;
	Color color;

	Transform _myTransform;

    void Awake()
    {
        _myTransform = transform;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        if (target)
        {

            if (smooth)
            {
                Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
                // Slerp with factor deltaTime times damping closes a fixed share of the remaining
                // angle each frame; damping 6 at 60 fps turns about a tenth of the way per frame.
                _myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
            }
            else
            {
                // Aims the local -Z axis, not +Z, at the target at once, with no easing.
                _myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward,
                 (new Vector3(target.position.x, target.position.y, target.position.z) - _myTransform.position).normalized);

                var distance = Vector3.Distance(target.position, _myTransform.position);

                // Inside minDistance alpha drifts toward 0, outside it toward 1, covering about
                // deltaTime*2 of the gap each frame.
                if (distance < minDistance)
                {
                    alpha = Mathf.Lerp(alpha, 0, Time.deltaTime * 2);
					
                }
                else
                {
                    alpha = Mathf.Lerp(alpha, 1, Time.deltaTime * 2);
                }
            }
        }
    }

    /// <summary>
    /// The same eased turn as the smooth branch, usable on any transform without this component.
    /// </summary>
    public static void LookAtSmooth(Transform looker, Vector3 targetPos, float dampingValue)
    {
        Quaternion rotation = Quaternion.LookRotation(targetPos - looker.position);
        looker.rotation = Quaternion.Slerp(looker.rotation, rotation, Time.deltaTime * dampingValue);
    }
}
