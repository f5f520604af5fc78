/*
 * Serializable saved settings: loop time, cameras and fog level.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class IxdeviaSave
{
    public float LoopTime;

    public List<CameraModel> Cameras;

    public float FogLevel = 0.2f;
}
