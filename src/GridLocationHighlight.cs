/*
 * Shows a grid cell's highlight state by swapping the material on the cell's own renderer, which
 * starts hidden, and by managing an optional particle effect that ParticleManager creates. The
 * base class GridHighlight decides when each Display method runs. This class also passes any state
 * set on the cell on to an occupier that has a GridObjectHighlight, and keeps a base material that
 * is shown when the cell is cleared.
 */
using UnityEngine;

public class GridLocationHighlight : GridHighlight {
    public Material baseMaterial;

    GridLocation location;
    GameObject highlight;
    Renderer rend;

    void Awake () {
        location = GetComponent<GridLocation>();
        rend = GetComponent<Renderer>();
        rend.enabled = false;
    }

    public void SetAvailable () {
    }

    public void Occupy (GridObject occupier) {
        if (occupier == null) {
            // Only a null occupier changes anything here: the cell's base material goes back to
            // the grass material.
            SetBaseMaterial(GridLocationConfig.instance.grassMaterial);
        }
    }

    public override void SetState (GridHighlight.DisplayState state, bool overrideCurrent = false) {
        base.SetState (state, overrideCurrent);
        // The cell and the object standing on it change state together; the overrideCurrent flag
        // is not passed on to the occupier.
        if (location.IsOccupied() && location.Occupier != null && location.Occupier.GetComponent<GridObjectHighlight>() != null) {
            location.Occupier.GetComponent<GridObjectHighlight>().SetState(state);
        }
    }

    protected override void DisplayTriplePulse () {
        rend.enabled = true;
        rend.material = GridLocationConfig.instance.triplePulseMaterial;
        if (highlight != null) {
            Destroy(highlight);
        }
    }

    protected override void DisplayHighlight () {
        rend.enabled = true;
        rend.material = GridLocationConfig.instance.highlightMaterial;
        if (highlight == null) {
            // The particle effect is created once and kept across repeated highlight calls; the
            // pulse, construction and quest states destroy it.
            highlight = ParticleManager.instance.HighlightLocation(this);
        }
    }

    protected override void DisplayConstruction () {
        rend.enabled = true;
        rend.material = GridLocationConfig.instance.constructionHighlightMaterial;
        if (highlight != null) {
            Destroy(highlight);
        }
    }

    protected override void DisplayQuest () {
        rend.enabled = true;
        rend.material = GridLocationConfig.instance.questHighlightMaterial;
        if (highlight != null) {
            Destroy(highlight);
        }
    }

    protected override void DisplayInvalid () {
        rend.enabled = true;
        rend.material = GridLocationConfig.instance.invalidHighlightMaterial;
    }

    protected override void DisplayClear () {
        rend.enabled = false;
        // The renderer is hidden, but baseMaterial is still assigned so it is ready when the cell
        // is shown again.
        GetComponent<MeshRenderer>().material = baseMaterial;
    }

    public void SetBaseMaterial (Material mat) {
        baseMaterial = mat;
        // While a highlight is showing, the new material is only stored and appears at the next
        // clear.
        if (!showingHighlight) {
            DisplayClear();
        }
    }

    public bool GetCurrentlyHighlighted () {
        return showingHighlight;
    }

    public void RemoveParticles () {
        // Drops the reference without destroying anything, so the next highlight call creates a
        // new effect.
        highlight = null;
    }
}
