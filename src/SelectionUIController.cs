/*
 * Base class for screen panels that follow a selected world object. Select checks CanSelect,
 * registers the panel with SelectionManager, stores the object, shows the panel and points the
 * camera at the object. Deselect runs the subclass hook and hides the panel again. Subclasses
 * decide which objects they accept and can add work on select and deselect.
 */
using UnityEngine;

public abstract class SelectionUIController : MonoBehaviour, IUIController {

    public GameObject Selection { get; protected set; }

    protected virtual void Update () {
        if (Selection != null && UsesWorldPosition()) {
            // Each frame the panel is moved to the object's screen position, unless a subclass
            // turns off UsesWorldPosition.
            transform.position = Camera.main.WorldToScreenPoint(Selection.transform.position);
        }
    }

    public void Select(GameObject selection) {
        if (CanSelect(selection)) {
            // Registering first closes any other panel, or this one with its old selection, which
            // also clears camera follow, before this panel's follow is set.
            SelectionManager.instance.SetCurrentSelectionUI(this);
            Selection = selection;
            gameObject.SetActive(true);
            HandleSelect(selection);
            if (selection.GetComponent<CameraTransformParameters>() != null) {
                MainCameraController.instance.SetFollowParameters(
                    selection.GetComponent<CameraTransformParameters>(),
                    !UseCustomBackoutButton());
            }
        }
        else {
            // A rejected object hides the panel but does not unregister it or clear an earlier
            // Selection.
            gameObject.SetActive(false);
        }
    }

    public void Deselect (GameObject check, bool ignoreEquality=false) {
        // The panel closes when forced, when nothing is selected, or when check is the selected
        // object; any other call does nothing.
        if (ignoreEquality || Selection == null || Selection.gameObject == check) {
            HandleDeselect(Selection);
            Selection = null;
            gameObject.SetActive(false);
        }
    }

    public void DestroySelection() {
        if (Selection != null) {
            Destroy(Selection.gameObject);
            // Destroy is deferred to the end of the frame, and Backout then closes this panel
            // through SelectionManager.
            SelectionManager.instance.Backout();
        }
    }

    public virtual bool UseCustomBackoutButton () {
        return false;
    }

    protected abstract bool CanSelect (GameObject selection);
    protected virtual void HandleSelect (GameObject selection) {

    }
    protected virtual void HandleDeselect(GameObject selection) {

    }

    protected virtual bool UsesWorldPosition() {
        return true;
    }

    public virtual bool HasPointsVisible () {
        return true;
    }

    public GameObject GetSelection () {
        return Selection;
    }
}
