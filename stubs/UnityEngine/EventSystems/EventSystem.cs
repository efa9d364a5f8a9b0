// Stand-in for UnityEngine.EventSystems.EventSystem and its standalone input module (Unity cannot run here).
// Each frame, before the behaviours' Update, the current event system turns the mouse (the pointer of this
// desktop player) into pointer-down, up, click, begin-drag, drag and end-drag calls on the front-most thing
// under it, found by the raycasters: the one with the higher sortOrderPriority first, then UI before
// colliders, then the canvas in front. As in Unity, a handler is looked up on the hit object and then its
// parents, a drag starts once the pointer has moved pixelDragThreshold pixels from where it was pressed, and
// a click reaches the pressed handler when the release is over it, unless a drag went to another object.
// A press and release over the same object without moving that far also sends it (or its nearest parent
// that has one) the OnClick message, as the UI toolkit this code was written with did.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public int pixelDragThreshold = 10;

        [NonSerialized]
        private PointerEventData pointer;
        [NonSerialized]
        private Vector2 lastPosition;
        [NonSerialized]
        private bool pressing;
        [NonSerialized]
        private bool eligibleForClick;
        [NonSerialized]
        private bool movedFar;
        [NonSerialized]
        private GameObject clickReceiver;

        static EventSystem()
        {
            Engine.EarlyUpdate += ProcessCurrent;
        }

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s.destroyed);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>Everything under the pointer, the front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<BaseRaycaster> raycasters = BaseRaycaster.made.Active().Where(r => r.enabled).ToList();
            foreach (BaseRaycaster raycaster in raycasters.OrderBy(r => r, new RaycasterOrder()))
            {
                List<RaycastResult> hits = new List<RaycastResult>();
                raycaster.Raycast(eventData, hits);
                raycastResults.AddRange(hits.Where(h => h.gameObject != null));
            }
        }

        private static void ProcessCurrent()
        {
            EventSystem system = current;
            if (system != null && system.isActiveAndEnabled)
            {
                system.Process();
            }
        }

        private void Process()
        {
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            Vector2 position = Input.mousePosition;
            if (pointer == null)
            {
                pointer = new PointerEventData(this);
                lastPosition = position;
            }
            pointer.position = position;
            pointer.delta = position - lastPosition;
            lastPosition = position;
            if (!down && !up && !pressing)
            {
                return;
            }
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(pointer, hits);
            pointer.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : new RaycastResult();
            GameObject over = pointer.pointerCurrentRaycast.gameObject;
            if (down)
            {
                Press(over);
            }
            if (pressing && FarFromPress())
            {
                movedFar = true;
            }
            if (up)
            {
                Release(over);
            }
            Drag();
        }

        private bool FarFromPress()
        {
            return (pointer.position - pointer.pressPosition).sqrMagnitude >= (float)pixelDragThreshold * pixelDragThreshold;
        }

        private void Press(GameObject over)
        {
            pressing = true;
            eligibleForClick = true;
            movedFar = false;
            pointer.delta = Vector2.zero;
            pointer.dragging = false;
            pointer.pressPosition = pointer.position;
            pointer.pointerPressRaycast = pointer.pointerCurrentRaycast;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, pointer, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            }
            pointer.pointerPress = pressed;
            pointer.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            clickReceiver = ClickReceiver(over);
        }

        private void Release(GameObject over)
        {
            GameObject pressed = pointer.pointerPress;
            ExecuteEvents.Execute(pressed, pointer, ExecuteEvents.pointerUpHandler);
            if (pressed != null && eligibleForClick && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
            {
                ExecuteEvents.Execute(pressed, pointer, ExecuteEvents.pointerClickHandler);
            }
            if (clickReceiver != null && !movedFar && clickReceiver == ClickReceiver(over))
            {
                clickReceiver.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
            if (pointer.pointerDrag != null && pointer.dragging)
            {
                ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.endDragHandler);
            }
            pressing = false;
            eligibleForClick = false;
            clickReceiver = null;
            pointer.pointerPress = null;
            pointer.pointerDrag = null;
            pointer.dragging = false;
        }

        private void Drag()
        {
            if (pointer.pointerDrag == null || pointer.delta.sqrMagnitude == 0f)
            {
                return;
            }
            if (!pointer.dragging && FarFromPress())
            {
                ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.beginDragHandler);
                pointer.dragging = true;
            }
            if (pointer.dragging)
            {
                if (pointer.pointerPress != pointer.pointerDrag)
                {
                    ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
                    eligibleForClick = false;
                    pointer.pointerPress = null;
                }
                ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.dragHandler);
            }
        }

        /// <summary>The object, from the hit one up through its parents, that first has an OnClick message.</summary>
        private static GameObject ClickReceiver(GameObject over)
        {
            for (Transform t = over != null ? over.transform : null; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponents<MonoBehaviour>().Any(b => Engine.FindMessage(b.GetType(), "OnClick") != null))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Higher sortOrderPriority first; then UI before the rest; then the canvas drawn later
        /// (higher sortingOrder, later in the scene, deeper) first.</summary>
        private sealed class RaycasterOrder : IComparer<BaseRaycaster>
        {
            public int Compare(BaseRaycaster a, BaseRaycaster b)
            {
                int order = b.sortOrderPriority.CompareTo(a.sortOrderPriority);
                if (order != 0)
                {
                    return order;
                }
                bool aUi = a is GraphicRaycaster, bUi = b is GraphicRaycaster;
                if (aUi != bUi)
                {
                    return aUi ? -1 : 1;
                }
                if (!aUi)
                {
                    return 0;
                }
                Canvas aCanvas = a.GetComponent<Canvas>(), bCanvas = b.GetComponent<Canvas>();
                order = (bCanvas != null ? bCanvas.sortingOrder : 0).CompareTo(aCanvas != null ? aCanvas.sortingOrder : 0);
                return order != 0 ? order : ComparePlace(b.transform, a.transform);
            }

            /// <summary>Where an object comes in the scene's hierarchy: its root's place, then child indices.</summary>
            private static int ComparePlace(Transform a, Transform b)
            {
                List<int> pa = Place(a), pb = Place(b);
                for (int i = 0; i < Math.Min(pa.Count, pb.Count); i++)
                {
                    if (pa[i] != pb[i])
                    {
                        return pa[i].CompareTo(pb[i]);
                    }
                }
                return pa.Count.CompareTo(pb.Count);
            }

            private static List<int> Place(Transform t)
            {
                List<int> place = new List<int>();
                for (; t.parent != null; t = t.parent)
                {
                    place.Insert(0, t.parent.children.IndexOf(t));
                }
                place.Insert(0, t.gameObject.sceneOrder);
                return place;
            }
        }
    }
}
