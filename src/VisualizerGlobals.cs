/*
 * Shared scene data for the visualizer: loaded textures, prefabs and main cameras, plus a fog
 * level applied to the spot lights registered through StandarizeSpot. Awake takes the fog level
 * from the saved settings, or 0.2 when there is no save. LoadObjects fills the resource
 * collections. StandarizeSpot configures a light and its volumetric beam, adds it to fogLights and
 * applies the current fog. Setting FogLevel afterwards re-applies fog to all registered lights.
 */
using UnityEngine;
using VLB;
using System.Collections.Generic;
using Newtonsoft.Json;
using zenvivel;

public class VisualizerGlobals : MonoBehaviour
{
    /// <summary>
    /// Always between 0 and 2, because only the clamping FogLevel setter writes it.
    /// </summary>
    private float _fogLevel;

    /// <summary>
    /// Gobo texture i sits at index i - 1, for i from 1 to 128.
    /// </summary>
    public List<Texture> cookies = new List<Texture>();
    public Dictionary<ObjectsPrimitive, GameObject> objPrimitive = new Dictionary<ObjectsPrimitive, GameObject>();
    public Dictionary<ObjectsFixture, GameObject> objFixtures = new Dictionary<ObjectsFixture, GameObject>();
    /// <summary>
    /// Thirty-two prefabs, with HDs/1 at index 0.
    /// </summary>
    public List<GameObject> objHD = new List<GameObject>();
    public List<Camera> mainCameras = new List<Camera>();

    public Material[] emiterMaterialArray = new Material[1];

    /// <summary>
    /// Lights that follow FogLevel. StandarizeSpot adds to this list on every call, so a light
    /// passed twice appears twice.
    /// </summary>
    public List<Light> fogLights = new List<Light>();

    /// <summary>
    /// While fogLights is empty, this only stores the level; spots registered afterwards pick it up
    /// through StandarizeSpot.
    /// </summary>
    public void Awake()
    {
        IxdeviaSave save = SingletonBehaviour<SaveController>.Instance.LoadValues();

        if(save == null)
        {
            FogLevel = 0.2f;
        }else
        {
            FogLevel = save.FogLevel;
        }
    }   
    /// <summary>
    /// Write-only, since there is no getter. Values are clamped, so 2.5 stores 2 and -1 stores 0.
    /// </summary>
    public float FogLevel
    {
        set
        {
            if (value < 0)
                _fogLevel = 0;
            else
            if (value > 2)
                _fogLevel = 2;
            else
                _fogLevel = value;
            foreach (Light l in fogLights)
            {
                SetFog(l);
            }

        }
    }

    private void SetFog(Light l)
    {
        var beam = l.GetComponentInChildren<VolumetricLightBeam>();
        if (beam != null)
        {
            // Beam intensity is an eighth of the light intensity times the fog level. For example,
            // intensity 5 with fog 0.2 gives 0.125, and a prism beam gets a quarter of that,
            // 0.03125.
            beam.intensityGlobal = (l.intensity / 8) * _fogLevel;
            if (beam.ixdeviaIsPrism)
            {
                beam.intensityGlobal = beam.intensityGlobal / 4;
            }

        }
    }

