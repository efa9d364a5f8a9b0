/*
 * Button whose SelectOption handler currently does nothing.
 */
using UnityEngine;

public class ProcessComponentOptionButton : MonoBehaviour {

	public void SelectOption() {
	}
}
