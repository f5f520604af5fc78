using UnityEngine;

/// <summary>
/// Marks a navigation camera; CamerasController selects among them.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
}
