// Stand-in for UnityEngine.UI.ScrollRect (Unity cannot run here): as in Unity, a drag puts the content where it was
// when the drag began, moved by the pointer's offset from where it began (the same event passed twice moves it
// once); the content's speed is measured while dragged and, with inertia, carries on after release and slows
// down by decelerationRate per second. Content out of its bounds springs back once released (Unity's default
// Elastic movement; Unrestricted content stays where it is left), where a content narrower than the view keeps its
// pivot's place in it. A horizontal scrollbar, if set, follows the content and moves it when its value is changed.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic }

        public MovementType movementType = MovementType.Elastic;
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float elasticity = 0.1f;
        public Scrollbar horizontalScrollbar;

        [NonSerialized]
        private bool dragging;
        [NonSerialized]
        private Vector3 lastPosition;
        [NonSerialized]
        private Vector3 contentStart;
        [NonSerialized]
        private Vector2 pointerStart;
        [NonSerialized]
        private float lastBarValue = -1f;

        [field: NonSerialized]
        public Vector2 velocity { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            dragging = true;
            velocity = Vector2.zero;
            pointerStart = eventData.position;
            if (content != null)
            {
                lastPosition = contentStart = content.position;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !isActiveAndEnabled || content == null)
            {
                return;
            }
            Vector2 offset = eventData.position - pointerStart;
            content.position = contentStart + new Vector3(horizontal ? offset.x : 0f, vertical ? offset.y : 0f, 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                Rect view = ViewRect();
                Rect area = content.screenRect;
                float hidden = area.width - view.width;
                if (hidden <= 0f)
                {
                    return view.xMin > area.xMin ? 1f : 0f;
                }
                return (view.xMin - area.xMin) / hidden;
            }
            set
            {
                Rect view = ViewRect();
                Rect area = content.screenRect;
                float hidden = Mathf.Max(0f, area.width - view.width);
                float left = view.xMin - value * hidden;
                content.position += new Vector3(left - area.xMin, 0f, 0f);
            }
        }

        private Rect ViewRect()
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            return view.screenRect;
        }

        /// <summary>How far the content must move to lie within its bounds, as Unity's ScrollRect bounds it.</summary>
        private Vector2 Offset()
        {
            Rect view = ViewRect();
            Rect area = content.screenRect;
            return new Vector2(horizontal ? Offset(area.xMin, area.width, view.xMin, view.width, content.pivot.x) : 0f,
                vertical ? Offset(area.yMin, area.height, view.yMin, view.height, content.pivot.y) : 0f);
        }

        private static float Offset(float min, float size, float viewMin, float viewSize, float pivot)
        {
            if (size < viewSize)
            {
                min -= (viewSize - size) * pivot;
                size = viewSize;
            }
            return min > viewMin ? viewMin - min : min + size < viewMin + viewSize ? viewMin + viewSize - min - size : 0f;
        }

        private void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            float dt = Time.deltaTime;
            if (horizontalScrollbar != null && horizontalScrollbar.value != lastBarValue && lastBarValue >= 0f)
            {
                horizontalNormalizedPosition = horizontalScrollbar.value;
            }
            if (dragging)
            {
                if (dt > 0f)
                {
                    velocity = (Vector2)((content.position - lastPosition) / dt);
                }
            }
            else if (movementType != MovementType.Unrestricted && Offset() != Vector2.zero)
            {
                Vector3 speed = velocity;
                content.position = Vector3.SmoothDamp(content.position, content.position + (Vector3)Offset(), ref speed, elasticity);
                velocity = speed.magnitude < 1f ? Vector2.zero : (Vector2)speed;
            }
            else if (inertia && velocity != Vector2.zero)
            {
                velocity *= (float)Math.Pow(decelerationRate, dt);
                if (velocity.magnitude < 1f)
                {
                    velocity = Vector2.zero;
                }
                content.position += (Vector3)(velocity * dt);
            }
            else
            {
                velocity = Vector2.zero;
            }
            lastPosition = content.position;
            if (horizontalScrollbar != null)
            {
                horizontalScrollbar.value = horizontalNormalizedPosition;
                lastBarValue = horizontalScrollbar.value;
            }
        }
    }
}
