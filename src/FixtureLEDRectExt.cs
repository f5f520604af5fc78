/*
 * Drives a fixture with a wash light, a cylinder emitter and two sets of spot beams: one spot
 * under Prisma1 and four under Prisma4. The cylinder material holds the mixed color. Each channel
 * update writes its channel there, then UpdateColors picks the beam set from the prism face count
 * and splits the color between the spots and the wash. Gobo, cookie and opening angle updates go
 * to all five spots together.
 */
using System.Collections.Generic;
using UnityEngine;
using VLB;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;

public class FixtureLEDRectExt : ObjectComplex
{
    /// <summary>
    /// gobos, light and vls are filled from the same five spot objects in the same order, so index
    /// 0 is the single Prisma1 spot and indices 1 to 4 are the Prisma4 spots; UpdateColors depends
    /// on this order.
    /// </summary>
    List<Transform> gobos = new List<Transform>();
    List<UnityEngine.Light> light = new List<UnityEngine.Light>();
    List<VLB.VolumetricLightBeam> vls = new List<VLB.VolumetricLightBeam>();
    UnityEngine.Light washLight;
    MeshRenderer cylColor;
    VisualizerGlobals visGlobals;
    float lastPrismaRotate;

    float lastGoboRotate;

    public FixtureLEDRectExt(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {
        visGlobals = vg;
        cylColor = prefab.GetComponentInChildren<Transform>().Find("CylinderColor").GetComponent<MeshRenderer>();
        cylColor.materials = vg.emiterMaterialArray;

        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Transform>());


        washLight = prefab.GetComponentInChildren<Transform>().Find("Wash").GetComponent<UnityEngine.Light>();
        vg.StandarizeSpot(washLight, distance, intensity, false);

        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<UnityEngine.Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<UnityEngine.Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<UnityEngine.Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<UnityEngine.Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<UnityEngine.Light>());

        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<UnityEngine.Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<UnityEngine.Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<UnityEngine.Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<UnityEngine.Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<UnityEngine.Light>().GetComponentInChildren<VolumetricLightBeam>());

        int i = 0;
        foreach (UnityEngine.Light l in light)
        {
            // The last argument is false only for the first spot, so only the four Prisma4 spots
            // get the flag set.
            vg.StandarizeSpot(l, distance, intensity, i > 0);
            i++;
        }
        // Zeroing the channels and running all three updates sets the emitter and beams to black,
        // and decides which beam set is enabled, before any data arrives.
        color1r = 0;
        color1g = 0;
        color1b = 0;
        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }

    public override void UpdateColor1r()
    {
        Color c = cylColor.material.color;
        c.r = color1r / 255f;
        cylColor.material.color = c;
        UpdateColors();
    }
    public override void UpdateColor1g()
    {
        Color c = cylColor.material.color;
        c.g = color1g / 255f;
        cylColor.material.color = c;
        UpdateColors();
    }
    public override void UpdateColor1b()
    {
        Color c = cylColor.material.color;
        c.b = color1b / 255f;
        cylColor.material.color = c;
        UpdateColors();
    }

    void UpdateColors()
    {
        // A face count above 1 shows the four prism beams and hides the single beam, and a lower
        // count does the reverse; the volumetric beams follow their lights.
        bool multiple = prismaFaceCount > 1;
        light[0].enabled = !multiple;
        light[1].enabled = multiple;
        light[2].enabled = multiple;
        light[3].enabled = multiple;
        light[4].enabled = multiple;
        vls[0].enabled = !multiple;
        vls[1].enabled = multiple;
        vls[2].enabled = multiple;
        vls[3].enabled = multiple;
        vls[4].enabled = multiple;
        Color spotColor = cylColor.material.color;
        // wash splits the color between the two outputs: with wash 64 and pure red, the spots get
        // 191/255 ≈ 0.75 red and the wash light 64/255 ≈ 0.25; wash 0 sends all of it to the
        // spots.
        float w = (255 - wash);
        spotColor.r = spotColor.r * (w / 255f);
        spotColor.g = spotColor.g * (w / 255f);
        spotColor.b = spotColor.b * (w / 255f);
        Color washColor = cylColor.material.color;
        washColor.r = washColor.r * (wash / 255f);
        washColor.g = washColor.g * (wash / 255f);
        washColor.b = washColor.b * (wash / 255f);
        // All five spots receive the color, whether or not they are enabled.
        foreach (Light l in light)
        {
            l.color = spotColor;
        }
        washLight.color = washColor;
    }

    public override void UpdateWash()
    {
        UpdateColors();
    }

    public override void UpdatePrismaRotateAngle()
    {
        lastPrismaRotate = prismaRotateAngle;
    }

    public override void UpdatePrismaFaceCount()
    {
        UpdateColors();
    }

    public override void UpdateGoboRotateAngle()
    {
        // Rotation is relative: the gobos turn by the difference from the last stored angle, so a
        // change from 0 to 30 rotates them by -30 degrees about Z. The new angle is then stored
        // for the next call.
        float delta = lastGoboRotate - goboRotateAngle;
        foreach (Transform g in gobos)
        {
            g.Rotate(0, 0, delta);
        }
        lastGoboRotate = goboRotateAngle;

    }
    public override void UpdateGoboId()
    {
        foreach (Light l in light)
        {
            // goboId indexes the shared cookie list, and an id past its end clears the cookie.
            if (goboId < visGlobals.cookies.Count)
            {
                l.cookie = visGlobals.cookies[goboId];
            }
            else
            {
                l.cookie = null;
            }

        }

    }

    public override void UpdateOpeningAngle()
    {
        // The wash beam stays 10 degrees wider than the spots: an opening angle of 250 gives 25
        // degrees for the spots and 35 for the wash.
        washLight.spotAngle = openingAngle / 10f + 10;
        foreach (UnityEngine.Light l in light)
        {
            l.spotAngle = openingAngle / 10f;
        }
    }

}
