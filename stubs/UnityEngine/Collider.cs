// Stand-in for UnityEngine.Collider and its kinds (Unity cannot run here): box, sphere, capsule and mesh
// colliders and the CharacterController. Each gives its world bounds from its transform: its local shape
// placed, scaled and rotated, and the axis-aligned box around that; physics tests these boxes.
namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly SceneComponents<Collider> made = new SceneComponents<Collider>();

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Collider()
        {
            made.Add(this);
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return BoxBounds(Vector3.zero, Vector3.one);
        }

        /// <summary>The axis-aligned world box around a local box placed by this collider's transform.</summary>
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            return new Bounds(t.TransformPoint(center), TurnedExtents(t.rotation, Vector3.Scale(t.lossyScale, size) * 0.5f) * 2f);
        }

        /// <summary>The half size of the axis-aligned box around a box of the given half size, turned.</summary>
        internal static Vector3 TurnedExtents(Quaternion rotation, Vector3 half)
        {
            Vector3 x = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, half.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, half.z);
            return new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
        }

        /// <summary>A capsule's box: radius across, height along its axis (0 = x, 1 = y, 2 = z).</summary>
        internal Bounds CapsuleBounds(Vector3 center, float radius, float height, int direction)
        {
            float length = Mathf.Max(height, radius * 2f);
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            if (direction == 0)
            {
                size.x = length;
            }
            else if (direction == 2)
            {
                size.z = length;
            }
            else
            {
                size.y = length;
            }
            return BoxBounds(center, size);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return BoxBounds(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            return CapsuleBounds(center, radius, height, direction);
        }
    }

    /// <summary>Its box is the box of the vertices of the MeshFilter's mesh beside it, else a unit box.</summary>
    public class MeshCollider : Collider
    {
        internal override Bounds WorldBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Vector3[] vertices = filter != null && filter.sharedMesh != null ? filter.sharedMesh.vertices : null;
            if (vertices == null || vertices.Length == 0)
            {
                return BoxBounds(Vector3.zero, Vector3.one);
            }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            return BoxBounds((min + max) * 0.5f, max - min);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Bounds WorldBounds()
        {
            return CapsuleBounds(center, radius, height, 1);
        }
    }
}
