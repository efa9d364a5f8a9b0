/*
 * Lets an object be picked up, dropped and report its transform.
 */
using UnityEngine;

public interface ITouchable
{
    bool pickedUp { get; set; }
    Transform GetTransform();
    void Pickup();
    void Drop();
}
