using System;
using UnityEngine;

/// <summary>
/// Shatter mode. Its buttons end in SelectionManager.EnterDestructionMode, which hands the new state on
/// here; while it is on, touches no longer pick things up and a tap on a DestructibleObject shatters it.
/// </summary>
public class DestructionManager : MonoBehaviour
{
    #region Singleton Members
    public static DestructionManager instance;
    #endregion

    #region Serialized Fields
    /// <summary>
    /// The impulse a shatter gives the snowgies around it.
    /// </summary>
    public float explosionForce = 5f;
    /// <summary>
    /// How far from a shattered object snowgies are knocked away.
    /// </summary>
    public float explosionRadius = 5f;
    #endregion

    #region Public Fields
    public bool destructionMode { get; private set; }

    /// <summary>
    /// Raised with the new state each time the mode turns on or off.
    /// </summary>
    public static Action<bool> OnDestuctionModeChange = (_) => { };
    #endregion

    #region Instance Methods
    private void Awake()
    {
        instance = this;
        // Reports how long each visit to the mode lasted.
        gameObject.AddComponent<DestructionAnalyticsHandler>();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetDestructionMode(bool on)
    {
        destructionMode = on;
        if (on)
        {
            SoundManager.instance.PlaySound(SoundConfig.instance.destructionEnter);
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.EnterShatterMode);
            ActivityManager.instance.HandleEvent(ActivityManager.EventType.EnterDestruction);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundConfig.instance.destructionLeave);
        }
        OnDestuctionModeChange(on);
    }

    /// <summary>
    /// Tells the pathfinding the area a shattered object has left.
    /// </summary>
    public void UpdateBounds(Bounds bounds)
    {
        AstarPath.active.UpdateGraphs(bounds);
    }
    #endregion
}
