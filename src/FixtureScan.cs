/*
 * Drives a scanner fixture prefab from inherited channel values, with each Update override turning
 * one value into a change on its child transforms or lights. Pan, tilt, prism and gobo values
 * rotate transforms by the difference from the last value applied, so the stored last* fields must
 * match what the transforms already show. Colour, wash and prism face count all end in
 * UpdateColors, which splits one colour between five spot lights with volumetric beams and one
 * wider wash light.
 */
using UnityEngine;
using System.Collections.Generic;
using VLB;

public class FixtureScan : ObjectComplex
{
    private Transform head;
    private Transform pan;
    /// <summary>
    /// Last pan and tilt angles after their offset; Rotate is relative, so each call applies only
    /// the difference from these.
    /// </summary>
    private float lastPanRotate = 0;
    private float lastTiltRotate = 0;

    private Transform prisma4;
    private float lastPrismaRotate = 0;

    /// <summary>
    /// Same order as light and vls: index 0 is the lone Prisma1 spot, and 1 to 4 are the Prisma4
    /// spots.
    /// </summary>
    private List<Transform> gobos = new List<Transform>();
    private float lastGoboRotate = 0;
    /// <summary>
    /// Scales only the volumetric beams while a listed gobo is selected, and is 1 otherwise.
    /// </summary>
    private float goboZoomFactor=1.0f;
    
    private List<Light> light = new List<Light> ();
    private List<VolumetricLightBeam> vls = new List<VolumetricLightBeam>();
    
    private Light washLight;
    private VolumetricLightBeam vlswash;
    
    private VisualizerGlobals visGlobals;
    
    private Color color;

