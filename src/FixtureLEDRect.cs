/*
 * Drives one spot light and a cube emitter from three color channels and an opening angle, keeping
 * the cube's material the same color as the light.
 */
using UnityEngine;


public class FixtureLEDRect : ObjectSimple
{
    MeshRenderer cubColor;
    UnityEngine.Light light;
    VisualizerGlobals visGlobals;

    public FixtureLEDRect(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        visGlobals = vg;
        cubColor = prefab.GetComponentInChildren<Transform>().Find("CubeColor").GetComponent<MeshRenderer>();
        cubColor.materials = vg.emiterMaterialArray;

        light = prefab.GetComponentInChildren<Transform>().Find("Spot").GetComponent<UnityEngine.Light>();
        vg.StandarizeSpot(light, distance, intensity, false);
        // The light and the cube both start black, so the fixture stays dark until a channel
        // update arrives.
        light.color = new Color32(0, 0, 0, 255);

        cubColor.material.color = light.color;


    }

    public override void UpdateOpeningAngle()
    {
        light.spotAngle = openingAngle / 10f;
    }

    public override void UpdateColor1r()
    {
        // Reads the light's current color so the other two channels are kept, replaces red, and
        // writes the result to both the light and the cube; green and blue work the same way.
        Color c = light.color;
        c.r = color1r / 255f;
        light.color = c;
        cubColor.material.color = c;
    }

    public override void UpdateColor1g()
    {
        Color c = light.color;
        c.g = color1g / 255f;
        light.color = c;
        cubColor.material.color = c;
    }

    public override void UpdateColor1b()
    {
        Color c = light.color;
        c.b = color1b / 255f;
        light.color = c;
        cubColor.material.color = c;
    }

}
