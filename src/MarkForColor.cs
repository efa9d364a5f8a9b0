/*
 * Shows or hides the object by setting its local scale to one or zero.
 */
using UnityEngine;

public class MarkForColor : MonoBehaviour {

    public int markChoice;
    
    /// <summary>
    /// Not applied until SetHidden runs.
    /// </summary>
    bool hidden = true;
    
    public void SetHidden(bool hidden) {
        this.hidden = hidden;
        HandleHidden();
    }
    
    void HandleHidden() {
        if(hidden) {
            transform.localScale = Vector3.zero;
        } else {
            transform.localScale = Vector3.one;
        }
    }

}
