/*
 * Gives a skinned mesh a second UV channel projected from above: each vertex's x and z become its
 * uv2, so a vertex at (1.5, 2, -3) gets (1.5, -3). The mesh is copied first and the copy is
 * assigned back, so other renderers sharing the original mesh keep it unchanged.
 */
using UnityEngine;

public class UV2Setter : MonoBehaviour 
{
    public SkinnedMeshRenderer SkinnedMeshRenderer;

    // Use this for initialization
    void Start () 
    {
        if (SkinnedMeshRenderer == null)
        {
            SkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        Mesh mesh = SkinnedMeshRenderer.sharedMesh;
        mesh = Instantiate(mesh);
        mesh.MarkDynamic();
        Vector3[] vertices = mesh.vertices;
        Vector2[] uv2 = new Vector2[vertices.Length];
        for (int i = 0; i < uv2.Length; i++)
        {
            uv2[i] = new Vector2(vertices[i].x, vertices[i].z);
        }
        mesh.uv2 = uv2;

        SkinnedMeshRenderer.sharedMesh = mesh;
    }	
}
