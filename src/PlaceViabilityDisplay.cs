/*
 * Draws an outline under a grid object while it is being carried, and colors the outline and the
 * object to show whether the object can be placed. Update repositions and recolors the outline
 * every frame while the target is picked up, and destroys the display otherwise. On destroy, all
 * of the target's materials are set back to white.
 */
using UnityEngine;

public class PlaceViabilityDisplay : MonoBehaviour {
    GridObject target;
    Renderer outlineRenderer;

    bool currentValid = true;

    void Awake () {
        outlineRenderer = GetComponentInChildren<Renderer>();
    }

    public void SetTarget (GridObject target) {
        this.target = target;
        // The outline is sized to the object's footprint in cells plus a 0.1 margin, so width 2
        // with a gridDiameter of 1 gives 2.1.
        transform.localScale = new Vector3(
            target.width*GridManager.instance.gridDiameter+0.1f,
            target.height*GridManager.instance.gridDiameter+0.1f,
            transform.localScale.z);
    }

    void Update () {
        if (target != null && target.pickedUp) {
            ShowViable();
        }
        else {
            Destroy(gameObject);
        }
    }

    private void ShowViable () {
        GridLocation[] highlighted = target.GetHighlighted();
        // With no highlighted cells, the outline keeps its last position and color.
        if (highlighted.Length == 0) {
            return;
        }
        Vector3 pos = Vector3.zero;
        bool valid = true;
        foreach (GridLocation location in highlighted) {
            pos += location.transform.position;
            if (valid) {
                // Placement is invalid if any cell has an occupier that does not report Highlight
                // for this target, or is not available. Once invalid, the remaining cells only add
                // to the position.
                if (location.IsOccupied() && location.Occupier.GetDisplayState(target) != GridHighlight.DisplayState.Highlight) {
                    valid = false;
                }
                else if (!location.IsAvailable()) {
                    valid = false;
                }
            }
        }
        // Centered on the mean position of the highlighted cells and lifted 0.1 up.
        transform.position = pos/highlighted.Length+Vector3.up*0.1f;
        outlineRenderer.material.color = valid ? Color.green : Color.red;
        // The object's own materials are rewritten only when validity flips; currentValid starts
        // true, so nothing is written before the first invalid frame.
        if (valid != currentValid) {
            currentValid = valid;
            ChangeStateOnTarget();
        }
    }

    private void ChangeStateOnTarget () {
        foreach (Renderer rend in target.GetComponentsInChildren<Renderer>()) {
            foreach (Material mat in rend.materials) {
                mat.color = currentValid ? Color.white : Color.red;
            }
        }
    }

    void OnDestroy () {
        if (target != null) {
            foreach (Renderer rend in target.GetComponentsInChildren<Renderer>()) {
                foreach (Material mat in rend.materials) {
                    mat.color = Color.white;
                }
            }
        }
    }

}
