// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity cannot run here): the UI of its canvas under the
// pointer, the front-most first: the graphics with raycastTarget on whose RectTransform's screen rectangle
// holds the pointer, a later sibling or a deeper child in front. A nested canvas that is disabled hides its
// part; one with its own raycaster answers for itself.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>None: the canvas is on the screen.</summary>
        public override Camera eventCamera
        {
            get { return null; }
        }

        /// <summary>The canvas's sortingOrder, as for a screen canvas in Unity.</summary>
        public override int sortOrderPriority
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                return canvas != null ? canvas.sortingOrder : base.sortOrderPriority;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.enabled)
            {
                return;
            }
            List<RaycastResult> hits = new List<RaycastResult>();
            Collect(transform, eventData.position, hits);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        private void Collect(Transform t, Vector2 point, List<RaycastResult> hits)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            if (t != transform)
            {
                Canvas nested = go.GetComponent<Canvas>();
                GraphicRaycaster own = go.GetComponent<GraphicRaycaster>();
                if ((nested != null && !nested.enabled) || (own != null && own.enabled))
                {
                    return;
                }
            }
            RectTransform rect = t as RectTransform;
            if (rect != null && rect.screenRect.Contains(point))
            {
                foreach (Graphic graphic in go.GetComponents<Graphic>())
                {
                    if (graphic.enabled && graphic.raycastTarget)
                    {
                        RaycastResult result = new RaycastResult();
                        result.gameObject = go;
                        result.worldPosition = new Vector3(point.x, point.y, rect.position.z);
                        result.screenPosition = point;
                        hits.Add(result);
                        break;
                    }
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, point, hits);
            }
        }
    }
}
