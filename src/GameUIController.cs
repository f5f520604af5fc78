/*
 * Button handlers that toggle the options panel, toggle the always-on-top window state and quit.
 */
using UnityEngine;
using TMPro;

public class GameUIController : MonoBehaviour
{
    [SerializeField] GameObject m_optionsUI;

    /// <summary>
    /// Starts true; each click flips it and reapplies it to the window.
    /// </summary>
    private bool _onTop =true;
    [SerializeField] AlwaysOnTop m_alwaysOnTopScript;

    public void OnShowClick()
    {
        m_optionsUI.SetActive(!m_optionsUI.activeSelf);
    }

    public void OnTopClick()
    {
        _onTop=!_onTop;
        m_alwaysOnTopScript.AssignTopmostWindow("Ixdevia3D", _onTop );
    }

    public void OnExitClick() {
        Application.Quit();
    }
}
