/*
 * Fills the shape of the PolygonCollider2D with a flat-coloured mesh. Awake turns the collider's
 * points into vertices at z 0 and takes triangle indices from Triangulator. It gives the
 * MeshRenderer a new Sprites/Default material tinted fillColor, and OnDestroy releases what Awake
 * made. The mesh is built once, so later edits to the collider do not show.
 */
using UnityEngine;

[RequireComponent (typeof(PolygonCollider2D))]
public class RenderScript : MonoBehaviour {
    private MeshRenderer meshRenderer;
    private MeshFilter meshFilter;
    private PolygonCollider2D poly;
    public Color fillColor = new Color(0.074f, 0.09f, 0.14f);

	void Awake () {
        // The RequireComponent attribute does not add a MeshRenderer, so one must already be on
        // the object.
        meshRenderer = GetComponent<MeshRenderer>();
        gameObject.AddComponent<MeshFilter>();
        poly = GetComponent<PolygonCollider2D>();

        meshFilter = GetComponent<MeshFilter>();

        Material mat = new Material(Shader.Find("Sprites/Default"));
        mat.color = fillColor;

        meshRenderer.material = mat;

        Mesh mesh = new Mesh();
        meshFilter.mesh = mesh;
        Triangulator tri = new Triangulator(poly.points);
        int[] triangles = tri.Triangulate();

        Vector3[] vertices = new Vector3[poly.points.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(poly.points[i].x, poly.points[i].y, 0);
        }
        mesh.vertices = vertices;

        // The UVs are the raw local point coordinates, not scaled to 0..1.
        mesh.uv = poly.points;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
	}
    void OnDestroy () {
        // The material and mesh made in Awake are this object's own, so they go with it.
        Destroy (meshRenderer.material);
        Destroy (meshFilter.mesh);
        Destroy (meshRenderer);
        Destroy (meshFilter);
    }
}
