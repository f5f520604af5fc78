/// <summary>
/// The primitive prefabs that VisualizerGlobals loads, by the key GameManager places them with.
/// </summary>
public enum ObjectsPrimitive
{
    Cube,
    Cylinder,
    Cone,
    Sphere,
    Pyramid
}
