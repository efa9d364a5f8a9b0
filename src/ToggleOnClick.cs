/*
 * Flips the target object's active state on each OnClick, either at once or at the end of that
 * frame.
 */
using UnityEngine;
using System.Collections;

public class ToggleOnClick : MonoBehaviour 
{
	public bool useDelay;
    public GameObject target;

    void OnClick()
    {
		if(!useDelay)
		{
			target.SetActive(!target.activeSelf);
		}
		else
		{
			StartCoroutine("DelayToggle");
		}
    }

	IEnumerator DelayToggle()
	{
		yield return new WaitForEndOfFrame();
		target.SetActive(!target.activeSelf);
	}
}
