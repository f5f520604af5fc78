/*
 * Animates a round LED fixture prefab by pushing the base class's color, wash, prism, gobo and
 * opening values onto the Unity lights and meshes found inside it. The constructor resolves five
 * spot entries, the Prisma1 spot and the four Prisma4 spots, into the parallel gobos, light and
 * vls lists, then writes black so UpdateColors runs once. Each color setter writes one channel
 * onto the emitter material and then calls UpdateColors. UpdateColors reads that material color
 * back as the only source for both the spot and wash light colors, so the material must hold the
 * channel before any light color is derived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FixtureLEDRoundExt for type 2 of fixture.
/// </summary>
public class FixtureLEDRoundExt : ObjectComplex
{
    // saved rotate angle to delta calculus and get more optimal code

    private float lastPrismaRotate = 0;
    /// <summary>
    /// Last applied gobo angle; UpdateGoboRotateAngle turns the gobos by the difference to it
    /// instead of setting an absolute angle.
    /// </summary>
    private float lastGoboRotate = 0;

    private Light washLight;

    /// <summary>
    /// The material object for emisive material.
    /// </summary>
    private MeshRenderer cylColor;

    /// <summary>
    /// The global objects visualizer globals.
    /// </summary>
    private VisualizerGlobals visGlobals;

    /// <summary>
    /// Index 0 is the Prisma1 spot and indexes 1 to 4 the Prisma4 spots; light and vls keep the
    /// same order, which UpdateColors relies on when it toggles entries 0 to 4.
    /// </summary>
    private List<Transform> gobos = new List<Transform>();

    private List<Light> light = new List<Light>();

    private List<VLB.VolumetricLightBeam> vls = new List<VLB.VolumetricLightBeam>();

    /// <summary>
    /// Paths are resolved under the prefab's root, because GetComponentInChildren returns the
    /// object's own Transform first; a child missing at a given path leaves Find returning null, so
    /// the chained GetComponent call throws.
    /// </summary>
    public FixtureLEDRoundExt(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {

        visGlobals = vg;

        // set emiter material
        cylColor = prefab.GetComponentInChildren<Transform>().Find("CylinderColor").GetComponent<MeshRenderer>();
        cylColor.materials = vg.emiterMaterialArray;

        // get gobo lists
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Transform>());

        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Transform>());
        gobos.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Transform>());

        washLight = prefab.GetComponentInChildren<Transform>().Find("Wash").GetComponent<Light>();
        vg.StandarizeSpot(washLight, distance, intensity, false);


        // get lights
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Light>());

        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Light>());

        // get volumetric lights
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());

        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Light>().GetComponentInChildren<VLB.VolumetricLightBeam>());


        // The flag passed to StandarizeSpot is false only for entry 0, the Prisma1 spot, and true
        // for the four Prisma4 spots.
        int i = 0;
        foreach (Light lt in light)
        {
            // standarize the light
            vg.StandarizeSpot(lt, distance, intensity, i > 0);
            i++;
        }

        // set initial black values
        this.color1r = 0;
        this.color1g = 0;
        this.color1b = 0;

        // Writing zeros and calling each setter darkens the emitter and runs UpdateColors, which
        // also sets which spots are enabled from prismaFaceCount as it is at construction.
        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }

    #region overrides

    public override void UpdateColor1r()
    {
        // Reading the current material color keeps the other two channels; the 0–255 channel
        // becomes 0–1, so 128 gives about 0.502.
        Color c = this.cylColor.material.color;
        c.r = (float)color1r / 255;
        this.cylColor.material.color = c;

        this.UpdateColors();
    }

    public override void UpdateColor1g()
    {
        Color c = this.cylColor.material.color;
        c.g = (float)color1g / 255;
        this.cylColor.material.color = c;

        this.UpdateColors();
    }

    public override void UpdateColor1b()
    {
        Color c = this.cylColor.material.color;
        c.b = (float)color1b / 255;
        this.cylColor.material.color = c;

        this.UpdateColors();
    }

    private void UpdateColors()
    {
        // A face count above 1 switches from the single Prisma1 spot to the four Prisma4 spots,
        // while 0 or 1 keeps only the single spot; each beam is toggled together with its light.
        bool useMulti = prismaFaceCount > 1;

        light[0].enabled = !useMulti;

        light[1].enabled = useMulti;
        light[2].enabled = useMulti;
        light[3].enabled = useMulti;
        light[4].enabled = useMulti;

        vls[0].enabled = !useMulti;

        vls[1].enabled = useMulti;
        vls[2].enabled = useMulti;
        vls[3].enabled = useMulti;
        vls[4].enabled = useMulti;

        Color c = cylColor.material.color;

        // The wash value splits the emitter color: spots get (255 - wash)/255 of it and the wash
        // light wash/255, so wash 51 gives the spots 0.8 and the wash light 0.2 of each channel,
        // while the emitter material keeps the full color.
        float factorDimmer = ((float)(255 - wash) / 255f);
        c.r *= factorDimmer;
        c.g *= factorDimmer;
        c.b *= factorDimmer;

        Color wc = cylColor.material.color;
        wc.r *= ((float)wash / 255f);
        wc.g *= ((float)wash / 255f);
        wc.b *= ((float)wash / 255f);

        foreach (Light l in light)
        {
            l.color = c;

        }
        washLight.color = wc;
    }

    public override void UpdateWash()
    {
        this.UpdateColors();
    }

    public override void UpdatePrismaRotateAngle()
    {
        lastPrismaRotate = prismaRotateAngle;
    }

    public override void UpdatePrismaFaceCount()
    {
        this.UpdateColors();
    }

    public override void UpdateGoboRotateAngle()
    {
        // delta is old minus new, so going from 0 to 45 rotates each gobo by -45 about its local
        // Z.
        float delta = this.lastGoboRotate - goboRotateAngle;
        foreach (Transform gc in gobos) gc.Rotate(0, 0, delta);
        lastGoboRotate = goboRotateAngle;
    }

    public override void UpdateGoboId()
    {
        foreach (Light l in light)
        {
            // A goboId at or past the end of the cookie list clears the cookie, leaving an
            // unpatterned beam.
            if (this.goboId < visGlobals.cookies.Count)
            {
                l.cookie = visGlobals.cookies[this.goboId];
            }
            else
            {
                l.cookie = null;
            }

        }
    }

    public override void UpdateOpeningAngle()
    {
        // openingAngle is in tenths of a degree: 250 gives 25° spots and a 35° wash, the wash
        // always 10° wider.
        washLight.spotAngle = ((float)this.openingAngle / 10) + 10; // 10 to 50 -> 20 to 60
        foreach (Light l in light) l.spotAngle = (float)this.openingAngle / 10;
    }

    #endregion
}
