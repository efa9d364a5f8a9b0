/*
 * Touch handler for GridObjects: it supplies the object as the touchable, clears the occupant of
 * every child HeroCharacterAttachPoint on pickup, and reports the object as unavailable while the
 * tutorial forbids moving buildings.
 */
using UnityEngine;

public class GridObjectTouchHandler : TouchHandler {
    GridObject gridObject;

    bool dragging;

    protected override void Awake() {
        base.Awake();
        gridObject = GetComponent<GridObject>();
    }


    protected override ITouchable GetTouchable() {
        return GetComponent<GridObject>();
    }

    protected override void Pickup()
    {
        base.Pickup();
        HeroCharacterAttachPoint[] attachPoints = GetComponentsInChildren<HeroCharacterAttachPoint>();
        foreach (HeroCharacterAttachPoint point in attachPoints)
        {
            point.AttachOccupier(null);
        }
    }

    public override bool Available() {
        // The tutorial check comes first, so the base availability is never asked while the
        // tutorial blocks the move.
        if (!TutorialManager.instance.CanMoveBuilding())
            return false;

        return base.Available();
    }
}
