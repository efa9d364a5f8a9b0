/*
 * Fades every Graphic under this object to transparent over fadeTime seconds in a coroutine that
 * Fade starts, scaling only alpha so colours keep their hue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the loading screen: fades its images and texts out to clear.
/// </summary>
public class LoadLevelFade : MonoBehaviour
{
    public void Fade(float fadeTime)
    {
        StartCoroutine(FadeOut(fadeTime));
    }

    IEnumerator FadeOut(float fadeTime)
    {
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        // Each graphic's own starting alpha is kept, so half-transparent ones fade proportionally.
        float[] startAlphas = new float[graphics.Length];
        for (int i = 0; i < graphics.Length; i++)
        {
            startAlphas[i] = graphics[i].color.a;
        }
        float timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            // Clamp01 makes the last frame reach zero, e.g. fadeTime 2, timer 0.5 gives 0.75, so
            // alpha 0.8 becomes 0.6.
            float left = 1f - Mathf.Clamp01(timer / fadeTime);
            for (int i = 0; i < graphics.Length; i++)
            {
                Color color = graphics[i].color;
                color.a = startAlphas[i] * left;
                graphics[i].color = color;
            }
            yield return null;
        }
    }
}
