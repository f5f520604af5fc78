/*
 * Scene singleton that persists viewer settings under the name "Save". OnDisable writes the
 * cameras, the loop time and the fog slider value, and LoadValues reads the file once and caches
 * the result in Save.
 */
using zenvivel;
using UnityEngine;
using UnityEngine.UI;
using VLB;

public class SaveController : SingletonBehaviour<SaveController>
{
    private const string SAVE_NAME = "Save";

    [SerializeField] private CamerasController m_cameraController;
    [SerializeField] private CameraABController m_cameraABController;
    [SerializeField] private Slider m_fogSlider;
    [SerializeField] private zenvivel.Toggle m_showRibaltaMovingPanelBeam;

    public IxdeviaSave Save;

    private void OnDisable()
    {
        // Builds a fresh IxdeviaSave from the live controls. The cached Save field is not updated,
        // so LoadValues keeps returning the earlier copy.
        SaveManager.Save(new IxdeviaSave()
        {
            Cameras = m_cameraController.GetCameras(),
            LoopTime = m_cameraABController.Speed,
            FogLevel = m_fogSlider.value,
        }, SAVE_NAME);

    }

    /// <summary>
    /// Returns the cached copy if there is one. Otherwise it loads only when the file exists, and
    /// it returns null when there is neither. Once Save is set, later changes to the file are not
    /// picked up.
    /// </summary>
    public IxdeviaSave LoadValues()
    {
       if(Save == null &&  SaveManager.FileExist(SAVE_NAME))
       {
	        Save = SaveManager.Load<IxdeviaSave>(SAVE_NAME);
            return Save;
        }else
        {
            if(Save != null)
            {
                return Save;
            }else
            {
                return null;
            }
        }
    }


}