    public void LoadObjects()
    {
        // Resources.Load returns null for a missing asset, and that null is stored as is.
        emiterMaterialArray[0] = (Material)Resources.Load(@"MaterialColors", typeof(Material));
        cookies.Clear();
        // cookies is cleared first, but the dictionaries below are not. Dictionary.Add throws on a
        // key that is already present, so this must run only once.
        for (int i = 1; i <= 128; i++)
        {
            Texture t = (Texture)Resources.Load(@"Gobos/" + i, typeof(Texture));
            cookies.Add(t);
        }

        objPrimitive.Add(ObjectsPrimitive.Cube, (GameObject)Resources.Load(@"Primitives/Cube", typeof(GameObject)));
        objPrimitive.Add(ObjectsPrimitive.Cylinder, (GameObject)Resources.Load(@"Primitives/Cylinder", typeof(GameObject)));
        objPrimitive.Add(ObjectsPrimitive.Cone, (GameObject)Resources.Load(@"Primitives/Cone", typeof(GameObject)));
        objPrimitive.Add(ObjectsPrimitive.Sphere, (GameObject)Resources.Load(@"Primitives/Sphere", typeof(GameObject)));
        objPrimitive.Add(ObjectsPrimitive.Pyramid, (GameObject)Resources.Load(@"Primitives/Pyramid", typeof(GameObject)));

        objFixtures.Add(ObjectsFixture.Movinghead1, (GameObject)Resources.Load(@"Fixtures/Moving", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Scan1, (GameObject)Resources.Load(@"Fixtures/Scan", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.LEDRound1, (GameObject)Resources.Load(@"Fixtures/LEDRound", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.LEDRect1, (GameObject)Resources.Load(@"Fixtures/LEDRect", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Panel1, (GameObject)Resources.Load(@"Fixtures/Panel", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.PanelZ1, (GameObject)Resources.Load(@"Fixtures/PanelZ", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.MovingPanel1, (GameObject)Resources.Load(@"Fixtures/MovingPanel", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Fog1, (GameObject)Resources.Load(@"Fixtures/Fog", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Ribalta1, (GameObject)Resources.Load(@"Fixtures/Ribalta", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Brut1, (GameObject)Resources.Load(@"Fixtures/Brut", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.LEDRound2, (GameObject)Resources.Load(@"Fixtures/LEDRoundExt", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.LEDRect2, (GameObject)Resources.Load(@"Fixtures/LEDRectExt", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.MovingPanelRound1, (GameObject)Resources.Load(@"Fixtures/MovingPanelRound", typeof(GameObject)));
        objFixtures.Add(ObjectsFixture.Ring1, (GameObject)Resources.Load(@"Fixtures/Ring", typeof(GameObject)));

        objHD.Add((GameObject)Resources.Load(@"HDs/1", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/2", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/3", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/4", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/5", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/6", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/7", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/8", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/9", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/10", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/11", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/12", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/13", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/14", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/15", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/16", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/17", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/18", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/19", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/20", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/21", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/22", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/23", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/24", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/25", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/26", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/27", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/28", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/29", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/30", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/31", typeof(GameObject)));
        objHD.Add((GameObject)Resources.Load(@"HDs/32", typeof(GameObject)));

        Camera[] cameras = FindObjectsByType<Camera>(FindObjectsSortMode.None);

        foreach (Camera camera in cameras)
        {
            if (camera.tag == "MainCamera")
            {
                mainCameras.Add(camera);
            }
        }

    }

    /// <summary>
    /// For example, intensity 50 gives l.intensity 10 * 0.5 = 5, and distance 40 gives range 40
    /// with a fall-off start of 2. The byte is divided by 100f, so this is float division, and
    /// values above 100 give more than 10.
    /// </summary>
    public void StandarizeSpot(Light l, byte distance, byte intensity, bool isPrism)
    {

        var beam = l.GetComponentInChildren<VolumetricLightBeam>();
        l.intensity = 10f * (intensity / 100f);
        l.range = distance;
        l.renderMode = LightRenderMode.ForcePixel;
        if (beam != null)
        {
            // SetFog reads ixdeviaIsPrism, so it must be set before the SetFog call below.
            beam.ixdeviaIsPrism = isPrism;
            beam.intensityFromLight = false;
            beam.intensityModeAdvanced = false;
            beam.trackChangesDuringPlaytime = true;
            beam.noiseEnabled = true;
            beam.noiseIntensity = 0.6f;
            beam.fallOffStart = distance * 0.05f;
            
        }
        // Registering before SetFog means later FogLevel changes also reach this light.
        fogLights.Add(l);
        SetFog(l);

    }
}
