/*
 * Particle effect that follows a GridLocationHighlight and fades once that location is no longer
 * highlighted. After it is destroyed, it tells the highlight to drop its particles. Init must run
 * before Update, or the null watching field destroys the effect at once.
 */
using UnityEngine;

public class ParticleGridHighlight : TemporaryParticle
{
    GridLocationHighlight highlight;

    public void Init(GridLocationHighlight highlight)
    {
        this.highlight = highlight;
        watching = highlight.gameObject;
    }

    protected override Vector3 GetLocation()
    {
        return highlight.transform.position;
    }

    protected override bool StartDestroy()
    {
        return !highlight.GetCurrentlyHighlighted();
    }

    protected override void Cleanup()
    {
        highlight.RemoveParticles();
    }

}
