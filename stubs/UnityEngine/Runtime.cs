// Stand-in for Unity's runtime services: time, input, screen, application, logging, Resources, the on-screen
// keyboard, immediate-mode GUI and gizmos, coroutine yield instructions and the script attributes. What the
// player and the phone would supply is set by the host through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done, stopped;
        internal int kind, stepFrame, stepPhase;
        internal float until;
        internal Coroutine nested;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
        public static float realtimeSinceStartup { get { return Engine.realtime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Vector3 mousePosition { get { return mouse; } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void EndFrame()
        {
            keysDown.Clear();
            GUILayout.pressed = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size starts at 1080 by 1920 and changes only when the host sets it, unlike Unity,
        /// where it reports the actual display.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// persistentDataPath is empty until the host sets it, unlike Unity, which gives a
        /// per-platform folder for the app.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = string.Empty;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static string identifier { get; internal set; } = "com.example.pix";

        internal static event Action<string> urlOpened;
        internal static bool quitRequested;

        /// <summary>
        /// Only raises urlOpened for the host to observe, whereas Unity opens the link in the
        /// system browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { urlOpened?.Invoke(url); }

        /// <summary>
        /// Only sets quitRequested for the host to read, whereas a Unity player exits.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        internal static void Log(string message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message, stackTrace, type); }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(Text(message), string.Empty, LogType.Log); }

        public static void LogWarning(object message) { Application.Log(Text(message), string.Empty, LogType.Warning); }

        public static void LogError(object message) { Application.Log(Text(message), string.Empty, LogType.Error); }

        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    // Reads Resources/PATH.* beside the game assembly as a TextAsset, or an asset the host registered under PATH.
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> registered = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue(path, out Object asset) && asset != null) return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            if (registered.TryGetValue(path, out Func<Object> make))
            {
                asset = make();
                if (asset is ScriptableObject so) Engine.Load(so);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = ReadText(path);
            if (asset == null) return null;
            loaded[path] = asset;
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// Searches only the keys the host registered that start with path, so files on disk are
        /// never returned, unlike Unity, which loads every asset under that Resources folder; as a
        /// plain prefix, the path "Foods" also matches a key "Foods2".
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            foreach (var key in registered.Keys.ToArray())
            {
                if (key.StartsWith(path) && Load(key, typeof(T)) is T asset) result.Add(asset);
            }
            return result.ToArray();
        }

        private static TextAsset ReadText(string path)
        {
            var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
            string folder = Path.Combine(game != null ? Path.GetDirectoryName(game.Location) : AppContext.BaseDirectory, "Resources");
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    // The phone's on-screen keyboard: the host types into the one open last.
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;

        public string text { get; set; }

        /// <summary>
        /// The keyboard type and autocorrection arguments are ignored and nothing is shown, whereas
        /// Unity opens the device keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
        {
            current = new TouchScreenKeyboard { text = text };
            return current;
        }
    }

    public static class GUILayout
    {
        internal static string pressed;

        // True for the label the host pressed in this frame.
        public static bool Button(string text) { return text == pressed; }
    }

    public static class Gizmos
    {
        internal static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();

        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
    }

    public class GUIStyle
    {
    }

    public sealed class GUISkin : ScriptableObject
    {
        /// <summary>
        /// Gives a new empty style for any name, unlike Unity, which returns the style of that name
        /// from the skin.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public sealed class Event
    {
        public static Event current { get; internal set; }

        public int button { get; set; }
        public EventType type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    // The player calls the static method when the game starts, before or after the first scene loads.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; private set; }

        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        // Raised once the loaded scene's objects are awake, before their Start.
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Loads at the end of the frame, as Unity does.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void Loaded(string sceneName) { sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.Audio
{
    // An asset of exposed volume parameters; nothing is mixed.
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Accepts any name and always returns true, and no sound is affected, unlike Unity, which
        /// returns false for a parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool ClearFloat(string name) { return values.Remove(name); }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.UI
{
    // Imported by scripts; nothing in it is called.
    internal static class Namespace
    {
    }
}

namespace UnityEngine.Assertions
{
    // Imported by scripts; nothing in it is called.
    internal static class Namespace
    {
    }
}
