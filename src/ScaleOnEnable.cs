/*
 * Each time the object is enabled, it shrinks to zero and waits delay seconds. It then scales
 * uniformly to its recorded x scale times scaleSpeed, evaluated at elapsed seconds. The loop has
 * no end; Unity stops it when the object is disabled. If the object is disabled mid-grow, the next
 * OnEnable records the partial scale as the base.
 */
using UnityEngine;
using System.Collections;

public class ScaleOnEnable : MonoBehaviour {
    public AnimationCurve scaleSpeed;
    public float delay;
    float baseSize;

    void OnEnable()
    {
        baseSize = transform.localScale.x;
        transform.localScale = Vector3.zero;
        StartCoroutine(ScaleAfterDelay());
    }

    IEnumerator ScaleAfterDelay()
    {
        yield return new WaitForSeconds(delay);
        float timePassed = 0;
        while (true)
        {
            // Only x is used as the base; base 2 with curve value 0.5 gives scale (1,1,1).
            transform.localScale = Vector3.one * baseSize *  scaleSpeed.Evaluate(timePassed);

            timePassed += Time.deltaTime;

            yield return null;
        }
    }
}
