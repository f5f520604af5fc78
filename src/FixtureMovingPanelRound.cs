/*
 * Builds a moving-head fixture whose head carries a grid of disc pixels, and drives it from the
 * RGB byte buffer and angle values inherited from ObjectMatrix. The constructor finds the pan and
 * tilt transforms in the prefab and sizes data to three bytes per pixel. It then creates the discs
 * in row-major order, so pixel p reads data[p*3] to data[p*3+2]. detailedLights chooses between
 * one spot per disc and one spot for the whole head, and UpdateData feeds whichever set exists.
 * Pan and tilt are applied as rotation deltas against the last target, so these transforms must
 * only be rotated through these methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixtureMovingPanelRound : ObjectMatrix
{
    private List<MeshRenderer> planes = new List<MeshRenderer>();
    private List<Light> lights = new List<Light>();
    private Transform tilt;
    private Transform pan;
    /// <summary>
    /// Last pan target after the /10 scaling; UpdatePanAngle rotates only by the difference from
    /// this value.
    /// </summary>
    private float lastPanRotate;
    private float lastTiltRotate;
    private VisualizerGlobals localVg;
    private int colCount;
    private int rowCount;
    private bool useDetailedLights;
    /// <summary>
    /// Created only when detailed lights are off; its null check tells UpdateOpeningAngle which
    /// lighting mode is active.
    /// </summary>
    private Light singleLight;

    /// <summary>
    /// Moving Panel with Round Array
    /// </summary>
    public FixtureMovingPanelRound(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int openingAngle, byte distance, byte intensity, bool detailedLights)
    {
        localVg = vg;

        // GetComponentInChildren<Transform> returns the prefab's own transform, so each Find path
        // is relative to the root; a missing path leaves a null that the next line dereferences.
        pan = prefab.GetComponentInChildren<Transform>().Find("Body/Pan");
        tilt = pan.GetComponentInChildren<Transform>().Find("Head/Tilt");
        Transform ledpanel = tilt.GetComponentInChildren<Transform>().Find("HeadLEDs");

        System.Array.Resize(ref data, (cols * rows) * 3);

        colCount = cols;
        rowCount = rows;
        useDetailedLights = detailedLights;

        // Inversion flips the sign of each offset, mirroring the grid about its centre.
        int direction = invertHorizontal ? -1 : 1;
        int vDirection = invertVertical ? -1 : 1;

        float radiusWidth;
        float gridOffset;

        // The spacing between disc centres and the grid offset depend on the row count: 5, 9 and
        // 13 rows have their own values, and any other count gets the smallest spacing.
        switch (rowCount)
        {
            case 5:
                radiusWidth = 0.065f;
                gridOffset = ledpanel.localScale.x / 4 - 0.12f;
                break;
            case 9:
                radiusWidth = 0.040f;
                gridOffset = ledpanel.localScale.x / 4 - 0.09f;
                break;
            case 13:
                radiusWidth = 0.032f;
                gridOffset = ledpanel.localScale.x / 4 - 0.05f;
                break;
            default:
                radiusWidth = 0.025f;
                gridOffset = ledpanel.localScale.x / 4 - 0.05f;
                break;
        }

        // Holds every disc and light, so the final rotate and move of ledpanel carries the whole
        // grid with it.
        GameObject centralParent = new GameObject();
        centralParent.transform.parent = ledpanel;

        for (int j = 0; j < rowCount; j = j + 1)
        {

            for (int i = 0; i < colCount; i = i + 1)
            {

                var panel = GameObject.CreatePrimitive(PrimitiveType.Cylinder);

                panel.transform.parent = centralParent.transform;
                // Turns the cylinder's axis from local Y to local Z, so its flat face points out
                // of the head.
                panel.transform.Rotate(90, 0, 0);
                

                // X runs leftwards from the offset (rightwards when inverted); Y starts 0.13 up so the
                // grid sits on the head face.
                panel.transform.localPosition = new Vector3(
                    -(((float)i * radiusWidth - gridOffset) * direction),
                    0.13f - (((float)j * radiusWidth - gridOffset) * vDirection),
                    0.01f
                );


                panel.transform.localScale = new Vector3(radiusWidth * 2, 0.02f, radiusWidth * 2);

                MeshRenderer panel_mr = panel.GetComponent<MeshRenderer>();
                // Discs start hidden; UpdateData shows each one the first time its pixel receives
                // a non-zero channel.
                panel_mr.enabled = false;
                panel_mr.materials = vg.emiterMaterialArray;

                planes.Add(panel_mr);

                if (useDetailedLights)
                {
                    // Sits at the same X and Y as its disc, but at depth 0 instead of 0.01.
                    GameObject tmp_light = new GameObject
                    {
                        transform = { parent = centralParent.transform, localPosition = new Vector3(-(((float)i * radiusWidth - gridOffset) * direction), 0.13f - (((float)j * radiusWidth - gridOffset) * vDirection), 0f) }
                    };

                    Light l_spot = tmp_light.AddComponent<Light>();
                    l_spot.enabled = false;
                    l_spot.type = LightType.Spot;

                    tmp_light.AddComponent<VLB.VolumetricLightBeam>();

                    vg.StandarizeSpot(l_spot, distance, intensity, false);
                    // The opening angle is divided by 10, so 250 gives a spotAngle of 25.
                    l_spot.spotAngle = openingAngle / 10f;

                    // lights is filled in the same order as planes, so lights[p] belongs to
                    // planes[p].
                    lights.Add(l_spot);
                }

            }

        }

        if (!useDetailedLights)
        {
            GameObject tmp_light = new GameObject();

            tmp_light.transform.parent = centralParent.transform;

            singleLight = tmp_light.AddComponent<Light>();
            singleLight.enabled = false;
            singleLight.type = LightType.Spot;

            tmp_light.AddComponent<VLB.VolumetricLightBeam>();

            vg.StandarizeSpot(singleLight, distance, intensity, false);
            singleLight.spotAngle = openingAngle / 10f;

            singleLight.transform.localPosition = new Vector3(0f, 0.13f, 0f);

            // Starts black; UpdateData later sets it to the average colour of the shown discs.
            singleLight.color = new Color(0f, 0f, 0f);
        }

        // Runs after the grid is built, so the rotation and offset apply to ledpanel and all its
        // children together.
        ledpanel.Rotate(0, 90, -90);
        ledpanel.localPosition = new Vector3(0f, -0.05f, -0.1f);

    }

    public override void UpdateData(int position)
    {

        // Handles at most 450 pixels from position and stops at the last disc, so a window past
        // the end does nothing.
        for (int p = position; p < position + (450) && p < planes.Count; p = p + 1)
        {

            var i = p * 3;

            var red = data[i];
            var green = data[i + 1];
            var blue = data[i + 2];

            // Scales the byte by the dimmer, both divided by 255: red 200 at dimmerValue 128 gives
            // 200 * 0.502 / 255 ≈ 0.394.
            float nRed = ( red * ((float)dimmerValue / 255) ) / 255;
            float nGreen = ( green * ((float)dimmerValue / 255) ) / 255;
            float nBlue = ( blue * ((float)dimmerValue / 255) ) / 255;

            Color desiredColor = new Color(nRed, nGreen, nBlue);

            planes[p].material.color = desiredColor;

            // Discs are only ever switched on here, never off, so a pixel that has been lit stays
            // visible and shows black when its bytes return to zero.
            if (!planes[p].enabled)
            {

                if (red > 0 || green > 0 || blue > 0)
                {
                    planes[p].enabled = true;
                }

            }

            if (useDetailedLights)
            {
                lights[p].color = desiredColor;

                // A per-disc light turns on only once its disc has been shown.
                if (!lights[p].enabled && planes[p].enabled)
                    lights[p].enabled = true;
            }

        }

        if (!useDetailedLights && singleLight != null)
        {

            var colorRed = 0f;
            var colorGreen = 0f;
            var colorBlue = 0f;
            var activeLeds = 0;

            // Averages the material colours of every shown disc, not just those in the current
            // window: two shown discs with red 1.0 and 0.5 give a red of 0.75.
            foreach (var cube in planes)
            {

                if (cube.enabled)
                {
                    activeLeds++;
                    colorRed += cube.material.color.r;
                    colorGreen += cube.material.color.g;
                    colorBlue += cube.material.color.b;
                }

            }

            if (activeLeds > 0)
            {
                colorRed = colorRed / (float)activeLeds;
                colorGreen = colorGreen / (float)activeLeds;
                colorBlue = colorBlue / (float)activeLeds;

                singleLight.color = new Color(colorRed, colorGreen, colorBlue);
                singleLight.enabled = true;
            }
            else
            {
                // No disc has been shown yet, so the single light stays off.
                singleLight.enabled = false;
            }

        }
    }

    public override void UpdatePanAngle()
    {

        // Example: with lastPanRotate 0 and panAngle 900, the target is 90 and the pan rotates by
        // -90 about Y; a repeat call with 900 rotates by 0.
        var targetPanRotate = panAngle / 10f;
        var panRotate = (lastPanRotate - targetPanRotate);

        pan.Rotate(0, panRotate, 0);

        lastPanRotate = targetPanRotate;
    }

    public override void UpdateTiltAngle()
    {

        // The tilt target is negated: tiltAngle 450 gives -45, so from lastTiltRotate 0 the head
        // rotates by +45 about X.
        var targetTiltRotate = -(tiltAngle / 10f);
        var tiltRotate = (lastTiltRotate - targetTiltRotate);

        tilt.Rotate(tiltRotate, 0, 0);

        lastTiltRotate = targetTiltRotate;

    }

    public override void UpdateOpeningAngle()
    {
        // Only one of the two light sets exists, so the new angle goes either to the single spot
        // or to every per-disc spot.
        if (singleLight != null)
            singleLight.spotAngle = openingAngleValue / 10f;
        else
        {
            foreach (Light spotLight in lights)
            {
                spotLight.spotAngle = openingAngleValue / 10f;
            }
        }
    }

}
