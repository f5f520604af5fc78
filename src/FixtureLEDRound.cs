/*
 * Drives one spot light and a cylinder emitter from three color channels and an opening angle,
 * mirroring the light's color onto the cylinder's material.
 */
using UnityEngine;


public class FixtureLEDRound : ObjectSimple
{
    MeshRenderer cylColor;
    UnityEngine.Light light;
    VisualizerGlobals visGlobals;

    public FixtureLEDRound(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        visGlobals = vg;
        cylColor = prefab.GetComponentInChildren<Transform>().Find("CylinderColor").GetComponent<MeshRenderer>();
        cylColor.materials = vg.emiterMaterialArray;

        light = prefab.GetComponentInChildren<Transform>().Find("Spot").GetComponent<UnityEngine.Light>();
        vg.StandarizeSpot(light, distance, intensity, false);
        // The light and the cylinder both start black until a channel arrives.
        light.color = new Color32(0, 0, 0, 255);

        cylColor.material.color = light.color;


    }

    public override void UpdateOpeningAngle()
    {
        light.spotAngle = openingAngle / 10f;
    }

    public override void UpdateColor1r()
    {
        // Takes the light's current color so the untouched channels survive, sets red, then copies
        // it to the light and cylinder; green and blue follow the same pattern.
        Color c = light.color;
        c.r = color1r / 255f;
        light.color = c;
        cylColor.material.color = c;
    }

    public override void UpdateColor1g()
    {
        Color c = light.color;
        c.g = color1g / 255f;
        light.color = c;
        cylColor.material.color = c;
    }

    public override void UpdateColor1b()
    {
        Color c = light.color;
        c.b = color1b / 255f;
        light.color = c;
        cylColor.material.color = c;
    }

}
