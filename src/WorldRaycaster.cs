/*
 * A graphic raycaster whose sort priority is the serialized SortOrder value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WorldRaycaster : GraphicRaycaster
{
    [SerializeField]
    int SortOrder = 0;
    public override int sortOrderPriority {
        get {
            return SortOrder;
        }
    }
}
