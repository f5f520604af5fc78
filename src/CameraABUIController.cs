using System;
using UnityEngine;

public class CameraABUIController : MonoBehaviour
{
    [SerializeField]
    private zenvivel.Toggle m_startStopToggle;

    public Action<bool> OnStartStopChange;

    private void Awake()
    {
        // Subscribes in Awake so the toggle is wired before the controllers subscribe in Start.
        m_startStopToggle.OnChangeValue.AddListener(OnToggleChange);
    }

    private void OnToggleChange()
    {
        if (OnStartStopChange != null)
        {
            OnStartStopChange(m_startStopToggle.IsOn);
        }
    }
}
