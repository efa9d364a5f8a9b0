/*
 * Swings the object's yaw back and forth around its starting rotation, keeping pitch and roll
 * fixed.
 */
using UnityEngine;

public class PingPongRotate : MonoBehaviour {
    public float speed = 10f;
    private Vector3 startingEuler;
    private float timePassed;

    // Use this for initialization
    void Start() {
        startingEuler = transform.rotation.eulerAngles;
    }

    // Update is called once per frame
    void Update() {
        // PingPong runs 0 to twice the limit, so subtracting the limit centres it: with a limit of
        // 30, yaw sways between -30 and +30 degrees.
        float yawOffset = Mathf.PingPong(Time.time * speed, ProcessConfig.instance.previewRotationLimit * 2f) - ProcessConfig.instance.previewRotationLimit;
        transform.rotation = Quaternion.Euler(new Vector3(startingEuler.x, startingEuler.y + yawOffset, startingEuler.z));
    }
}
