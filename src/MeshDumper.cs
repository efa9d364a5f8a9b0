/*
 * At start, writes the mesh's vertices, triangle indices, UVs, normals and vertex colours to the
 * console one value per line, with each list preceded by its count. For the second UV set only the
 * count is logged.
 */
using UnityEngine;

public class MeshDumper : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Reading MeshFilter.mesh gives this object its own copy of the shared mesh.
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        Debug.Log("Vertices: " + mesh.vertices.Length);
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            Debug.Log(mesh.vertices[i]);
        }

        Debug.Log("Indices: " + mesh.triangles.Length);
        for (int i = 0; i < mesh.triangles.Length; i++)
        {
            Debug.Log(mesh.triangles[i]);
        }

        Debug.Log("UVs: " + mesh.uv.Length);
        for (int i = 0; i < mesh.uv.Length; i++)
        {
            Debug.Log(mesh.uv[i]);
        }

        Debug.Log("Normals: " + mesh.normals.Length);
        foreach (Vector3 x in mesh.normals)
        {
            Debug.Log(x);
        }

        Debug.Log("Colours: " + mesh.colors32.Length);
        foreach (Color32 x in mesh.colors32)
        {
            Debug.Log(x);
        }

        Debug.Log("UV2s: " + mesh.uv2.Length);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
