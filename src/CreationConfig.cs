using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What the player can create: the building groups, each included or sold as a package, the
/// characters, and how close a dragged piece must come to snap.
/// </summary>
public class CreationConfig : MonoBehaviour
{
    public static CreationConfig instance;

    public List<ObjectGroupData> creationOptions;
    public List<GameObject> characterPrefabs;

    public float decorationSnapRange;
    public float componentSnapRange;
    public float characterSnapRange;

    public enum Type
    {
        Building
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
    /// Every group's objects, packages not bought included; the preview shows those locked.
    /// </summary>
    public GameObject[] GetAvailable()
    {
        return creationOptions.SelectMany(group => group.unlockables).ToArray();
    }

    public float GetSnapRange(PreviewObjectData.PreviewType previewType)
    {
        if (previewType == PreviewObjectData.PreviewType.Character)
        {
            return characterSnapRange;
        }
        if (previewType == PreviewObjectData.PreviewType.ModelComponent)
        {
            return componentSnapRange;
        }
        return decorationSnapRange;
    }
}
