// A stand-in for Unity's audio (printed), UI, TextMeshPro, HDRP camera data and scene loading.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioClip : Object { public AudioClip(string name) => this.name = name; }
    public static class AudioListener { public static bool pause; }
    public class Camera : Behaviour { public float fieldOfView = 60; }
    public class CanvasGroup : Behaviour { public float alpha = 1; }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public void PlayOneShot(AudioClip clip) { if (!AudioListener.pause) Console.WriteLine($"[sound] {clip.name} at pitch {pitch:0.00}"); }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> listeners;
        public void AddListener(Action<T> call) => listeners += call;
        public void RemoveAllListeners() => listeners = null;
        public void Invoke(T value) => listeners?.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    public class ValueControl<T> : Behaviour
    {
        protected T current;
        public UnityEvent<T> onValueChanged = new();
        protected void Set(T value) { if (!Equals(current, value)) onValueChanged.Invoke(current = value); }
    }

    /// <summary>
    /// Unity's Slider clamps value between minValue and maxValue, but this stub keeps any float.
    /// </summary>
    public class Slider : ValueControl<float> { public float value { get => current; set => Set(value); } }
    public class Toggle : ValueControl<bool> { public bool isOn { get => current; set => Set(value); } }
    public class Button : Behaviour { public UnityEvent onClick = new(); }
    public class Image : Behaviour { public Color color = Color.white; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text = ""; }

    public class TMP_Dropdown : UnityEngine.UI.ValueControl<int>
    {
        public List<string> options = new();
        public int value { get => current; set => Set(Math.Clamp(value, 0, Math.Max(0, options.Count - 1))); }
        public void ClearOptions() { options.Clear(); current = 0; }
        public void AddOptions(List<string> added) => options.AddRange(added);
        /// <summary>
        /// This does nothing here, whereas in TextMeshPro it redraws the caption for the current
        /// option.
        /// </summary>
        public void RefreshShownValue() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new();
        /// <summary>
        /// Any name is stored and SetFloat always returns true, whereas Unity's AudioMixer accepts
        /// only exposed parameters.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalCameraData : Behaviour
    {
        public bool allowDynamicResolution, allowDeepLearningSuperSampling, deepLearningSuperSamplingUseCustomQualitySettings;
        public uint deepLearningSuperSamplingQuality;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Host.loading = new() { scene = name, progress = 0.9f };
        public static AsyncOperation LoadSceneAsync(string name) => Host.loading = new() { scene = name };
    }
}
