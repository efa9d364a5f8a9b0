/*
 * On an OnClick message, sets target's active state to state.
 */
using UnityEngine;

public class SetActiveOnClick : MonoBehaviour {

    public bool state;
    public GameObject target;

	private void OnClick()
    {
        target.SetActive(state);
    }
}
