using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Grid object of a prop ('tripler'). It keeps the faces and corners of its cells for the chain
/// logic, follows the finger while held, lands on free cells (or where the guided placement
/// snaps it) or goes back where it was, and opens the combine panel when tapped.
/// </summary>
public class TripleGridObject : GridObject, IPointerClickHandler {
    /// <summary>
    /// Faces and corners of the cells the prop holds; null until it is first placed.
    /// </summary>
    public GridObjectLocationData gridLocData { get; private set; }
    /// <summary>
    /// Called on every drop, with whether the prop landed where it was dropped.
    /// </summary>
    public System.Action<bool> OnDropped = (success) => { };

    public override void HandleSuccessfulPlace(Vector2[] toOccupy, bool reverse = false) {
        base.HandleSuccessfulPlace(toOccupy, reverse);
        gridLocData = new GridObjectLocationData(toOccupy, width, height);
    }

    /// <summary>
    /// The cells held stay occupied during the drag; currentLocation follows the finger so the
    /// viability outline shows where the prop would land.
    /// </summary>
    public override void Pickup() {
        if (pickedUp) {
            return;
        }
        oldLocation = currentLocation;
        ShowAvailable(false);
        // HandlePickedUp sets pickedUp, which the watchers started below wait on.
        StartCoroutine(HandlePickedUp());
        TripleObjectManager.instance.PickupTriple(this);
        TripleObjectManager.instance.HandleTripleZoom(this);
        GetComponent<TripleDisplayOptions>().StartDisplayOptions();
        GameObject viability = Instantiate(GridOptionConfig.instance.viabilityDisplayPrefab);
        viability.GetComponent<PlaceViabilityDisplay>().SetTarget(this);
        SoundManager.instance.PlayRandomSound(SoundConfig.instance.pickupSounds);
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.PropPickup, GetComponent<TripleHandler>().dialogueType);
    }

    /// <summary>
    /// Lands on the guided placement's cell (or the one under the finger); where that fails, the
    /// prop goes back to the cells it held. Chains around both places are refreshed.
    /// </summary>
    public override void Drop() {
        if (!pickedUp) {
            return;
        }
        pickedUp = false;
        GridLocation target = GetComponent<TripleDisplayOptions>().GetSnapLocation();
        Vector2[] toOccupy = (target != null) ? GetGridPlacement(target.GridCoord) : oldLocation;
        TripleObjectManager.instance.UpdateNearbyConnections(this);
        foreach (Vector2 cell in oldLocation) {
            GridManager.instance.ReleaseLocation((int)cell.x, (int)cell.y);
        }
        bool success = GridManager.instance.AttemptPlaceGridObject(this, toOccupy, false);
        if (success) {
            SoundManager.instance.PlayRandomSound(SoundConfig.instance.dropSounds);
            ParticleManager.instance.DropObject(transform.position);
        } else {
            GridManager.instance.AttemptPlaceGridObject(this, oldLocation, false);
            SoundManager.instance.PlaySound(SoundConfig.instance.failSound);
        }
        GridPathfindingData.UpdatePathfinding(oldLocation);
        GridPathfindingData.UpdatePathfinding(currentLocation);
        if (TripleLogic.CheckCombinationPotential(this)) {
            TripleObjectManager.instance.UpdateNearbyConnections(this);
        }
        TripleObjectManager.instance.HandleTripleZoom(null);
        OnDropped(success);
    }

    protected override GridLocation GetTargetLocation() {
        GridLocation target = base.GetTargetLocation();
        if (target != null) {
            currentLocation = GetGridPlacement(target.GridCoord);
        }
        return target;
    }

    /// <summary>
    /// Tints the prop while it is part of a chain that can be combined.
    /// </summary>
    public void ShowAvailable(bool available) {
        GetComponent<GridObjectHighlight>().SetToCustomColor(available, GridOptionConfig.instance.validColor);
    }

    /// <summary>
    /// The prop grows out of the snowflake that was tapped.
    /// </summary>
    public void PlayUnmelt() {
        GetComponentInChildren<Animator>().Play("Unmelt");
    }

    /// <summary>
    /// A tap opens the combine panel, which only opens on a prop with a chain to combine.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (!eventData.dragging && GetComponent<TouchHandler>().Available()) {
            SelectionManager.instance.tripleSelectionUI.Select(gameObject);
        }
    }
}
