/*
 * Tints an object's renderers to match its highlight state, using colors from GridOptionConfig.
 * When the object is cleared, the color comes from the first of these that applies: a custom color
 * if one is switched on, a per-object default once SetDefaultColor has been called, or the shared
 * normal color.
 */
using UnityEngine;

public class GridObjectHighlight : GridHighlight {
    public Renderer[] renderersToColor;
    private bool showingCustomColor = false;
    private bool customDefault = false;
    public Color defaultColor;
    private Color customColor = Color.blue;

    protected override void DisplayHighlight () {
        // An object that is waiting for a drag gets no valid tint and keeps its current color.
        if (!GetComponent<GridObject>().waitingForDrag) {
            SetRendererColor(GridOptionConfig.instance.validColor);
        }
    }

    protected override void DisplayInvalid () {
        SetRendererColor(GridOptionConfig.instance.invalidColor);
    }

    protected override void DisplayClear () {
        if (!showingCustomColor) {
            SetRendererColor(customDefault ? defaultColor : GridOptionConfig.instance.normalColor);
        }
        else {
            SetRendererColor(customColor);
        }
    }

    public Color GetDefaultColor () {
        return defaultColor;
    }

    public void SetToCustomColor (bool show, Color colorToUse) {
        showingCustomColor = show;
        customColor = colorToUse;
        // Forcing the Clear state reapplies the color right away, so the custom color, or its
        // removal, shows at once.
        SetState(GridHighlight.DisplayState.Clear, true);
    }

    public void SetDefaultColor (Color newColor) {
        defaultColor = newColor;
        customDefault = true;
        SetRendererColor(defaultColor);
    }

    private void SetRendererColor(Color color) {
        foreach(Renderer rend in GetAssignedRenderers()) {
            // Only the first material of each renderer is tinted.
            rend.materials[0].color = color;
        }
    }

    private Renderer[] GetAssignedRenderers() {
        // An empty renderersToColor array means every renderer on this object and its children is
        // tinted.
        if (renderersToColor.Length > 0) {
            return renderersToColor;
        }
        return GetComponentsInChildren<Renderer>();
    }
}
