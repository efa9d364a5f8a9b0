using UnityEngine;

/// <summary>
/// Grid object of a process building. Dragged in from the preview, it follows the touch, shows
/// where it would fit and drops onto those cells; its first placement starts its build, and a
/// building never placed is removed when refused.
/// </summary>
public class ProcessGridObject : GridObject
{
    /// <summary>
    /// Yaw the building turns to; restored buildings take the yaw they were saved with.
    /// </summary>
    public float targetRotation;
    /// <summary>
    /// Set on the first placement, and on restored buildings, so a placement starts a build only
    /// once.
    /// </summary>
    public bool placedBefore;

    public GridObjectLocationData gridLocData { get; private set; }

    private void Update()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(targetRotation, Vector3.up), 0.1f);
        if (pickedUp)
        {
            TouchManager.instance.HandleHighlights(GetHighlighted(), false, GridHighlight.DisplayState.Clear, this);
        }
    }

    /// <summary>
    /// Follows the touch and shows the viability outline; a building is picked up only from the
    /// preview, before its first placement.
    /// </summary>
    public override void Pickup()
    {
        StartCoroutine(HandlePickedUp());
        Instantiate(GridOptionConfig.instance.viabilityDisplayPrefab).GetComponent<PlaceViabilityDisplay>().SetTarget(this);
    }

    /// <summary>
    /// Runs once per pickup: the drag's end and the release watch may both call it. A footprint in
    /// an unbought IAP zone is refused before the grid is asked; a refused building is removed.
    /// </summary>
    public override void Drop()
    {
        if (!pickedUp)
        {
            return;
        }
        pickedUp = false;
        SetWaitingForDrag(false);
        GridLocation target = GetTargetLocation();
        Vector2[] toOccupy = (target != null) ? GetGridPlacement(target.GridCoord) : null;
        if (target != null && GridObjectHelper.IsWithinIapArea(toOccupy))
        {
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.PlaceOnLockedIap, DialogueManager.SubType.None);
        }
        else if (target != null && GridManager.instance.AttemptPlaceGridObject(this, toOccupy))
        {
            return;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// The first placement hands the building from the preview to the process-building panel and
    /// starts its build.
    /// </summary>
    public override void HandleSuccessfulPlace(Vector2[] toOccupy, bool reverse = false)
    {
        base.HandleSuccessfulPlace(toOccupy, reverse);
        gridLocData = new GridObjectLocationData(toOccupy, width, height);
        GridPathfindingData.UpdatePathfinding(toOccupy);
        if (!placedBefore)
        {
            placedBefore = true;
            PreviewManager.instance.CheckFinishedPreview(gameObject);
            SelectionManager.instance.processBuildingUI.Select(gameObject);
            GetComponent<ProcessBuildStages>().InitiateBuild();
        }
    }

    public override void HandleFailedPlace(Vector2[] attemptedOccupy)
    {
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.InvalidPlaceLocation, DialogueManager.SubType.None);
    }

    /// <summary>
    /// While held, the cells it would take under the touch; otherwise the cells it holds.
    /// </summary>
    public override GridLocation[] GetHighlighted()
    {
        GridLocation target = GetTargetLocation();
        if (pickedUp && target != null)
        {
            return GridManager.instance.GetGridLocations(GetGridPlacement(target.GridCoord));
        }
        return base.GetHighlighted();
    }
}
