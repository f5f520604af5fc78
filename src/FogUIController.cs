/*
 * Binds a fog slider to the shared fog level, starting from the saved value or 0.2.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FogUIController : MonoBehaviour
{
    [SerializeField] Slider m_sliderFog;
    [SerializeField] TextMeshProUGUI m_sliderText;
    [SerializeField] VisualizerGlobals m_vg;

    private void Start()
    {
        m_sliderFog.onValueChanged.AddListener(OnSliderChanged);
        IxdeviaSave res = SingletonBehaviour <SaveController>.Instance.LoadValues();
        if (res == null)
        {
            m_sliderFog.value = 0.2f;
        }
        else
        {
            m_sliderFog.value = res.FogLevel;
        }
        // Called directly because assigning an unchanged value does not raise onValueChanged.
        OnSliderChanged(m_sliderFog.value);
    }

    void OnSliderChanged(float value)
    {
        // The slider value times 50 is shown, so 0.2 reads 10%.
        m_sliderText.text = ((value * 50)).ToString("0") + "%";
        
        m_vg.FogLevel = value;
    }
}
