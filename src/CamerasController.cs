using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The navigation cameras and the selected one, the first at start.
/// </summary>
public class CamerasController : MonoBehaviour
{
    [SerializeField] private List<CameraBehaviour> m_cameras = new List<CameraBehaviour>();

    private int m_selected;

    public Action<CameraBehaviour> OnCameraChangeNavigation;

    public CameraBehaviour GetCurrentSelected
    {
        get { return m_cameras[m_selected]; }
    }

    /// <summary>
    /// Called by the camera buttons with the camera's index.
    /// </summary>
    public void OnCameraClick(int index)
    {
        m_selected = index;
        if (OnCameraChangeNavigation != null)
        {
            OnCameraChangeNavigation(GetCurrentSelected);
        }
    }

    /// <summary>
    /// The current pose of each camera, in order.
    /// </summary>
    public List<CameraModel> GetCameras()
    {
        List<CameraModel> cameras = new List<CameraModel>();
        foreach (CameraBehaviour cameraBehaviour in m_cameras)
        {
            Vector3 position = cameraBehaviour.transform.position;
            Vector3 rotation = cameraBehaviour.transform.rotation.eulerAngles;
            cameras.Add(new CameraModel()
            {
                PositionX = position.x,
                PositionY = position.y,
                PositionZ = position.z,
                RotationX = rotation.x,
                RotationY = rotation.y,
                RotationZ = rotation.z,
            });
        }
        return cameras;
    }
}
