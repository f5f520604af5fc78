/*
 * Builds a bar fixture with one row of round LEDs, each with its own spot light, on a head that
 * can tilt. The constructor stretches the base and the head to 0.15 units per pixel and places one
 * LED and one spot per pixel, centred along X. It then moves the two end cubes just outside the
 * bar. UpdateData gives each LED and its light the same dimmed colour, and UpdateTiltAngle rotates
 * the head by the change from the last target.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixtureRibalta : ObjectMatrix
{
    private int colCount;
    private int rowCount;
    private float lastTiltRotate;
    private List<MeshRenderer> cylinders = new List<MeshRenderer>();
    private List<Light> lights = new List<Light>();
    private VisualizerGlobals localVg;
    private Transform head;

    public FixtureRibalta(GameObject prefab, VisualizerGlobals vg, int cols, int rows, bool invertHorizontal, bool invertVertical, int openingAngle, byte distance, byte intensity)
    {

        localVg = vg;

        Transform redBase = prefab.GetComponentInChildren<Transform>().Find("Body/Base");
        Transform cube1 = prefab.GetComponentInChildren<Transform>().Find("Body/Cube1");
        Transform cube2 = prefab.GetComponentInChildren<Transform>().Find("Body/Cube2");
        Transform ledsHeadBase = prefab.GetComponentInChildren<Transform>().Find("Body/Headbase/Head");
        head = prefab.GetComponentInChildren<Transform>().Find("Body/Headbase");

        colCount = cols;
        rowCount = rows;

        // cols and rows only set the pixel count; the pixels are laid out in a single line.
        int totalSize = colCount * rowCount;

        System.Array.Resize(ref data, (cols * rows) * 3);
        
        Vector3 previousScale = redBase.localScale;
        // Each pixel takes 0.15 units of width: 8 pixels give a base 1.2 wide.
        previousScale.x = totalSize * 0.15f;
        redBase.localScale = previousScale;

        previousScale = ledsHeadBase.localScale;
        previousScale.x = totalSize * 0.15f;
        ledsHeadBase.localScale = previousScale;

        for (int i = 0; i < totalSize; i = i + 1)
        {

            // Per-pixel holder, so the disc and its spot move together when the holder is
            // positioned.
            var parent = new GameObject();
            parent.transform.parent = head;

            var circleLED = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            circleLED.transform.parent = parent.transform;

            circleLED.transform.localScale = new Vector3(0.1f, 0.03f, 0.1f);
            circleLED.transform.localPosition = new Vector3(0f, -0.06f, 0f);

            var tmp_spot = new GameObject
            {
                transform =
                {
                    parent = parent.transform
                }
            };

            Light spotLight = tmp_spot.AddComponent<Light>();
            // Left enabled from creation; UpdateData only changes its colour.
            spotLight.type = LightType.Spot;

            tmp_spot.AddComponent<VLB.VolumetricLightBeam>();

            vg.StandarizeSpot(spotLight, distance, intensity, false);
            spotLight.spotAngle = openingAngle / 10f;

            MeshRenderer cylinders_lr = circleLED.GetComponent<MeshRenderer>();

            cylinders_lr.materials = vg.emiterMaterialArray;

            cylinders.Add(cylinders_lr);
            // Both lists are filled together, so lights[p] belongs to cylinders[p].
            lights.Add(spotLight);

            // Holders are then centred on the head: with 4 pixels the offset is 0.225, so X runs
            // -0.225, -0.075, 0.075, 0.225, in reverse when inverted.
            tmp_spot.transform.Rotate(90, 0, 0);

            // Perform Local Start Position Modifications
            // A horizontal inversion mirrors the bar, which has no vertical extent to flip.
            parent.transform.localPosition = new Vector3((i * 0.15f - ((totalSize) * 0.075f - 0.075f)) * (invertHorizontal ? -1 : 1), 0.01f, 0f);

        }

        Vector3 previousPosition = cube1.localPosition;
        // The end cubes sit 0.05 beyond each end of the bar: 4 pixels give ±0.35.
        previousPosition.x = -((totalSize * 0.15f) / 2 + 0.05f);
        cube1.localPosition = previousPosition;

        previousPosition = cube2.localPosition;
        previousPosition.x = ((totalSize * 0.15f) / 2 + 0.05f);
        cube2.localPosition = previousPosition;
    }



    public override void UpdateData(int position)
    {

        int p = position;
        int i;

        // Computed once per call: dimmerValue 128 gives about 0.502, so a byte of 255 becomes
        // about 0.502.
        float scaledDimmerValue = ((float)dimmerValue / 255);

        // Handles up to 450 pixels from position and stops at the last LED.
        for (; p < (position + (450)) && p < cylinders.Count; p = p + 1)
        {

            i = p * 3;

            Color desiredColor = new Color(
                ((float)data[i] / 255) * scaledDimmerValue,
                ((float)data[i + 1] / 255) * scaledDimmerValue,
                ((float)data[i + 2] / 255) * scaledDimmerValue
            );

            cylinders[p].material.color = desiredColor;
            lights[p].color = desiredColor;

        }

    }

    public override void UpdateTiltAngle()
    {
        // tiltAngle 300 gives a target of 30; from 0 the head rotates by -30 about X, and a repeat
        // call then rotates by 0.
        var targetTiltRotate = tiltAngle / 10f;
        var tiltRotate = (lastTiltRotate - targetTiltRotate);

        head.Rotate(tiltRotate, 0, 0);

        lastTiltRotate = tiltAngle / 10f;
    }

    public override void UpdateOpeningAngle()
    {
        // Every per-pixel spot gets the same angle, openingAngleValue divided by 10.
        foreach (var spotLight in lights)
        {
            spotLight.spotAngle = openingAngleValue / 10f;
        }
    }


}
