using UnityEngine;

/// <summary>
/// Holds the key used as prefabName when saving and to look up the prefab on load.
/// </summary>
public class SaveableObject : MonoBehaviour {
		// can be used to construct new object
		public string saveId;

}
