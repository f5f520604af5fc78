// Stand-in for the Unity engine's modules and packages that the scripts import: UI, events, event
// systems, scene management, social platforms, TextMesh Pro and the volumetric light beam.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0) => listeners.ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float _value;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Another value calls onValueChanged.
        public float value
        {
            get => _value;
            set
            {
                if (value != _value)
                {
                    _value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        internal override string Describe() => $"Slider value {Mathf.Text(_value)}";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Loads an empty scene: every object goes but those kept by DontDestroyOnLoad.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(null);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        internal override string Describe() => $"Text \"{text}\"";
    }
}

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour
    {
        public bool ixdeviaIsPrism;
        public float intensityGlobal = 1f;
        public float intensityInside = 1f;
        public float intensityOutside = 1f;
        public bool intensityFromLight = true;
        public bool intensityModeAdvanced;
        public bool trackChangesDuringPlaytime;
        public bool noiseEnabled;
        public float noiseIntensity = 0.5f;
        public float fallOffStart;
        public bool spotAngleFromLight = true;
        public float spotAngle = 35f;
        public bool colorFromLight = true;
        public Color color = new Color(1f, 1f, 1f);

        internal override string Describe() =>
            $"Beam {(enabled ? "on" : "off")} intensityGlobal {Mathf.Text(intensityGlobal)} spotAngle {Mathf.Text(spotAngle)} prism {ixdeviaIsPrism} color {color}";
    }
}
