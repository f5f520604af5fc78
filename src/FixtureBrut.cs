/*
 * Builds a grid of cylinder emitters, each paired with a volumetric spot light, on a base scaled
 * to fit the grid. All of them are driven with one color and one beam angle. The constructor lays
 * out cols × rows cells row by row. UpdateOpeningAngle and UpdateColors then apply the inherited
 * angle and current color to every stored light and cylinder.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixtureBrut : ObjectSimpleFadeOut
{
    private VisualizerGlobals vg;
    private Transform lightsBase;
    private int colCount;
    private int rowCount;
    List<MeshRenderer> cylinders = new List<MeshRenderer>();
    List<UnityEngine.Light> lights = new List<UnityEngine.Light>();


    public FixtureBrut(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity, int cols, int rows)
    {
        Transform baseTransform = prefab.GetComponentInChildren<Transform>().Find("Base");
        lightsBase = prefab.GetComponentInChildren<Transform>().Find("Lights");

        colCount = cols;
        rowCount = rows;

        Vector3 b = baseTransform.localScale;
        // Each cell is 0.2 units wide and tall, so the base spans the grid exactly.
        b.x = colCount * 0.2f;
        b.y = rowCount * 0.2f;
        b.z = 0.15f;
        baseTransform.localScale = b;

        // Centers the grid on the base: with 4 columns, xc = -0.3, and the cells sit at -0.3,
        // -0.1, 0.1 and 0.3.
        float xc = -0.2f * (colCount / 2f) + 0.1f;
        float yc = -0.2f * (rowCount / 2f) + 0.1f;
        float tcx = 0;
        float tcy = 0;

        for (int i = 0; i < colCount * rowCount; i++)
        {
            GameObject cyl = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            cyl.transform.parent = lightsBase;
            cyl.transform.localScale = new Vector3(0.1f, 0.05f, 0.1f);
            // Turning the cylinder 90 degrees about X points its axis along Z; the light sits just
            // in front of it at z 0.1.
            cyl.transform.Rotate(90, 0, 0);
            cyl.transform.localPosition = new Vector3(
                xc + (tcx * 0.2f),
                yc + (tcy * 0.2f),
                0.05f
            );

            GameObject lightGO = new GameObject();
            lightGO.transform.parent = lightsBase;
            lightGO.transform.localPosition = new Vector3(
                xc + (tcx * 0.2f),
                yc + (tcy * 0.2f),
                0.1f
            );

            UnityEngine.Light light = lightGO.AddComponent<UnityEngine.Light>();
            light.type = UnityEngine.LightType.Spot;
            light.color = new Color32(0, 0, 0, 255);

            VLB.VolumetricLightBeam bm = lightGO.AddComponent<VLB.VolumetricLightBeam>();
            vg.StandarizeSpot(light, distance, intensity, false);

            // The opening angle is divided by ten, so a value of 300 gives a 30 degree spot.
            light.spotAngle = openingAngle / 10f;
            bm.intensityInside = 0.15f;
            bm.intensityOutside = 0.15f;

            MeshRenderer matColor = cyl.GetComponent<MeshRenderer>();
            matColor.materials = vg.emiterMaterialArray;
            matColor.material.color = new Color32(0, 0, 0, 255);

            cylinders.Add(matColor);
            lights.Add(light);

            // tcx counts columns and wraps to the next row after cols cells, so the grid fills row
            // by row.
            tcx++;
            if (tcx > cols - 1)
            {
                tcy++;
                tcx = 0;
            }
        }
    }

    public override void UpdateOpeningAngle()
    {
        foreach (UnityEngine.Light l in lights)
        {
            l.spotAngle = openingAngle / 10f;
        }
    }

    public override void UpdateColors()
    {
        if (lights.Count > 0)
        {
            // Starts from the first light's color to keep its alpha, then writes the current RGB
            // into every light and cylinder; a grid with no cells changes nothing.
            Color c = lights[0].color;
            c.r = currentColor1r / 255f;
            c.g = currentColor1g / 255f;
            c.b = currentColor1b / 255f;
            foreach (UnityEngine.Light l in lights)
            {
                l.color = c;
            }
            foreach (MeshRenderer l in cylinders)
            {
                l.material.color = c;
            }
        }
    }
}
