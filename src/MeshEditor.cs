/*
 * Edits a mesh from the Inspector. Two bool fields act as one-shot buttons polled each frame: one
 * copies the current mesh's vertices, UVs and triangles into the public arrays, and the other
 * writes those arrays back and recomputes normals and bounds.
 */
using UnityEngine;

public class MeshEditor : MonoBehaviour
{
    public int[] newTriangles = new int[] { 0, 1, 2 };
    public Vector3[] newVertices;
    public Vector2[] newUV;

    public bool showMesh = false;
    public bool updataMesh = false;

    MeshFilter mf { get { return GetComponent<MeshFilter>(); } }

    [ContextMenu("UpdateMesh")]
    void UpdateMesh()
    {
        Mesh mesh = mf.mesh;
        mesh.Clear();
        mesh.vertices = newVertices;
        mesh.uv = newUV;
        // Triangles are set after vertices because every index must be below newVertices.Length.
        // The default {0, 1, 2} needs at least three vertices, and newUV should match the vertex
        // count.
        mesh.triangles = newTriangles;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (updataMesh)
        {
            updataMesh = false;
            UpdateMesh();
        }
        if (showMesh)
        {
            showMesh = false;
            Mesh mesh = mf.mesh;
            newVertices = mesh.vertices;
            newUV = mesh.uv;

            newTriangles = mesh.triangles;
        }
    }
}
