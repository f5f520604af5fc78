/*
 * Animates a moving-head fixture prefab: pan and tilt turn the Body/Pan and Head transforms, a
 * prism rotates, and color, wash, gobo and beam width are pushed onto five spot lights, their
 * volumetric beams and a wash light. The constructor resolves the five spots into the parallel
 * gobos, light and vls lists, with index 0 the Prisma1 spot and 1 to 4 the Prisma4 spots. It then
 * detaches the beams' angle from their lights and starts black. Rotations are applied as
 * differences from the last value stored in a field, so each transform's orientation depends on
 * every earlier update. UpdateGoboId refreshes the opening angle because the beam width depends on
 * the selected gobo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FixtureMovingHead for type 1 of fixture.
/// </summary>
public class FixtureMovingHead : ObjectComplex
{
    /// <summary>
    /// The object head to pan/tilt.
    /// </summary>
    private Transform head;

    /// <summary>
    /// The object head pan.
    /// </summary>
    private Transform pan;

    // to calculate the delta value for movimentation

    /// <summary>
    /// The last pan angle, to calculate the delta value for movimentation
    /// </summary>
    private float lastPanRotate = 0;

    /// <summary>
    /// The last tilt angle, to calculate the delta value for movimentation
    /// </summary>
    private float lastTiltRotate = 0;

    /// <summary>
    /// The object prism inside the head.
    /// </summary>
    private Transform prisma4;

    /// <summary>
    /// These are equal to the other last properties... to store only the delta rotation.
    /// </summary>
    private float lastPrismaRotate = 0;
    private float lastGoboRotate = 0;

    /// <summary>
    /// The object light for the wash(clean light)
    /// </summary>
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
    /// The factor for the gobo zooming, taken from the gobo factors when the gobo changes.
    /// </summary>
    private float goboZoomFactor = 1;
     

    /// <summary>
    /// Holds the same five spot transforms in the same order as light and vls;
    /// UpdateGoboRotateAngle turns them together.
    /// </summary>
    private List<Transform> gobos = new List<Transform>();

    private List<Light> light = new List<Light>();

    private List<VLB.VolumetricLightBeam> vls = new List<VLB.VolumetricLightBeam>();

    /// <summary>
    /// All paths are resolved below the prefab's root Transform, which GetComponentInChildren
    /// returns first. Prisma4 is kept on its own so that one prism rotation turns all four child
    /// spots at once.
    /// </summary>
    public FixtureMovingHead(GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity)
    {

        visGlobals = vg;

        // set emiter material
        cylColor = prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/CylinderColor").GetComponent<MeshRenderer>();
        cylColor.materials = vg.emiterMaterialArray;

        pan = prefab.GetComponentInChildren<Transform>().Find("Body/Pan");
        // Head is found under Pan, so turning pan carries the head and tilt acts inside the panned
        // frame.
        head = pan.GetComponentInChildren<Transform>().Find("Head");

        prisma4 = head.GetComponentInChildren<Transform>().Find("Prisma4").GetComponent<Transform>();

        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Transform>());

        washLight = prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Wash").GetComponent<Light>();
        vg.StandarizeSpot(washLight, distance, intensity, false);


        // get lights
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma1/Spot").GetComponent<Light>());

        light.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot1").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot2").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot3").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot4").GetComponent<Light>());

        // get volumetric lights
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma1/Spot").GetComponent<VLB.VolumetricLightBeam>());

        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot1").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot2").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot3").GetComponent<VLB.VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Body/Pan/Head/Prisma4/Spot4").GetComponent<VLB.VolumetricLightBeam>());

        // StandarizeSpot gets false only for the Prisma1 spot at index 0.
        int i = 0;
        foreach (Light lt in light)
        {
            // standarize the light
            vg.StandarizeSpot(lt, distance, intensity, i > 0);
            i++;
        }

        // With spotAngleFromLight off, each beam keeps the angle UpdateOpeningAngle assigns, which
        // can differ from its light's spot angle by the gobo zoom factor.
        foreach (VLB.VolumetricLightBeam vl in vls)
        {
            // use custom beam shape
            vl.spotAngleFromLight = false;
        }

        // set initial black values
        this.color1r = 0;
        this.color1g = 0;
        this.color1b = 0;

        // This runs UpdateColors once, so which spots start enabled follows prismaFaceCount at
        // construction.
        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }


    #region overrides

    public override void UpdatePanAngle()
    {
        // panAngle is in tenths of a degree, and the rotation is old minus new: going from 0 to
        // 900 turns the pan by -90 about its local Y, and a later step to 1800 turns it another
        // -90.
        float v = (float)this.panAngle / 10;
        float delta = this.lastPanRotate - v;
        pan.Rotate(0, delta, 0);
        lastPanRotate = v;
    }

    public override void UpdateTiltAngle()
    {
        // Tilt is negated before the difference, so going from 0 to 300 gives v = -30 and rotates
        // the head by +30 about its local X.
        float v = -((float)this.tiltAngle / 10);
        float delta = this.lastTiltRotate - v;
        head.Rotate(delta, 0, 0);
        lastTiltRotate = v;
    }

    public override void UpdateColor1r()
    {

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
        // Above one face, the four prism spots light and the single spot goes dark; the matching
        // beams follow the same switch.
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

        // Spots receive (255 - wash)/255 of the emitter color and the wash light wash/255. Wash 0
        // gives full spots and a black wash light, wash 255 the reverse, and the emitter material
        // stays at full color.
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
        // Prisma4 turns about its local Y by old minus new angle; prismaRotateAngle is used
        // without scaling.
        float delta = this.lastPrismaRotate - prismaRotateAngle;
        prisma4.Rotate(0, delta, 0);

        lastPrismaRotate = prismaRotateAngle;
    }

    public override void UpdatePrismaFaceCount()
    {
        this.UpdateColors();
    }

    public override void UpdateGoboRotateAngle()
    {
        // Each of the five spot transforms turns about its local Z by old minus new gobo angle.
        float delta = this.lastGoboRotate - goboRotateAngle;
        foreach (Transform gc in gobos) gc.Rotate(0, 0, delta);

        lastGoboRotate = goboRotateAngle;
    }

    /// <summary>
    /// Updates the gobo IDentifier.
    /// Here update the cookie images for the spot lights.
    /// </summary>
    public override void UpdateGoboId()
    {
        foreach (Light l in light)
        {
            // A goboId at or beyond the cookie count clears every spot's cookie.
            if (this.goboId < visGlobals.cookies.Count)
            {
                l.cookie = visGlobals.cookies[this.goboId];
            }
            else
            {
                l.cookie = null;
            }
        }

        // The same bound on the cookie count decides whether goboFactor is read at that index or
        // the zoom factor returns to 1.
        if (this.goboId < visGlobals.cookies.Count)
        {
            goboZoomFactor = goboFactor[this.goboId]; 
        } else
        {
            goboZoomFactor = 1; 
        }
        // Reapplying the angles lets the volumetric beams take the new zoom factor at once.
        UpdateOpeningAngle();
    }

    public override void UpdateOpeningAngle()
    {
        // Spots get openingAngle/10 degrees and the wash 10 more, so 250 gives 25° and 35°.
        washLight.spotAngle = ((float)this.openingAngle / 10) + 10; // 10 to 50 -> 20 to 60
        foreach (Light l in light) l.spotAngle = (float)this.openingAngle / 10;

        foreach (VLB.VolumetricLightBeam vl in vls)
        {
            // Beams scale the spot angle by the gobo factor, so openingAngle 200 with a factor of
            // 1.5 gives a 30° beam around a 20° light.
            if (this.goboId < visGlobals.cookies.Count)
            {
                vl.spotAngle = ((float)this.openingAngle / 10) * goboZoomFactor;
            }
            else
            {
                vl.spotAngle = (float)this.openingAngle / 10;
            }
        }


    }
    #endregion

    /// <summary>
    /// Attachs an accessory fixture object to this fixture.
    /// </summary>
    /// <param name="fixtureAccessoryMovingHeadRing">The accessory.</param>
    internal void AttachAccessoryRing(FixtureAccessoryMovingHeadRing fixtureAccessoryMovingHeadRing)
    {
        // Parenting to the emitter mesh makes the ring follow pan and tilt; the offset, flattened
        // Z scale and rotation that follow are local to the emitter, and Rotate adds to the ring's
        // existing local rotation rather than replacing it.
        fixtureAccessoryMovingHeadRing.prefab.transform.SetParent(cylColor.transform, false);
        fixtureAccessoryMovingHeadRing.prefab.transform.localPosition = new Vector3(0f, 0.81f, 0f);
        fixtureAccessoryMovingHeadRing.prefab.transform.Rotate(270f, 180f, 0f);
        fixtureAccessoryMovingHeadRing.prefab.transform.localScale = new Vector3(1f, 1f, 0.1f);
    }
}
