using UnityEngine;

/// <summary>
/// While a run is on, moves its camera from point A to point B and back, one loop in Speed
/// seconds. CameraABUIController starts and stops the run.
/// </summary>
public class CameraABController : MonoBehaviour
{
    [SerializeField] private Camera m_camera;
    [SerializeField] private Transform m_pointA;
    [SerializeField] private Transform m_pointB;
    [SerializeField] private CameraABUIController m_cameraABUI;

    /// <summary>
    /// Loop time in seconds; SaveController saves it as LoopTime.
    /// </summary>
    public float Speed = 10f;

    private bool m_isRunning;
    private float m_time;

    public Camera GetCurrentCamera
    {
        get { return m_camera; }
    }

    private void Start()
    {
        m_cameraABUI.OnStartStopChange += OnStartStop;
    }

    private void OnStartStop(bool start)
    {
        m_isRunning = start;
        m_time = 0f;
    }

    private void Update()
    {
        if (m_isRunning)
        {
            m_time += Time.deltaTime;
            // The first half of the loop goes from A to B, the second half back.
            float t = Mathf.PingPong(m_time * 2f / Speed, 1f);
            m_camera.transform.position = Vector3.Lerp(m_pointA.position, m_pointB.position, t);
            m_camera.transform.rotation = Quaternion.Lerp(m_pointA.rotation, m_pointB.rotation, t);
        }
    }
}
