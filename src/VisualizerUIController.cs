/*
 * Binds the fog slider to the OnFogChange callback and sets the slider from the saved fog level,
 * or to 0.5 when there is no save.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class VisualizerUIController : MonoBehaviour
{
    [SerializeField] private Slider m_sliderFog;

    public Action<float> OnFogChange;

    private void Awake()
    {


        // The listener is attached before the value is set, so the value change below already
        // calls OnFogChanged. OnFogChange must be assigned before this point for that call to
        // reach anyone.
        m_sliderFog.onValueChanged.AddListener(OnFogChanged);
        var save = SingletonBehaviour<SaveController>.Instance.LoadValues();

        if (save != null)
        {
            m_sliderFog.value = save.FogLevel;
        }
        else
        {
            m_sliderFog.value = 0.5f;
        }

    }

    private void OnFogChanged(float value)
    {
        if (OnFogChange != null)
        {
            // Forwards the slider's current value, which equals the event argument.
            OnFogChange(m_sliderFog.value);

        }
    }
}
