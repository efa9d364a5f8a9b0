/*
 * Holds help text for an inspector panel; a context-menu command clears the lock.
 */
using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour {
	public bool Locked;
	public string Title;
	public string HelpText;
	public int MsgType;
	
	[ContextMenu("Unlock editing")]
	void Unlock() {
		Locked = false;
	}
}
