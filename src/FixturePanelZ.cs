/*
 * Builds an LED panel of cube pixels laid out like a flat panel, except each cube is shrunk by a
 * pixel-size percentage and given depth equal to its scaled width. The constructor creates a full
 * cols × rows grid unless a custom pixel matrix is used. In that case AddMappedPixels adds one
 * cube per grid coordinate. Both paths append to cubes and to data together, three bytes per cube,
 * so pixel p reads data[p*3] to data[p*3+2]. UpdateData turns those bytes into material colours
 * without dimming.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixturePanelZ : ObjectMatrix
{
    private VisualizerGlobals vg;
    private int colCount;
    private int rowCount;
    private bool invertHorizontal;
    private bool invertVertical;
    private bool useCustomPixelMatrix;
    /// <summary>
    /// Percentage of each cell that a cube fills; at 100 neighbouring cubes touch.
    /// </summary>
    private int pixelSize;
    private GameObject prefab;
    private List<MeshRenderer> cubes = new List<MeshRenderer>();

    public FixturePanelZ(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int pixelSize, bool useCustomPixelMatrix)
    {
        colCount = cols;
        rowCount = rows;
        this.vg = vg;
        this.invertHorizontal = invertHorizontal;
        this.invertVertical = invertVertical;
        this.useCustomPixelMatrix = useCustomPixelMatrix;
        this.prefab = prefab;
        this.pixelSize = pixelSize;
        // Without a custom matrix the full grid is built now; otherwise pixels come only from
        // AddMappedPixels.
        if (!useCustomPixelMatrix)
            CreateAllPixels();
    }

    private void CreateAllPixels()
    {
        Transform panel = prefab.transform;
        System.Array.Resize(ref data, (colCount * rowCount) * 3);

        // Cell size and first-cell centre: Y scale 1 with 4 rows gives height 0.25 and start
        // 0.375, so the rows sit at 0.375, 0.125, -0.125 and -0.375, mirrored when vSign is -1.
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

        for (int j = 0; j < rowCount; j = j + 1)
        {
            for (int i = 0; i < colCount; i = i + 1)
            {

                var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

                // Set before parenting, so this is a world position that the parent assignment
                // keeps while converting it to the prefab's local space.
                cube.transform.localPosition = new Vector3(
                    -((i * width - positionXStart) * hSign),
                    -((j * height - positionYStart) * vSign),
                    0f
                );

                // pixelSize 80 with width 0.5 gives a cube 0.4 wide and 0.4 deep; depth follows
                // width, not the prefab's Z scale.
                cube.transform.localScale = new Vector3(width * (pixelSize / 100f), height * (pixelSize / 100f), width * (pixelSize / 100f));

                cube.transform.parent = panel;

                MeshRenderer cube_mr = cube.GetComponent<MeshRenderer>();


                cube_mr.materials = vg.emiterMaterialArray;


                cubes.Add(cube_mr);

            }
        }

    }

    public override void AddMappedPixels(List<XY> xyList)
    {

        if (xyList.Count > 0)
        {

            int positionInDataArray;

            Transform panel = prefab.transform;
            // Appends after the existing bytes; an empty list leaves data and cubes untouched.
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

                var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

                // Same centring as the full grid, shifted by the prefab's localPosition and placed
                // at its Z.
                cube.transform.localPosition = new Vector3(
                    -((xy.x * width - positionXStart) * hSign) + panel.localPosition.x,
                    -((xy.y * height - positionYStart) * vSign) + panel.localPosition.y,
                    panel.localPosition.z
                );

                cube.transform.localScale = new Vector3(width * (pixelSize / 100f), height * (pixelSize / 100f), width * (pixelSize / 100f));

                cube.transform.parent = panel;


                MeshRenderer cube_mr = cube.GetComponent<MeshRenderer>();


                cube_mr.materials = vg.emiterMaterialArray;


                // Added after existing cubes, so the data offset of a mapped pixel is its index in
                // this list times three.
                cubes.Add(cube_mr);

            }

        }

    }

    public override void UpdateData(int position)
    {

        // Processes up to PIXEL_DATA_SIZE pixels from position and stops at the last cube.
        for (int p = position; p < position + PIXEL_DATA_SIZE && p < cubes.Count; p = p + 1)
        {

            var i = p * 3;

            var red = data[i];
            var green = data[i + 1];
            var blue = data[i + 2];

            float nRed = ((float)red / 255);
            float nGreen = ((float)green / 255);
            float nBlue = ((float)blue / 255);

            Color desiredColor = new Color(nRed, nGreen, nBlue);

            cubes[p].material.color = desiredColor;

        }

    }
}
