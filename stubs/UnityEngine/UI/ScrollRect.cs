// Stand-in for UnityEngine.UI.ScrollRect (Unity cannot run here): a drag moves the content by the pointer's
// movement; the content's speed is measured while dragged and, with inertia, carries on after release and slows
// down by decelerationRate per second. A horizontal scrollbar, if set, follows the content and moves it when its
// value is changed.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public Scrollbar horizontalScrollbar;

        [NonSerialized]
        private bool dragging;
        [NonSerialized]
        private Vector3 lastPosition;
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
            if (content != null)
            {
                lastPosition = content.position;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !isActiveAndEnabled || content == null)
            {
                return;
            }
            Vector2 delta = eventData.delta;
            content.position += new Vector3(horizontal ? delta.x : 0f, vertical ? delta.y : 0f, 0f);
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
