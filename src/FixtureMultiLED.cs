/*
 * Builds a flat LED panel of square or round pixels scaled to fit a unit square, plus one spot
 * light that shows the average pixel colour. The constructor resizes the child cube named Cube to
 * the grid and creates the pixels under the prefab in row-major order, so pixel p maps to
 * data[p*3] to data[p*3+2]. It then creates the spot, under this prefab or under another fixture's
 * prefab. UpdateData colours each pixel from the byte buffer without dimming and recomputes the
 * spot colour. AttachAccessory places a separate object on the cube, sized by percentages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixtureMultiLED : ObjectMatrix
{
    private VisualizerGlobals vg;
    private int colCount;
    private int rowCount;
    private bool invertHorizontal;
    private bool invertVertical;
    private bool roundPixels;
    private GameObject prefab;
    private Light singleLight;
    /// <summary>
    /// Renderer of the child named Cube; its transform is resized to the grid and becomes the
    /// parent for accessories.
    /// </summary>
    private MeshRenderer parentCube;
    private List<MeshRenderer> planes = new List<MeshRenderer>();

    public FixtureMultiLED(GameObject prefab, FixtureMultiLED lightParent, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, bool roundPixels, int openingAngle, byte distance, byte intensity)
    {
        colCount = cols;
        rowCount = rows;
        this.vg = vg;
        this.invertHorizontal = invertHorizontal;
        this.invertVertical = invertVertical;
        this.roundPixels = roundPixels;
        this.prefab = prefab;

        parentCube = prefab.GetComponentInChildren<Transform>().Find("Cube").GetComponent<MeshRenderer>();

        CreateAllPixels();

        GameObject tmp_light = new GameObject();

        // With a lightParent, the spot is placed under that fixture's prefab instead of this one.
        if (lightParent == null)
        {
            tmp_light.transform.parent = prefab.transform;
        } else
        {
            tmp_light.transform.parent = lightParent.prefab.transform;
        }

        singleLight = tmp_light.AddComponent<Light>();
        singleLight.enabled = false;
        singleLight.type = LightType.Spot;

        tmp_light.AddComponent<VLB.VolumetricLightBeam>();

        vg.StandarizeSpot(singleLight, distance, intensity, false);
        singleLight.spotAngle = openingAngle / 10f;

        singleLight.color = new Color(0f, 0f, 0f);

        // Set after parenting, so this offset is in the chosen parent prefab's local space.
        tmp_light.transform.localPosition = new Vector3(0f, -0.05f, -0.1f);

    }

    private void CreateAllPixels()
    {
        Transform panel = prefab.transform;

        System.Array.Resize(ref data, (colCount * rowCount) * 3);

        float size;

        // Pixel edge length chosen so the longer side of the grid spans 1: 4 columns and 2 rows
        // give size 0.25 and a Cube scaled to 1 × 0.5.
        size = Math.Min(1f / colCount, 1f / rowCount);    

        // Half the grid span minus half a pixel, used to centre the pixels: with 4 columns and
        // size 0.25 the X value is 0.375, so after negation the columns sit at 0.375, 0.125,
        // -0.125 and -0.375.
        float yPositionMultiplier = (((float)(rowCount) * size / 2f) - size / 2f);
        float xPositionMultiplier = (((float)(colCount) * size / 2f) - size / 2f);

        parentCube.transform.localScale = new Vector3(size * colCount, size * rowCount, 0.1f);
        
        float pixelSizeMultiplier = 1f;

        if (roundPixels)
        {
            // Round pixels shrink to 90% of the cell, which leaves a gap between discs.
            pixelSizeMultiplier = 0.9f;
        }

        for (int j = 0; j < rowCount; j = j + 1)
        {

            for (int i = 0; i < colCount; i = i + 1)
            {

                GameObject cube;

                if (roundPixels)
                {
                    cube = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                }
                else
                { 
                    cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                }

                float verticalMultiplier;

                if (invertVertical)
                {
                    // Inversion counts rows from the other end: with 2 rows, j = 0 takes row index
                    // 1.
                    verticalMultiplier = (((float)rowCount - j - 1) * size) - yPositionMultiplier;
                }
                else
                {
                    verticalMultiplier = ((float)j * size) - yPositionMultiplier;
                }

                float horizontalMultiplier;

                if (invertHorizontal)
                {
                    horizontalMultiplier = (((float)colCount - i - 1) * size) - xPositionMultiplier;
                }
                else
                {
                    horizontalMultiplier = ((float)i * size) - xPositionMultiplier;
                }

                // Position and scale are set before the object has a parent, so they are world
                // values; the parent assignment keeps that world placement and converts it into
                // the prefab's local space.
                cube.transform.localPosition = new Vector3(
                    -horizontalMultiplier,
                    -verticalMultiplier,
                    -0.04f
                );

                // Zero height makes the pixel flat, and the rotation turns that flat face toward
                // local Z.
                cube.transform.localScale = new Vector3(size * pixelSizeMultiplier, 0f, size * pixelSizeMultiplier);
                cube.transform.Rotate(90, 0, 0);

                cube.transform.parent = panel;

                MeshRenderer cubeRenderer = cube.GetComponent<MeshRenderer>();
                cubeRenderer.materials = vg.emiterMaterialArray;

                planes.Add(cubeRenderer);
            }
        }
    }

    public override void UpdateData(int position)
    {

        int p = position;

        int activeLeds = 0;
        float colorRed = 0f;
        float colorGreen = 0f;
        float colorBlue = 0f;

        // Processes up to PIXEL_DATA_SIZE pixels from position and stops at the last pixel.
        while (p < (position + PIXEL_DATA_SIZE) && p < planes.Count)
        {

            var i = p * 3;

            var red = data[i];
            var green = data[i + 1];
            var blue = data[i + 2];

            float nRed = red / 255f;
            float nGreen = green / 255f;
            float nBlue = blue / 255f;

            Color desiredColor = new Color(nRed, nGreen, nBlue);

            planes[p].material.color = desiredColor;

            // Every pixel in the window counts toward the average, black ones included: (255,0,0)
            // and (0,0,0) give a spot colour of (0.5,0,0).
            colorRed += nRed;
            colorGreen += nGreen;
            colorBlue += nBlue;

            p++;
            activeLeds++;
        }

        // activeLeds is zero only when position is at or past the last pixel; in that case the
        // spot is switched off.
        if (activeLeds > 0)
        {
            colorRed = colorRed / activeLeds;
            colorGreen = colorGreen / activeLeds;
            colorBlue = colorBlue / activeLeds;

            singleLight.color = new Color(colorRed, colorGreen, colorBlue);
            singleLight.enabled = true;
        }
        else
        {
            singleLight.enabled = false;
        }

    }

    internal void AttachAccessory(GameObject clone, bool multiLEDDirection, int accessoryWidth, int accessoryHeight)
    {
        // Passing false keeps the clone's local values, which the next lines then overwrite
        // relative to the cube.
        clone.transform.SetParent(parentCube.transform, false);
        // Reuses the cube's own localPosition X and Y and puts the clone at depth 0.65 in the
        // cube's space.
        clone.transform.localPosition = new Vector3(parentCube.transform.localPosition.x, parentCube.transform.localPosition.y, 0.65f);

        if (multiLEDDirection)
        {
            clone.transform.Rotate(new Vector3(0, 0, 90));
        }

        // Width and height are percentages: 150 and 50 give scales of 1.5 and 0.5.
        clone.transform.localScale = new Vector3(1 * (accessoryWidth / 100f), 1 * (accessoryHeight / 100f), 1);
    }
}
