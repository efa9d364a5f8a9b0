using UnityEngine;

/// <summary>
/// Base of everything the player picks up and drops that is not bound to the grid: characters and
/// decorations. A held object floats; dropping it gives its Rigidbody back its gravity.
/// </summary>
public class MovableObject : MonoBehaviour, ITouchable
{
    public bool pickedUp { get; set; }

    public Transform GetTransform()
    {
        return transform;
    }

    public virtual void Pickup()
    {
        pickedUp = true;
    }

    public virtual void Drop()
    {
        pickedUp = false;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.useGravity = true;
        }
    }

    /// <summary>
    /// Only a world object, one on CharacterConfig's bounce layers (e.g. a building), is handed on.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (((1 << collision.gameObject.layer) & CharacterConfig.instance.characterBounceLayers.value) != 0)
        {
            HandleCollisionWithWorldObject(collision.gameObject);
        }
    }

    /// <summary>
    /// Bounces off the world object: the velocity keeps its speed but points away from it on the
    /// ground plane.
    /// </summary>
    protected virtual void HandleCollisionWithWorldObject(GameObject worldObj)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null || body.isKinematic)
        {
            return;
        }
        Vector3 away = transform.position - worldObj.transform.position;
        away.y = 0;
        body.velocity = away.normalized * body.velocity.magnitude;
    }
}
