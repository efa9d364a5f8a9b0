using UnityEngine;
using System.Collections;

/// <summary>
/// Grows one building component to its full scale along the config's reveal curve: from zero, or,
/// when blending, from the scale it has. Added for one reveal and removed after it.
/// </summary>
public class AnimateBuildingComponents : MonoBehaviour
{
    public bool isDone { get; private set; }

    private float speedMod = 1f;
    private Vector3 fullScale;

    /// <summary>
    /// A component hidden at zero scale is revealed to unit scale; any other keeps its own scale as
    /// the full one.
    /// </summary>
    public void Setup(bool useBlend, float speedMod)
    {
        this.speedMod = speedMod;
        fullScale = (transform.localScale == Vector3.zero) ? Vector3.one : transform.localScale;
        if (!useBlend)
        {
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Starts the reveal, with the component's reveal particles where it has them.
    /// </summary>
    public void Init()
    {
        if (GetComponent<RevealParticles>() != null)
        {
            GetComponent<RevealParticles>().PlayRevealParticles();
        }
        StartCoroutine(Reveal());
    }

    private IEnumerator Reveal()
    {
        Vector3 startScale = transform.localScale;
        float percent = 0f;
        while (percent < 1f)
        {
            percent = Mathf.Min(1f, percent + Time.deltaTime * speedMod / ProcessConfig.instance.componentRevealTime);
            transform.localScale = startScale + (fullScale - startScale) * ProcessConfig.instance.componentRevealCurve.Evaluate(percent);
            yield return null;
        }
        isDone = true;
    }
}
