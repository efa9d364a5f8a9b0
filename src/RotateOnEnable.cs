/*
 * Spins the object every frame by adding xRot, yRot and zRot degrees per second to its Euler
 * angles. For example, yRot 90 turns it a quarter turn each second.
 */
using UnityEngine;

public class RotateOnEnable : MonoBehaviour {
    public float yRot;
    public float xRot;
    public float zRot;
    
    void Update()
    {
        Vector3 rotation = transform.rotation.eulerAngles;

        rotation += new Vector3(xRot, yRot, zRot) * Time.deltaTime;

        transform.rotation = Quaternion.Euler(rotation);
    }
}
