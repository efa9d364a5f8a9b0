using UnityEngine;

/// <summary>
/// Sits beside the troll's Animator and receives its clips' animation events for the building's
/// controller.
/// </summary>
public class TrollAnimationEvents : MonoBehaviour
{
    #region Private Fields
    TrollBuildingController controller;
    #endregion

    #region Public Methods
    public void SetController(TrollBuildingController controller)
    {
        this.controller = controller;
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Event at the end of the stand-up and curl-up clips.
    /// </summary>
    public void FinishAnimation()
    {
        controller.FinishAnimation();
    }
    #endregion
}
