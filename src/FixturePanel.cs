/*
 * Builds a rectangular LED panel whose cube pixels fill the prefab's scale, and colours them from
 * the shared byte buffer. The constructor either lays out a full cols × rows grid or, with a
 * custom pixel matrix, creates nothing and leaves AddMappedPixels to add one cube per given grid
 * coordinate. In both paths planes and data grow together, so pixel p reads data[p*3] to
 * data[p*3+2]. UpdateData copies those bytes into each cube's material colour without dimming.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixturePanel : ObjectMatrix
{
    private VisualizerGlobals vg;
    private int colCount;
    private int rowCount;
    private bool invertHorizontal;
    private bool invertVertical;
    private bool useCustomPixelMatrix;
    private GameObject prefab;
    private List<MeshRenderer> planes = new List<MeshRenderer>();

    public FixturePanel(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, bool useCustomPixelMatrix)
    {
        colCount = cols;
        rowCount = rows;
        this.vg = vg;
        this.invertHorizontal = invertHorizontal;
        this.invertVertical = invertVertical;
        this.useCustomPixelMatrix = useCustomPixelMatrix;
        this.prefab = prefab;

        // With a custom matrix the pixels come only from AddMappedPixels, and data is not resized
        // here.
        if (!useCustomPixelMatrix)
            CreateAllPixels();
    }

    private void CreateAllPixels()
    {
        Transform panel = prefab.transform;
        System.Array.Resize(ref data, (colCount * rowCount) * 3);

        // One cell per column and per row across the prefab's scale.
        float width = panel.localScale.x / colCount;
        float height = panel.localScale.y / rowCount;

        // Centre of the first cell, measured from the panel centre: X scale 2 with 4 columns gives
        // width 0.5 and start 0.75, so the columns sit at 0.75, 0.25, -0.25 and -0.75.
        float positionXStart = panel.localScale.x / 2f - panel.localScale.x / colCount / 2f;
        float positionYStart = panel.localScale.y / 2f - panel.localScale.y / rowCount / 2f;

        int hSign = 1;
        int vSign = 1;

        if (invertHorizontal)
        {
            hSign = -1;
        }

        if (invertVertical)
        {
            vSign = -1;
        }

        for (int j = 0; j < rowCount; j = j + 1)
        {
            for (int i = 0; i < colCount; i = i + 1)
            {
                
                var panelCube = GameObject.CreatePrimitive(PrimitiveType.Cube);

                // Set before parenting, so these are world values; assigning the parent keeps that
                // placement and converts it into the prefab's local space.
                panelCube.transform.localPosition = new Vector3(
                    -((i * width - positionXStart) * hSign),
                    -((j * height - positionYStart)* vSign),
                    0f
                );
                
                panelCube.transform.localScale = new Vector3(width, height, 0.1f);

                panelCube.transform.parent = panel;
                

                MeshRenderer panelMeshRenderer = panelCube.GetComponent<MeshRenderer>();
                

                panelMeshRenderer.materials = vg.emiterMaterialArray;
                

                planes.Add(panelMeshRenderer);

            }
        }

    }

    public override void AddMappedPixels(List<XY> xyList)
    {

        if (xyList.Count > 0)
        {

            int positionInDataArray;

            Transform panel = prefab.transform;
            // New pixels are appended after whatever the buffer already holds, three bytes each.
            positionInDataArray = data.Length;

            System.Array.Resize(ref data, positionInDataArray + xyList.Count * 3);

            float width = panel.localScale.x / colCount;
            float height = panel.localScale.y / rowCount;

            float positionXStart = panel.localScale.x / 2f - panel.localScale.x / colCount / 2f;
            float positionYStart = panel.localScale.y / 2f - panel.localScale.y / rowCount / 2f;

            int hSign = 1;
            int vSign = 1;

            if (invertHorizontal)
            {
                hSign = -1;
            }

            if (invertVertical)
            {
                vSign = -1;
            }

            foreach (XY xy in xyList)
            {

                var panelCube = GameObject.CreatePrimitive(PrimitiveType.Cube);

                // Coordinates use the same cell size and centring as the full grid, then are
                // offset by the prefab's localPosition.
                panelCube.transform.localPosition = new Vector3(
                    -((xy.x * width - positionXStart) * hSign) + panel.localPosition.x,
                    -((xy.y * height - positionYStart) * vSign) + panel.localPosition.y,
                    panel.localPosition.z
                );
                
                // Depth is a tenth of the prefab's Z scale.
                panelCube.transform.localScale = new Vector3(width, height, panel.localScale.z * 0.1f);

                panelCube.transform.parent = panel;
                

                MeshRenderer panelMeshRenderer = panelCube.GetComponent<MeshRenderer>();
                

                panelMeshRenderer.materials = vg.emiterMaterialArray;
                

                // Appended after the existing pixels, so repeated calls keep extending the same
                // index sequence into data.
                planes.Add(panelMeshRenderer);

            }

        }

    }

    public override void UpdateData(int position)
    {

        // Processes up to PIXEL_DATA_SIZE pixels from position and stops at the last cube.
        for (int p = position; p < position + PIXEL_DATA_SIZE && p < planes.Count; p = p + 1)
        {

            var i = p * 3;

            var red = data[i];
            var green = data[i + 1];
            var blue = data[i + 2];

            float nRed = ((float)red / 255);
            float nGreen = ((float)green / 255);
            float nBlue = ((float)blue / 255);

            Color desiredColor = new Color(nRed, nGreen, nBlue);
            planes[p].material.color = desiredColor;

        }

    }
}
