using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the current count and the max for one object type.
/// </summary>
[System.Serializable]
public struct Limit
{
    public CreationManager.ObjectType type;
    public int max;
    public int current;
}

[System.Serializable]
public struct ObjectGroupData
{
    /// <summary>
    /// A group is either included by default or linked to an in-app purchase.
    /// </summary>
    public bool isDefaultIncluded;
    public StoreManager.IAP iap;
    public CreationConfig.Type type;
    public GameObject[] unlockables;
    public Sprite icon;
}
