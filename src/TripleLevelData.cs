/*
 * Serializable per-type settings: store gating, prefabs for each level, and preview objects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TripleLevelData {
    public bool isDefaultIncluded;
    public StoreManager.IAP iap;
    public TripleHandler.Type type;
    public GameObject[] level1Objects;
    public GameObject[] level2Objects;
    public GameObject[] level3Objects;
    /// <summary>
    /// TripleConfig reads chooseColors and chooseTypes at index level+1 and treats indexes past the
    /// end as false.
    /// </summary>
    public bool[] chooseColors;
    public bool[] chooseTypes;

    public GameObject[] previewObjects;

    /// <summary>
    /// Gets all the objects across levels
    /// </summary>
    public List<GameObject> GetAllObjects() {
        List<GameObject> allObjs = new List<GameObject>();
        // The results come in level 1, level 2, level 3 order.
        allObjs.AddRange(level1Objects);
        allObjs.AddRange(level2Objects);
        allObjs.AddRange(level3Objects);
        return allObjs;
    }
}
