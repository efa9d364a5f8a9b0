/*
 * Runs an endless day cycle. A coroutine drives currentTimeOfDay from 0 to 1 in three phases at
 * their own speeds. Every step turns the sun, fades its intensity near sunrise and sunset, and
 * sets ambient light from a curve.
 */
using System.Collections;
using UnityEngine;

public class DayNightController : MonoBehaviour
{
    public Light sun;
    public float sunRiseSpeed = 4f;
    public float daySpeed = 0.25f;
    public float sunSetSpeed = 4f;
    public float currentTimeOfDay;
    public AnimationCurve ambientIntensity;

    /// <summary>
    /// Captured in Awake, so the fade scales relative to the light's authored intensity.
    /// </summary>
    private float sunInitialIntensity;

    private void Awake()
    {
        this.sunInitialIntensity = this.sun.intensity;
        base.StartCoroutine(this.ProgressDay());
    }

    private IEnumerator ProgressDay()
    {
        while (true)
        {
            // Yields a frame before wrapping from 1 back to 0, so the end-of-day state is shown
            // for one frame.
            yield return null;
            this.currentTimeOfDay = 0f;
            yield return base.StartCoroutine(this.ManageDay(0.4f, this.sunRiseSpeed));
            yield return base.StartCoroutine(this.ManageDay(0.8f, this.daySpeed));
            yield return base.StartCoroutine(this.ManageDay(1f, this.sunSetSpeed));
        }
    }

    /// <summary>
    /// Advances time by deltaTime × speed, clamped to target, and updates the sun each frame. At
    /// speed 4, going from 0 to 0.4 takes about 0.1 s; at 0.25, going from 0.4 to 0.8 takes 1.6 s.
    /// </summary>
    private IEnumerator ManageDay(float target, float speed)
    {
        while (this.currentTimeOfDay < target)
        {
            this.currentTimeOfDay = Mathf.Min(this.currentTimeOfDay + Time.deltaTime * speed, target);
            this.UpdateSun();
            yield return null;
        }
        yield break;
    }

    private void UpdateSun()
    {
        // Time 0 gives -90° pitch, 0.25 gives 0° and 0.5 gives 90°, so one cycle is one full turn.
        this.sun.transform.localRotation = Quaternion.Euler(this.currentTimeOfDay * 360f - 90f, 17.7f, 0f);
        float intensityFactor = 1f;
        // The sun is dark at or below 0.23 and at or above 0.75, and ramps over 0.02-wide bands at
        // each end. At 0.24 the factor is (0.24 - 0.23) × 50 = 0.5; at 0.74 it is 1 - 0.01 × 50 =
        // 0.5.
        if (this.currentTimeOfDay <= 0.23f || this.currentTimeOfDay >= 0.75f)
        {
            intensityFactor = 0f;
        }
        else if (this.currentTimeOfDay <= 0.25f)
        {
            intensityFactor = Mathf.Clamp01((this.currentTimeOfDay - 0.23f) * 50f);
        }
        else if (this.currentTimeOfDay >= 0.73f)
        {
            intensityFactor = Mathf.Clamp01(1f - (this.currentTimeOfDay - 0.73f) * 50f);
        }
        this.sun.intensity = this.sunInitialIntensity * intensityFactor;
        RenderSettings.ambientIntensity = this.ambientIntensity.Evaluate(this.currentTimeOfDay);
        // Refreshes environment lighting so the new ambient intensity takes effect.
        DynamicGI.UpdateEnvironment();
    }
}
