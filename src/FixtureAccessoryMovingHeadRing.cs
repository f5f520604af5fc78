/*
 * Builds a flat circular mesh for a ring of RGB pixels and recolors its rim vertices from the
 * inherited data buffer. The constructor sizes the buffer to three bytes per pixel and builds the
 * mesh once. UpdateData later maps each pixel index to its arc of the circle, rotated by the start
 * index and mirrored when counterclockwise, and copies the pixel's bytes into the vertex colors.
 */
using UnityEngine;

public class FixtureAccessoryMovingHeadRing : ObjectMatrix
{
    Vector3[] vertices;
    int[] triangles;
    Color32[] colors;
    int pixelCount;
    int slicesPerPixel;
    int startPixelIndex;
    bool directionCounterClokwise;
    Mesh mesh;
    public GameObject prefab;
    float radius = 0.8f;

    public FixtureAccessoryMovingHeadRing(GameObject prefab, int pixelCount, int startPixelIndex, bool directionCounterClokwise)
    {
        this.prefab = prefab;
        // Only pixel counts from 1 to 128 are accepted; any other count leaves the buffer
        // unresized and creates no mesh.
        if (pixelCount >= 1 && pixelCount <= 128)
        {
            // Calculate the number of slices per pixel to ensure at least 10 vertices in total
            double raw = 10f / pixelCount;
            if (raw < 1) raw = 1;
            // At least ten rim vertices keep the circle round: 3 pixels give ceil(3.33) = 4 slices
            // each, so 12 rim vertices, while 20 pixels give 0.5, which is raised to 1.
            this.slicesPerPixel = (int)System.Math.Ceiling(raw);
            this.pixelCount = pixelCount;
            this.startPixelIndex = startPixelIndex;
            this.directionCounterClokwise = directionCounterClokwise;
            System.Array.Resize(ref this.data, this.pixelCount * 3);
            CreateCircle();
        }
    }

    void CreateCircle()
    {
        mesh = new Mesh();

        int totalVertices = pixelCount * slicesPerPixel;
        // Index 0 is the center, so rim vertex i is stored at i + 1, and each triangle fans from
        // the center to two neighbouring rim vertices.
        vertices = new Vector3[totalVertices + 1];
        triangles = new int[totalVertices * 3];
        colors = new Color32[vertices.Length];

        vertices[0] = Vector3.zero; // Center vertex

        for (int i = 0; i < totalVertices; i++)
        {
            float angle = i * Mathf.PI * 2f / totalVertices;
            vertices[i + 1] = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
        }

        for (int i = 0; i < totalVertices; i++)
        {
            // Wrapping to 0 makes the last triangle close back onto the first rim vertex.
            int nextVertexIndex = (i + 1) % totalVertices;

            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = nextVertexIndex + 1;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors32 = colors;

        prefab.AddComponent<MeshFilter>().mesh = mesh;
        MeshRenderer meshRenderer = prefab.AddComponent<MeshRenderer>();
        Shader vertexColorShader = Shader.Find("Custom/VertexColorShader");
        if (vertexColorShader != null)
        {
            meshRenderer.material = new Material(vertexColorShader);
        }
    }
    /// <summary>
    /// Each pixel handled in this call picks a block of slicesPerPixel consecutive rim vertices,
    /// and all of them take that pixel's three bytes.
    /// </summary>
    public override void UpdateData(int position)
    {
        for (int i = position; i < position + PIXEL_DATA_SIZE && i < colors.Length && i * 3 < data.Length; i++)
        {
            int dataIndex = i * 3;
            // Calculate the starting vertex and index for this pixel
            int vertexIndex; 
            int sliceIndex;
            
            if (!directionCounterClokwise)
            {
                // With 8 pixels and start 0, pixel 0 maps to slice 1 clockwise and to slice 7
                // counterclockwise; adding pixelCount offsets the negative difference when i is
                // below the start index.
                sliceIndex = (pixelCount + (i - startPixelIndex + 1)) % pixelCount;
            }
            else
            {
                sliceIndex = (pixelCount + (pixelCount - (i - startPixelIndex + 1))) % pixelCount;
            }
            
            // The +1 skips the center vertex.
            vertexIndex = (sliceIndex * slicesPerPixel) + 1;
            for (int j = 0; j < slicesPerPixel; j++)
            {
                colors[vertexIndex].r = data[dataIndex];
                colors[vertexIndex].g = data[dataIndex + 1];
                colors[vertexIndex].b = data[dataIndex + 2];
                vertexIndex++;
            }
        }

        // Unity copies the array when it is assigned to the mesh, so the edited colors only show
        // after this assignment.
        mesh.colors32 = colors;
    }

}
