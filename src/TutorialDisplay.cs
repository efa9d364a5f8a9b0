using UnityEngine;

/// <summary>
/// A tutorial hint (such as a tapping hand) that stands over its target and goes when the target does.
/// </summary>
public class TutorialDisplay : MonoBehaviour
{
    public Type type;
    public Vector3 offset = Vector3.up;

    public GameObject target { get; set; }

    private void LateUpdate()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = target.transform.position + offset;
    }

    public enum Type { TapSnowflake }
}
