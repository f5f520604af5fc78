/*
 * Keeps a following recorder camera aimed at either the current A/B camera or the camera chosen by
 * navigation. Start looks up the scene's camera controllers and subscribes to the A/B start/stop
 * and record toggles. The A/B handler sets a shared flag and retargets the follower, and the
 * navigation handler retargets it only while that flag is false.
 */
using UnityEngine;
using zenvivel;
public class RecorderController : MonoBehaviour
{
    [SerializeField]
    private RecorderUIController m_recorderUIController;
    [SerializeField]
    private TranformCopyPath m_recorderCamera;
    [SerializeField]
    private CameraABUIController m_cameraABUI;
    [SerializeField]
    private Camera m_camera;

    private CamerasController m_cameraController;
    private CameraABController m_cameraABController;

    /// <summary>
    /// Set only by OnStartStopCamerAB and read by OnChangeNavigation to decide whether a navigation
    /// change may retarget the follower.
    /// </summary>
    private bool m_isRunningCameraAB;

    private void Start()
    {
        m_cameraController = FindFirstObjectByType<CamerasController>();
        if (m_cameraController != null)
        {
            // Navigation changes during an A/B run leave the recording camera on the A/B camera.
            m_cameraController.OnCameraChangeNavigation += OnChangeNavigation;
        }
        else            
            Debug.LogWarning("There is no camera controller on scene");
        m_cameraABController = FindFirstObjectByType<CameraABController>();
        

        // Keeps frames updating when the window loses focus, so the follower keeps tracking.
        Application.runInBackground = true;
        m_cameraABUI.OnStartStopChange += OnStartStopCamerAB;
        m_recorderUIController.OnStartRecordChange += OnChangeRecord;

    }

    private void OnStartStopCamerAB(bool start)
    {
        if (start)
        {
            m_isRunningCameraAB = true;
            if(m_recorderCamera != null)
            {
                m_recorderCamera.Target = m_cameraABController.GetCurrentCamera.transform;
               
            }           
        }
        else
        {
            m_isRunningCameraAB = false;
            if (m_recorderCamera)
            {
                // Stopping returns the follower to whatever camera navigation currently has
                // selected.
                m_recorderCamera.Target = m_cameraController.GetCurrentSelected.transform;
            }          
        }
    }

    private void OnChangeNavigation(CameraBehaviour currentCameraSelected)
    {
        if(m_recorderCamera != null && !m_isRunningCameraAB)
        {
            m_recorderCamera.Target = currentCameraSelected.transform;
        }
    }

    private void OnChangeRecord(bool start)
    {

    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
