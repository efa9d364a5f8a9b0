/*
 * Contract for UI controllers that hold, release or destroy one selected object.
 */
using UnityEngine;

public interface IUIController {
    GameObject GetSelection();
    void Select(GameObject selection);
    void Deselect(GameObject check, bool ignoreEquality = false);
    void DestroySelection();
    bool UseCustomBackoutButton();
    bool HasPointsVisible();
}
