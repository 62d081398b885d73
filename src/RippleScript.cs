/*
 * Runs a two-buffer integer wave simulation over a grid of cols by rows cells and shows it by
 * raising the vertices of this object's mesh. Awake maps each grid point to the mesh vertex on it.
 * Clicks via checkInput and world points via forceInput become grid cells through the raycast's
 * texture coordinate, and splashAtPoint stamps them. Each LateUpdate steps the wave from one
 * buffer into the other, alternating roles, then rebuilds vertex heights from the newer one.
 * CreateMesh, run from the inspector's Generate Mesh menu, makes a grid laid out the way Awake
 * expects.
 */
using UnityEngine;

public class RippleScript : MonoBehaviour {
    /// <summary>
    /// Both buffers hold one cell per grid point at index y*(cols+1)+x. Each step reads one and
    /// overwrites the other, whose old contents serve as the state two steps back.
    /// </summary>
    private int[] buffer1;
    private int[] buffer2;
    /// <summary>
    /// Maps a grid index to the mesh vertex at that point.
    /// </summary>
    private int[] vertexIndices;

    private Mesh mesh;
    private Vector3[] vertices;
    public float dampner = 0.999f;
    public float maxWaveHeight = 2.0f;
    public int splashForce = 1000;
    private bool swapMe = true;

    public int cols = 128;
    public int rows = 128;
    
    private int widthSegments = 1;
    private int lengthSegments = 1;
    private float width = 10.0f;
    private float length = 10.0f;
    private Vector2 anchorOffset = Vector2.zero;

    
    void Awake()
    {
        MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
        // MeshFilter.mesh gives this object its own mesh instance, so the shared asset is
        // untouched. The mesh must have exactly (cols+1)*(rows+1) vertices on an even x-z grid,
        // since the buffers are sized by vertex count but indexed by grid position.
        mesh = filter.mesh;
        vertices = mesh.vertices;

        buffer1 = new int[vertices.Length];
        buffer2 = new int[vertices.Length];

        Bounds bounds = mesh.bounds;
        float realGridCellWidth = (bounds.max.x - bounds.min.x) / cols;
        float realGridCellHeight = (bounds.max.z - bounds.min.z) / rows;
        vertexIndices = new int[vertices.Length];

        int i = 0;
        for (i = 0; i < vertices.Length; i++)
        {
            vertexIndices[i] = -1;
            buffer1[i] = 0;
            buffer2[i] = 0;
        }

        for (i = 0; i < vertices.Length; i++)
        {
            float tempX = (vertices[i].x - bounds.min.x) / realGridCellWidth;
            float tempY = (vertices[i].z - bounds.min.z) / realGridCellHeight;
            // Adding 0.5 and truncating rounds to the nearest grid index. With cell width 10/128,
            // a vertex 2.5 past min x on the first row gives 32.5, so index 32.
            float index = tempY * (cols + 1) + tempX + 0.5f;

            // Two vertices on one grid point print smash and the later one wins. Every grid point
            // needs a vertex, because LateUpdate indexes the mesh through this map.
            if (vertexIndices[(int)index] >= 0)
            {
                print("smash");
            }

            vertexIndices[(int)index] = i;
        }
    }

    void splashAtPoint(int x, int y)
    {
        // Writes a 3x3 block, so a point on the border is moved in to 1..cols-1 and 1..rows-1.
        x = Mathf.Clamp(x, 1, cols - 1);
        y = Mathf.Clamp(y, 1, rows - 1);
        int index = y * (cols + 1) + x;
        // The splash always goes into buffer1, whichever buffer is the source on the next step.
        buffer1[index] = splashForce;

        buffer1[index - 1] = splashForce;
        buffer1[index + 1] = splashForce;

        buffer1[index + (cols + 1)] = splashForce;
        buffer1[index + (cols + 1) + 1] = splashForce;
        buffer1[index + (cols + 1) - 1] = splashForce;

        buffer1[index - (cols + 1)] = splashForce;
        buffer1[index - (cols + 1) + 1] = splashForce;
        buffer1[index - (cols + 1) - 1] = splashForce;

    }

    void LateUpdate()
    {
        checkInput();
        int[] currentBuffer;
        // With swapMe true, buffer1 is the source and buffer2 receives the new state; then the
        // roles flip, so nothing is copied.
        if (swapMe)
        {
            processRipples(buffer1, buffer2);
            currentBuffer = buffer2;
        }
        else
        {
            processRipples(buffer2, buffer1);
            currentBuffer = buffer1;
        }
        swapMe = !swapMe;

        // Heights are rebuilt from the rest positions each frame, so they never build up. A cell
        // at 500 with splashForce 1000 and maxWaveHeight 2 raises its vertex by 1.
        Vector3[] newVertices = new Vector3[vertices.Length];
        for (int i = 0; i < currentBuffer.Length; i++)
        {
            int index = vertexIndices[i];
            newVertices[index] = vertices[index];
            newVertices[index].y += (currentBuffer[i] * 1.0f / splashForce) * maxWaveHeight;
        }
        mesh.vertices = newVertices;
    }

