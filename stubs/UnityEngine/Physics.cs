// Stand-in for UnityEngine.Physics and RaycastHit (Unity cannot run here): ray, sphere and box queries over the
// world boxes of the enabled colliders on active objects, filtered by layer mask, nearest first. As in Unity,
// a ray does not hit a collider it starts inside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            return Cast(ray, radius, maxDistance, layerMask).Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<KeyValuePair<float, Collider>> found = new List<KeyValuePair<float, Collider>>();
            foreach (Collider c in Colliders(layerMask))
            {
                float distance = Vector3.Distance(c.bounds.ClosestPoint(position), position);
                if (distance <= radius)
                {
                    found.Add(new KeyValuePair<float, Collider>(distance, c));
                }
            }
            return Nearest(found);
        }

        /// <summary>The box is taken as the axis-aligned box around it when it is turned.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Bounds box = new Bounds(center, Collider.TurnedExtents(orientation, halfExtents) * 2f);
            List<KeyValuePair<float, Collider>> found = new List<KeyValuePair<float, Collider>>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (b.Intersects(box))
                {
                    found.Add(new KeyValuePair<float, Collider>(Vector3.Distance(b.ClosestPoint(center), center), c));
                }
            }
            return Nearest(found);
        }

        /// <summary>Every collider the ray hits within maxDistance, nearest first.</summary>
        internal static List<RaycastHit> RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray, 0f, maxDistance, layerMask);
        }

        /// <summary>A sphere swept along the ray: each box grown by the radius is hit by the ray.</summary>
        private static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.Expand(radius * 2f);
                float distance;
                if (b.IntersectRay(ray, out distance) && distance >= 0f && distance <= maxDistance)
                {
                    Vector3 point = ray.GetPoint(distance);
                    hits.Add(new RaycastHit(c, point, Normal(b, point), distance));
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        /// <summary>The outward normal of the face of the box that the point lies on.</summary>
        private static Vector3 Normal(Bounds b, Vector3 point)
        {
            Vector3 local = point - b.center, extents = b.extents;
            float x = extents.x > 0f ? Math.Abs(local.x) / extents.x : 0f;
            float y = extents.y > 0f ? Math.Abs(local.y) / extents.y : 0f;
            float z = extents.z > 0f ? Math.Abs(local.z) / extents.z : 0f;
            if (x >= y && x >= z)
            {
                return new Vector3(Math.Sign(local.x), 0f, 0f);
            }
            if (y >= z)
            {
                return new Vector3(0f, Math.Sign(local.y), 0f);
            }
            return new Vector3(0f, 0f, Math.Sign(local.z));
        }

        /// <summary>The enabled colliders on active scene objects whose layer is in the mask.</summary>
        internal static List<Collider> Colliders(int layerMask)
        {
            List<Collider> found = Collider.made.Active();
            found.RemoveAll(c => !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0);
            return found;
        }

        private static Collider[] Nearest(List<KeyValuePair<float, Collider>> found)
        {
            return found.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToArray();
        }
    }

    public struct RaycastHit
    {
        private Collider hitCollider;
        private Vector3 hitPoint;
        private Vector3 hitNormal;
        private float hitDistance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Collider collider
        {
            get { return hitCollider; }
        }

        public Vector3 point
        {
            get { return hitPoint; }
            set { hitPoint = value; }
        }

        public Vector3 normal
        {
            get { return hitNormal; }
            set { hitNormal = value; }
        }

        public float distance
        {
            get { return hitDistance; }
            set { hitDistance = value; }
        }

        /// <summary>The transform of the collider's rigidbody if it has one, else of the collider, as in Unity.</summary>
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                {
                    return null;
                }
                Rigidbody body = hitCollider.attachedRigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }
}
