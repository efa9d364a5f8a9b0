// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity cannot run here): keeps the state the game sets and
// reads. Reading `material` or `materials` gives the renderer its own copy of a shared material, as in Unity;
// bounds come from the object's transform, or from its MeshFilter's vertices when it has any.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds one array of materials; reading material or materials replaces each non-null shared
    /// entry with a copy the first time and remembers that copy, so later reads return the same
    /// instance until a material this renderer did not copy is put in that slot.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        [NonSerialized]
        private List<Material> ownCopies = new List<Material>();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return shared.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[shared.Length];
                for (int i = 0; i < shared.Length; i++)
                {
                    result[i] = OwnCopy(i);
                }
                return result;
            }
            set { sharedMaterials = value; }
        }

        private Material OwnCopy(int index)
        {
            Material m = shared[index];
            if (m == null || ownCopies.Contains(m))
            {
                return m;
            }
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            ownCopies.Add(copy);
            shared[index] = copy;
            return copy;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null || mesh.vertices.Length == 0)
                {
                    Vector3 scale = transform.lossyScale;
                    return new Bounds(transform.position, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
                }
                Bounds result = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
                foreach (Vector3 vertex in mesh.vertices)
                {
                    result.Encapsulate(transform.TransformPoint(vertex));
                }
                return result;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
