// Stand-in for UnityEngine.Mesh and MeshFilter (Unity cannot run here): a mesh keeps the arrays it is given;
// reading a filter's `mesh` gives the filter its own copy of the shared mesh, as in Unity.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];

        public Mesh()
        {
            name = "";
        }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized]
        private Mesh ownCopy;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                    ownCopy = sharedMesh;
                }
                if (!ReferenceEquals(sharedMesh, ownCopy))
                {
                    ownCopy = Instantiate(sharedMesh);
                    ownCopy.name = sharedMesh.name + " Instance";
                    sharedMesh = ownCopy;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