    void checkInput()
    {
        RaycastHit hit;
        // This runs on every frame the left button is held, not only on the press.
        if (Input.GetMouseButton(0))
        {
            // textureCoord comes from whichever collider the ray hits first, and it is only
            // meaningful on a MeshCollider.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Bounds bounds = mesh.bounds;
                float realGridCellWidth = (bounds.max.x - bounds.min.x) / cols;
                float realGridCellHeight = (bounds.max.z - bounds.min.z) / rows;

                // Measured from the min edge, as the grid and the uv run. textureCoord.x 0.25 on a
                // 10-wide mesh gives 2.5, which is column 32 with cols 128.
                float x = (bounds.max.x - bounds.min.x) * hit.textureCoord.x;
                float z = (bounds.max.z - bounds.min.z) * hit.textureCoord.y;

                float indexX = x / realGridCellWidth;
                float indexY = z / realGridCellHeight;

                splashAtPoint((int)indexX, (int)indexY);
            }
        }
    }

    public void forceInput(Vector2 point) {
        RaycastHit hit;
        // The world point is projected to the screen and cast back from the main camera, so it
        // maps the same way a click at that spot would.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(point));

        if (Physics.Raycast(ray, out hit)) {
            Bounds bounds = mesh.bounds;
            float realGridCellWidth = (bounds.max.x - bounds.min.x) / cols;
            float realGridCellHeight = (bounds.max.z - bounds.min.z) / rows;

            float x = (bounds.max.x - bounds.min.x) * hit.textureCoord.x;
            float z = (bounds.max.z - bounds.min.z) * hit.textureCoord.y;

            float indexX = x / realGridCellWidth;
            float indexY = z / realGridCellHeight;

            splashAtPoint((int)indexX, (int)indexY);
        }
    }

    void processRipples(int[] source, int[] dest)
    {
        int x = 0;
        int y = 0;
        int index = 0;
        // Only rows 1..rows-1 and columns 1..cols-1 are updated. The border cells are never
        // written here.
        for (y = 1; y < rows; y++)
        {
            for (x = 1; x < cols; x++)
            {
                // Each new value is half the sum of the four neighbours in source, minus this
                // cell's value from two steps ago, still held in dest. Neighbours 1000, 1000, 0, 0
                // with an old 0 give 1000, damped to 999.
                index = y * (cols + 1) + x;
                dest[index] = ((source[index - 1] +
                source[index + 1] +
                source[index - (cols + 1)] +
                source[index + (cols + 1)]) >> 1) - dest[index];

                // The int cast truncates toward zero, so small values die out: 1 times 0.999
                // becomes 0.
                dest[index] = (int)(dest[index] * dampner);
            }
        }
    }

    Mesh CreateMesh()
    {
        // The grid is always width by length, 10 by 10 units, centred on the origin less
        // anchorOffset; cols and rows change only its resolution.
        widthSegments = cols;
        lengthSegments = rows;

        Mesh mesh = new Mesh();
        mesh.name += "[" + cols + "x" + rows + "]";

        int hCount2 = widthSegments + 1;
        int vCount2 = lengthSegments + 1;
        // cols and rows of 128 give 129*129 = 16641 vertices and 98304 triangle indices.
        int numTriangles = widthSegments * lengthSegments * 6;                    // 가로 * 세로 * 삼각형 2개 (= 사각형)
        int numVertices = hCount2 * vCount2;                                            // 가로 정점 갯수 * 세로 정점 갯수

        Vector3[] vertices = new Vector3[numVertices];                            // 놓인 각 정점의 좌표
        Vector2[] uvs = new Vector2[numVertices];
        int[] triangles = new int[numTriangles];
        int index = 0;                                                                                    // 생성 시 진행(?) 인덱스

        float uvFactorX = 1.0f/widthSegments;
        float uvFactorY = 1.0f/lengthSegments;
        float scaleX = width/widthSegments;
        float scaleZ = length/lengthSegments;

        // Vertices go row by row along z, hCount2 per row, the order Awake's grid index expects,
        // with uv running 0 to 1 across the grid.
        for (float z = 0.0f; z < vCount2; z++)
        {
            for (float x = 0.0f; x < hCount2; x++)
            {
                /*
                    정점 생성
                */
                vertices[index] = new Vector3(x * scaleX - width / 2.0f - anchorOffset.x, 0.0f, z * scaleZ - length / 2.0f - anchorOffset.y);
                uvs[index++] = new Vector2(x * uvFactorX, z * uvFactorY);
            }
        }

        index = 0;

        for (int m = 0; m < lengthSegments; m++)
        {
            for (int n = 0; n < widthSegments; n++)
            {

                /*
                    정점 배치
                    - 삼각형 2개
                */
                triangles[index] = (m * hCount2) + n;                                // 정점 인덱스
                triangles[index + 1] = ((m + 1) * hCount2) + n;                    // 정점 인덱스
                triangles[index + 2] = (m * hCount2) + n + 1;                    // 정점 인덱스

                triangles[index + 3] = ((m + 1) * hCount2) + n;                    // 정점 인덱스
                triangles[index + 4] = ((m + 1) * hCount2) + n + 1;            // 정점 인덱스
                triangles[index + 5] = (m * hCount2) + n + 1;                    // 정점 인덱스

                index += 6;
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();

        return mesh;
    }

    [ContextMenu("Generate Mesh")]
    void GenerateMesh()
    {
        // Awake reads the mesh once at start, so it must be generated with the same cols and rows
        // before play.
        MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
        filter.mesh = CreateMesh();
    }
}
