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

/// <summary>
/// Keeps the per-type creation limits and sends the player from locked content to the store.
/// </summary>
public class CreationManager : MonoBehaviour
{
    public static CreationManager instance;

    public Limit[] limits;
    /// <summary>
    /// Panel offering to open the store.
    /// </summary>
    public GameObject storePrompt;

    public enum ObjectType
    {
        None,
        Character
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Counts one more of the type and returns true, or returns false once its limit is reached; a
    /// type with no limit is always allowed.
    /// </summary>
    public bool AttemptAddType(ObjectType type)
    {
        for (int i = 0; i < limits.Length; i++)
        {
            if (limits[i].type == type)
            {
                if (limits[i].current >= limits[i].max)
                {
                    return false;
                }
                limits[i].current++;
            }
        }
        return true;
    }

    public void ShowStorePrompt(StoreManager.IAP iap)
    {
        UIAnalyticsHandler.RecordNavigateToStore(iap);
        storePrompt.SetActive(true);
    }
}
