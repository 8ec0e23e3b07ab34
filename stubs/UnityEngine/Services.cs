// Stand-in for the Unity engine's services (UnityEngine and its Events, UI, SceneManagement and
// Analytics namespaces): the log, PlayerPrefs in memory, resources without art, input the host sets,
// scene loads without scenes, events, and UI components that hold what is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(message, false); }

        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), false); }

        public static void LogWarning(object message) { Write("Warning: " + message, false); }

        public static void LogError(object message) { Write(message, true); }

        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), true); }

        public static void LogException(Exception exception) { Write(exception, true); }

        private static void Write(object message, bool error)
        {
            var line = (error ? "Error: " : string.Empty) + message;
            EngineHost.Log.Add(line);
            if (error) EngineHost.Errors.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void SetString(string key, string value) { Values[key] = value; }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>No art ships here: a blank placeholder of the asked type, named after the path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any path gives a new blank object of the asked type here, unlike Unity, which
            // returns null when no asset lies at the path.
            var placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
            placeholder.name = path;
            return placeholder;
        }
    }

    public static class Application
    {
        /// <summary>
        /// This stub only logs the address, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class QualitySettings
    {
        private static int _level;

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index) { _level = index; }
    }

    public enum KeyCode
    {
        None,
        Mouse0,
        Mouse1,
        Mouse2
    }

    /// <summary>Axes and buttons as the host set them.</summary>
    internal sealed class InputState
    {
        private readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private readonly HashSet<string> _buttons = new HashSet<string>();

        internal float Axis(string name)
        {
            float value;
            return _axes.TryGetValue(name, out value) ? value : 0f;
        }

        internal bool Button(string name) { return _buttons.Contains(name); }

        internal void SetAxis(string name, float value) { _axes[name] = value; }

        internal void SetButton(string name, bool down)
        {
            if (down) _buttons.Add(name);
            else _buttons.Remove(name);
        }

        internal void Clear()
        {
            _axes.Clear();
            _buttons.Clear();
        }
    }

    /// <summary>Device input: the axes and buttons the host holds.</summary>
    public static class Input
    {
        internal static readonly InputState State = new InputState();

        /// <summary>
        /// An axis the host never set reads 0 here, while Unity throws for an axis that is not set
        /// up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return State.Axis(axisName); }

        public static bool GetButton(string buttonName) { return State.Button(buttonName); }

        public static bool GetKey(KeyCode key) { return State.Button(key.ToString()); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>No scenes are written: the load destroys every object not kept and logs the index.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Root objects that are not kept are destroyed at once here, while Unity finishes a
            // scene load in the next frame.
            foreach (var go in Engine.Objects.Where(o => o.transform.parent == null && !o.Kept).ToArray()) Object.Destroy(go);
            Debug.Log("SceneManager.LoadScene " + sceneBuildIndex);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>Each event is logged.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            // Nothing is sent and Ok is always returned, while Unity's call can return other
            // results.
            Debug.Log("Analytics.CustomEvent " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics.Transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }
}
