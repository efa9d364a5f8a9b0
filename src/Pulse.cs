using UnityEngine;

/// <summary>
/// Grows and shrinks the object around its resting scale while pulsing, to draw the eye to it.
/// </summary>
public class Pulse : MonoBehaviour {
    public float speed = 1f;
    /// <summary>
    /// Largest growth as a fraction of the resting scale; 0.2 pulses between 1 and 1.2 times.
    /// </summary>
    public float amount = 0.2f;

    Vector3 restingScale;
    bool pulsing;
    float startTime;

    public void StartPulse() {
        if (!pulsing) {
            restingScale = transform.localScale;
            startTime = Time.time;
            pulsing = true;
        }
    }

    public void StopPulse() {
        if (pulsing) {
            transform.localScale = restingScale;
            pulsing = false;
        }
    }

    void Update() {
        if (pulsing) {
            transform.localScale = restingScale * (1f + Mathf.PingPong((Time.time - startTime) * speed * amount * 2f, amount));
        }
    }
}
