using UnityEngine;

/// <summary>
/// Beside the TutorialManager: shows a hint of the asked type over each target it is given, so several
/// targets (the tutorial's snowflakes) are pointed at at once.
/// </summary>
public class MultiTutorialDisplayHandler : MonoBehaviour
{
    /// <summary>
    /// One hint prefab per TutorialDisplay.Type.
    /// </summary>
    public TutorialDisplay[] displayPrefabs;

    public void AddToDisplay(GameObject target, TutorialDisplay.Type type)
    {
        foreach (TutorialDisplay prefab in displayPrefabs)
        {
            if (prefab.type == type)
            {
                Instantiate(prefab).target = target;
                return;
            }
        }
    }
}
