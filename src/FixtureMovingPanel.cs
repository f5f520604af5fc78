/*
 * Builds and drives a moving LED panel. The constructor fills the prefab's HeadLEDs transform with
 * a grid of cube pixels, each with its own spot light in detailed mode, and UpdateData colors
 * those pixels from the RGB bytes held in data. Pixel i uses bytes 3i to 3i+2, and the same index
 * in planes and, in detailed mode, in lights, since both lists are filled in the same row-major
 * loop. Without detailed lights, one shared spot takes the average color of the visible pixels.
 * Pan and tilt turn the Body/Pan and Head/Tilt transforms by differences from the last applied
 * angle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FixtureMovingPanel for type 3 of fixture.
/// </summary>
public class FixtureMovingPanel : ObjectMatrix
{
    /// <summary>
    /// The next larger object that tilt the fixture.
    /// </summary>
    private Transform tilt;

    /// <summary>
    /// The next larger object that pan the fixture.
    /// </summary>
    private Transform pan;

    #region lastRotate
    // save the last rotations to calculate the deltas

    private float lastPanRotate = 0;
    private float lastTiltRotate = 0;

    #endregion

    // local globals
    private VisualizerGlobals localVg;

    /// <summary>
    /// The quantity of columns.
    /// </summary>
    private int colCount;

    /// <summary>
    /// The quantity of rows.
    /// </summary>
    private int rowCount;

    /// <summary>
    /// This indicates if the pixels has a detailed point light or not. 
    /// For now, is used one light for the entire panel due performance.
    /// </summary>
    private bool useDetailedLights;

    /// <summary>
    /// The light to be used in pixels, for now..
    /// </summary>
    private Light singleLight;

    /// <summary>
    /// One renderer per pixel in row-major order, so the index is row * colCount + column.
    /// </summary>
    private List<MeshRenderer> planes = new List<MeshRenderer>();

    /// <summary>
    /// Filled only in detailed mode, one per pixel at the same index as planes; otherwise it stays
    /// empty.
    /// </summary>
    private List<Light> lights = new List<Light>();

    /// <summary>
    /// openingAngle is in tenths of a degree; invertHorizontal and invertVertical mirror the grid
    /// by flipping the sign of the column and row offsets.
    /// </summary>
    public FixtureMovingPanel(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int openingAngle, byte distance, byte intensity, bool detailedLights)
    {

        localVg = vg;

        pan = prefab.GetComponentInChildren<Transform>().Find("Body/Pan");
        tilt = pan.GetComponentInChildren<Transform>().Find("Head/Tilt");
        Transform ledpanel = tilt.GetComponentInChildren<Transform>().Find("HeadLEDs");

        // save  matrix data. 3 bytes per pixel

        System.Array.Resize(ref this.data, cols * rows * 3);

        this.colCount = cols;
        this.rowCount = rows;

        int direction = 1;
        int vDirection = 1;

        if (invertHorizontal)
        {
            direction = -1;
        }
        
        if (invertVertical)
        {
            vDirection = -1;
        }

        // check if will create detailed lights for each pixel or a single one
        this.useDetailedLights = detailedLights;


        // distribute the planes
        float x = 1f / (float)this.colCount * 0.45f;
        // Pixel pitch is 0.45 split across the count, so 10 columns give x = 0.045; each cube is
        // half the pitch wide, which leaves gaps between pixels.
        float y = 1f / (float)this.rowCount * 0.45f;

        float sizeX, sizeY;

        // Both sizeX and sizeY are picked by column count alone; counts outside 3 to 13 use the
        // values for 6 columns.
        switch (this.colCount)
        {
            case 3:
                sizeX = 0.315f;
                sizeY = 0.445f;
                break;
            case 4:
                sizeX = 0.29f;
                sizeY = 0.42f;
                break;
            case 5:
                sizeX = 0.28f;
                sizeY = 0.41f;
                break;
            case 6:
                sizeX = 0.27f;
                sizeY = 0.4f;
                break;
            case 7:
                sizeX = 0.263f;
                sizeY = 0.393f;
                break;
            case 8:
                sizeX = 0.26f;
                sizeY = 0.39f;
                break;
            case 9:
                sizeX = 0.257f;
                sizeY = 0.387f;
                break;
            case 10:
                sizeX = 0.255f;
                sizeY = 0.385f;
                break;
            case 11:
                sizeX = 0.25f;
                sizeY = 0.38f;
                break;
            case 12:
                sizeX = 0.245f;
                sizeY = 0.375f;
                break;
            case 13:
                sizeX = 0.244f;
                sizeY = 0.374f;
                break;                 
            default:
                sizeX = 0.27f;
                sizeY = 0.4f;
                break;
        }


        // These offsets shift the grid relative to the panel's scale; pixel xx then lands at -(xx
        // * x - mLed1) * direction, and rows follow the same pattern with y and mLed2.
        float mLed1 = sizeX - ((ledpanel.localScale.x / colCount) / 2);
        float mLed2 = sizeY - ((ledpanel.localScale.y / rowCount) / 2);

        // All cubes and lights sit under this one holder in HeadLEDs, so the rotation and position
        // given to HeadLEDs at the end carry every pixel together.
        GameObject emptyObject = new GameObject(); // to the cubes, better performance.
        emptyObject.transform.parent = ledpanel;

        for (int yy = 0; yy < this.rowCount; yy++)
        {
            for (int xx = 0; xx < this.colCount; xx++)
            {
                // cube
                GameObject c = GameObject.CreatePrimitive(PrimitiveType.Cube);
                c.transform.parent = emptyObject.transform; // to better performance
                c.transform.localPosition = new Vector3(-((((float)xx * x) - mLed1) * direction), -((((float)yy * y) - mLed2) * vDirection), -0.04f);
                c.transform.localScale = new Vector3(x / 2, y / 2, 0.1f);

                MeshRenderer rend = c.GetComponent<MeshRenderer>();
                // Pixels start hidden and appear in UpdateData once they receive a nonzero
                // channel.
                rend.enabled = false;

                // set emiter material
                rend.materials = vg.emiterMaterialArray;

                planes.Add(rend);

                if (this.useDetailedLights)
                {
                    // The light sits at its pixel's grid position, but at z 0 instead of the
                    // cube's -0.04.
                    GameObject light = new GameObject
                    {
                        transform = {
                        parent = emptyObject.transform,
                        localPosition = new Vector3(-((((float)xx * x) - mLed1) * direction), -((((float)yy * y) - mLed2) * vDirection), 0f)
                    }
                    };
                    // Lights start disabled and are switched on in UpdateData once their pixel
                    // becomes visible.
                    Light lightC = light.AddComponent<Light>();
                    lightC.enabled = false;
                    lightC.type = LightType.Spot;
                    light.AddComponent<VLB.VolumetricLightBeam>();

                    // standarize the light
                    vg.StandarizeSpot(lightC, distance, intensity, false);

                    // atributes
                    lightC.spotAngle = (float)openingAngle / 10;

                    this.lights.Add(lightC);
                }
            }
        }

        if (!this.useDetailedLights)
        {
            // The shared light sits under the grid holder and starts black and disabled until a
            // pixel lights.
            GameObject light = new GameObject();
            light.transform.parent = emptyObject.transform;

            this.singleLight = light.AddComponent<Light>();
            this.singleLight.enabled = false;
            this.singleLight.type = LightType.Spot;
            light.AddComponent<VLB.VolumetricLightBeam>();

            // standarize the light
            vg.StandarizeSpot(this.singleLight, distance, intensity, false);

            // atributes
            this.singleLight.spotAngle = (float)openingAngle / 10;

            this.singleLight.color = new Color(0f, 0f, 0f);
            light.transform.localPosition = new Vector3(0f, -0.05f, -0.1f);
        }

        // initial rotation
        ledpanel.Rotate(0f, 90f, -90f);
        ledpanel.localPosition = new Vector3(0f, -0.05f, -0.1f);

    }

    /// <summary>
    /// position is a pixel index. At most PIXEL_DATA_SIZE pixels from there are refreshed, stopping
    /// at the last plane, so a position past the grid changes no pixel but still recomputes the
    /// shared light.
    /// </summary>
    public override void UpdateData(int position)
    {
        //checking limits
        int i = position;

        for (; i < position + PIXEL_DATA_SIZE && i < this.planes.Count; i++)
        {
            //i is every pixel... int or float value is the same
            int index = i * 3;

            //ColorInt
            int r = this.data[index];
            int g = this.data[index + 1];
            int b = this.data[index + 2];

            //ColorFloat
            float finalR = ((float)r * ((float)this.dimmerValue / 255f)) / 255f;
            float finalG = ((float)g * ((float)this.dimmerValue / 255f)) / 255f;
            float finalB = ((float)b * ((float)this.dimmerValue / 255f)) / 255f;

            // Each channel is scaled by dimmerValue/255 and then divided by 255, so red 255 with
            // dimmer 128 gives about 0.502.
            Color newC = new Color(finalR, finalG, finalB);

            this.planes[i].material.color = newC;

            // A pixel becomes visible at its first nonzero channel and this method never hides it
            // again, so a pixel later set to black stays enabled and shows black.
            if (!this.planes[i].enabled)
            {
                if( r > 0 || g > 0 || b > 0)
                {
                    this.planes[i].enabled = true;
                }
                
            }

            // check detailed lights
            if (this.useDetailedLights)
            {
                // The pixel's light takes the same dimmed color and is switched on once its plane
                // is visible.
                this.lights[i].color = newC;
                if (!this.lights[i].enabled && this.planes[i].enabled)
                {
                    this.lights[i].enabled = true;
                }
            }
        }

        // check single light var, for now..
        if (!this.useDetailedLights && this.singleLight != null)
        {
            // The average covers every enabled plane in the panel, not only the updated range.
            // Enabled planes that are now black still count, so one pixel at red 1.0 and one
            // enabled black pixel give a shared red of 0.5.
            float finalR = 0, finalG = 0, finalB = 0;
            i = 0;
            foreach (MeshRenderer mr in this.planes)
            {
                if (mr.enabled)
                {
                    i++;
                    finalR += mr.material.color.r;
                    finalG += mr.material.color.g;
                    finalB += mr.material.color.b;
                }
            }

            // With no visible pixel, the shared light is switched off and no division by zero
            // occurs.
            if (i > 0)
            {
                finalR = finalR / i;
                finalG = finalG / i;
                finalB = finalB / i;
                this.singleLight.color = new Color(finalR, finalG, finalB);
                this.singleLight.enabled = true;
            }
            else
            {
                this.singleLight.enabled = false;
            }
        }
    }

    #region overrides

    public override void UpdatePanAngle()
    {
        // Tenths of a degree, applied as old minus new about the pan's local Y, so going from 0 to
        // 450 turns it by -45.
        float v = (float)this.panAngle / 10;
        float delta = this.lastPanRotate - v;
        this.pan.Rotate(0, delta, 0);

        lastPanRotate = v;
    }

    public override void UpdateTiltAngle()
    {
        // Tilt is negated first, so an increase of 300 turns Head/Tilt by +30 about its local X.
        float v = -((float)this.tiltAngle / 10);
        float delta = this.lastTiltRotate - v;
        tilt.Rotate(delta, 0, 0);

        lastTiltRotate = v;
    }

    /// <summary>
    /// This reads openingAngleValue, not the constructor's openingAngle argument, and divides it by
    /// 10 as the constructor does.
    /// </summary>
    public override void UpdateOpeningAngle()
    {
        // In single-light mode the list is empty and the shared light takes the angle.
        foreach (Light l in this.lights) l.spotAngle = (float)this.openingAngleValue / 10;
        if (this.singleLight != null) this.singleLight.spotAngle = (float)this.openingAngleValue / 10;
    }

    #endregion
}
