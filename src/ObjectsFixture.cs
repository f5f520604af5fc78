/// <summary>
/// The fixture prefabs that VisualizerGlobals loads, by the key GameManager places them with.
/// </summary>
public enum ObjectsFixture
{
    Movinghead1,
    Scan1,
    LEDRound1,
    LEDRect1,
    Panel1,
    PanelZ1,
    MovingPanel1,
    Fog1,
    Ribalta1,
    Brut1,
    LEDRound2,
    LEDRect2,
    MovingPanelRound1,
    Ring1
}
