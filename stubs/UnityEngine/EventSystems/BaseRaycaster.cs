// Stand-in for UnityEngine.EventSystems.BaseRaycaster and PhysicsRaycaster (Unity cannot run here): what the
// event system asks for the things under the pointer. The physics raycaster casts a ray from its eventCamera
// through the pointer and gives the colliders it hits, nearest first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly SceneComponents<BaseRaycaster> made = new SceneComponents<BaseRaycaster>();

        protected BaseRaycaster()
        {
            made.Add(this);
        }

        public abstract Camera eventCamera { get; }

        /// <summary>Hits of a raycaster with a higher priority come first.</summary>
        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }

        /// <summary>Appends what is under the pointer, the front-most first.</summary>
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        public LayerMask eventMask = -1;

        /// <summary>The camera on this object.</summary>
        public override Camera eventCamera
        {
            get { return GetComponent<Camera>(); }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera camera = eventCamera;
            if (camera == null)
            {
                return;
            }
            Ray ray = camera.ScreenPointToRay(eventData.position);
            float distance = camera.farClipPlane - camera.nearClipPlane;
            foreach (RaycastHit hit in Physics.RaycastAll(ray, distance, eventMask))
            {
                RaycastResult result = new RaycastResult();
                result.gameObject = hit.collider.gameObject;
                result.distance = hit.distance;
                result.worldPosition = hit.point;
                result.worldNormal = hit.normal;
                result.screenPosition = eventData.position;
                resultAppendList.Add(result);
            }
        }
    }
}
