/*
 * Waits 3.2 seconds after starting, then removes this component.
 */
using UnityEngine;
using System.Collections;

public class PromptForRatingThenDestroy : MonoBehaviour {

	IEnumerator Start () {
		yield return new WaitForSeconds(3.2f);
		Destroy(this);
	}
}