    public FixtureScan (GameObject prefab, VisualizerGlobals vg, byte distance, byte intensity) {
        visGlobals = vg;
        
        pan = prefab.GetComponentInChildren<Transform>().Find("Mirror");
        head = pan.GetComponentInChildren<Transform>().Find("DummyMirror");
        prisma4 = head.GetComponentInChildren<Transform>().Find("Prisma4").GetComponent<Transform>();
        
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma1/Spot").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot1").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot2").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot3").GetComponent<Transform>());
        gobos.Add(head.GetComponentInChildren<Transform>().Find("Prisma4/Spot4").GetComponent<Transform>());
        
        washLight = prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Wash").GetComponent<Light>();
        vg.StandarizeSpot(washLight, distance, intensity, false);
        vlswash = washLight.GetComponentInChildren<VolumetricLightBeam>();

        light.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma1/Spot").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot1").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot2").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot3").GetComponent<Light>());
        light.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot4").GetComponent<Light>());
        
        
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma1/Spot").GetComponent<Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot1").GetComponent<Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot2").GetComponent<Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot3").GetComponent<Light>().GetComponentInChildren<VolumetricLightBeam>());
        vls.Add(prefab.GetComponentInChildren<Transform>().Find("Mirror/DummyMirror/Prisma4/Spot4").GetComponent<Light>().GetComponentInChildren<VolumetricLightBeam>());
        
        int i = 0;
        foreach (Light l in light) {
            // Only the first spot gets false as last argument; UpdateColors relies on this order,
            // lighting index 0 alone or indices 1 to 4.
            vg.StandarizeSpot(l, distance, intensity, i>0);
            i++;
        }
        foreach (VolumetricLightBeam vl in vls) {
            // Beam colours are then set directly by UpdateColors.
            vl.colorFromLight=false;
        }
        vlswash.colorFromLight=false;
        
        // Starts black; the three updates also set which spots are enabled.
        color1r=0;color1g=0;color1b=0;
        
        UpdateColor1r();
        UpdateColor1g();
        UpdateColor1b();
    }
    
    public override void UpdatePanAngle ()
    {
        // panAngle is in tenths of a degree and each call turns by (new - old)/10 about X; the
        // first call, from 0, adds 180, so a panAngle of 900 first turns 270 degrees.
        float angle = -(this.panAngle / 10f) - 180;
        float rot = lastPanRotate - angle;
        pan.Rotate (rot, 0f, 0f);
        lastPanRotate = angle;
    }

    public override void UpdateTiltAngle ()
    {
        // Same scheme about Z with the opposite sign: steps turn by (old - new)/10, and a first
        // tiltAngle of 900 turns 180 - 90 = 90 degrees.
        float angle = this.tiltAngle / 10f  -180;
        float rot = lastTiltRotate - angle;
        head.Rotate(0f, 0f, rot);
        
        lastTiltRotate = angle;
    }

    public override void UpdateColor1r ()
    {
        // 0-255 becomes 0-1, so 128 gives about 0.502.
        this.color.r = color1r / 255f;
        UpdateColors();
    }

    public override void UpdateColor1g ()
    {
        this.color.g = color1g / 255f;
        UpdateColors();
    }

    public override void UpdateColor1b ()
    {
        this.color.b = color1b / 255f;
        UpdateColors();
    }

    private void UpdateColors ()
    {
        // More than one face lights the four Prisma4 spots instead of the Prisma1 spot.
        bool isPrisma = this.prismaFaceCount > 1;
        
        light[0].enabled = !isPrisma;
        light[1].enabled = isPrisma;
        light[2].enabled = isPrisma;
        light[3].enabled = isPrisma;
        light[4].enabled = isPrisma;
        
        vls[0].enabled = !isPrisma;
        vls[1].enabled = isPrisma;
        vls[2].enabled = isPrisma;
        vls[3].enabled = isPrisma;
        vls[4].enabled = isPrisma;
        
        Color ic = this.color;
        // wash splits the colour: spots get colour x (255 - wash)/255 and the wash light colour x
        // wash/255, which add up to the base colour; red 1.0 with wash 64 gives about 0.749 and
        // 0.251.
        int wash_coef = 255 - this.wash;
        
        ic.r = ic.r * (wash_coef / 255f);
        ic.g = ic.g * (wash_coef / 255f);
        ic.b = ic.b * (wash_coef / 255f);
        
        Color cw = this.color;
        cw.r = cw.r * (this.wash / 255f);
        cw.g = cw.g * (this.wash / 255f);
        cw.b = cw.b * (this.wash / 255f);
        
        foreach (Light l in light) {
            l.color = ic;
        }
        // Beam alpha is left as it was.
        foreach (VolumetricLightBeam vl in vls) {
            vl.color.r = ic.r;
            vl.color.g = ic.g;
            vl.color.b = ic.b;
        }
        this.washLight.color = cw;
        vlswash.color.r = cw.r;
        vlswash.color.g = cw.g;
        vlswash.color.b = cw.b;
        
    }

    public override void UpdateWash ()
    {
        UpdateColors();
    }

    public override void UpdatePrismaRotateAngle ()
    {
        // Used as whole degrees with no scaling; Prisma4 turns about Y by the negative change
        // since the last call.
        float rot=lastPrismaRotate-this.prismaRotateAngle;
        prisma4.Rotate(0f, rot, 0f);
        lastPrismaRotate=this.prismaRotateAngle;
    }

    public override void UpdatePrismaFaceCount ()
    {
        UpdateColors();
    }

    public override void UpdateGoboRotateAngle ()
    {
        // All five gobos turn together by the negative change.
        float rot=lastGoboRotate-this.goboRotateAngle;
        foreach (Transform g in gobos) {
            g.Rotate(0f, 0f, rot);
        }
        lastGoboRotate=this.goboRotateAngle;
    }

    public override void UpdateGoboId ()
    {
        foreach (Light l in light)
        {
            // An id past the end of the cookie list clears the cookie.
            if (this.goboId < this.visGlobals.cookies.Count)
            {
                l.cookie = visGlobals.cookies[goboId];
            }
            else
            {
                l.cookie = null;
            }
        }

        if (this.goboId < this.visGlobals.cookies.Count)
        {
            this.goboZoomFactor = goboFactor[goboId];
        }
        else
        {
            this.goboZoomFactor = 1.0f;
        }
        
        // Beam angles depend on goboZoomFactor, so they follow every gobo change.
        UpdateOpeningAngle();
    }

    public override void UpdateOpeningAngle ()
    {
        // openingAngle is in tenths of a degree and the wash is 10 degrees wider: 250 gives
        // 25-degree spots and a 35-degree wash.
        this.washLight.spotAngle = this.openingAngle / 10.0f + 10;
        foreach (Light l in light) {
            l.spotAngle = this.openingAngle / 10.0f;
        }
        foreach (VolumetricLightBeam vl in vls)
        {
            if (this.goboId < this.visGlobals.cookies.Count)
            {
                // The zoom changes only the beam cone, not the Light's own spotAngle.
                vl.spotAngle = (this.openingAngle / 10.0f)*this.goboZoomFactor;  
            }
            else
            {
                vl.spotAngle = this.openingAngle / 10.0f;
            }

        }
    }
}
