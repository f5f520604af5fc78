/*
 * Passes the start/stop toggle's state to subscribers of OnStartRecordChange and lets callers set
 * the path label's text.
 */
using zenvivel;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RecorderUIController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_pathText;
    [SerializeField]
    private zenvivel.Toggle m_startStopToggle;

    /// <summary>
    /// Receives the toggle's IsOn value after each change; with no subscribers the change is
    /// dropped.
    /// </summary>
    public Action<bool> OnStartRecordChange;

    private void Awake()
    {
        m_startStopToggle.OnChangeValue.AddListener(OnStartStopChange);        
    }

    private void OnStartStopChange()
    {
        if(OnStartRecordChange != null)
        {
            OnStartRecordChange(m_startStopToggle.IsOn);
        }
    }

    public void ChangeText(string text)
    {
        m_pathText.text = text;
    }

}
