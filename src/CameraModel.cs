/// <summary>
/// Pose of one navigation camera, in plain numbers so the save's JSON holds them: world position
/// and rotation as Euler angles in degrees.
/// </summary>
[System.Serializable]
public class CameraModel
{
    public float PositionX;
    public float PositionY;
    public float PositionZ;

    public float RotationX;
    public float RotationY;
    public float RotationZ;
}
