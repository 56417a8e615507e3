// Stand-in for Unity's engine services: Resources (the files under src/Resources, copied beside the
// build, and objects a test registers), PlayerPrefs in memory, Debug on standard output, and
// Application, Screen, Input and SystemInfo with plain values (no key pressed, 1080x1920).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text.TrimStart('\uFEFF'); }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

        /// <summary>Folder of the data files, Resources/ beside the build.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Serves obj at path, as the Unity editor's Resources folder would: a prefab (a GameObject
        /// and its children) is an asset, kept out of the scene and its frames.
        /// </summary>
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject go)
            {
                go.m_IsAsset = true;
                EngineLoop.s_Objects.Remove(go);
            }
            s_Registered[path] = obj;
        }

        internal static void Clear() { s_Registered.Clear(); }

        public static Object Load(string path)
        {
            if (s_Registered.TryGetValue(path, out Object obj)) return obj;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            string file = Path.GetFileName(path);
            // Any file under the folder whose name without its extension matches is read as a
            // TextAsset of its text, whatever its kind; Unity gives images as textures and the
            // like.
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, file + ".*"))
                    if (Path.GetFileNameWithoutExtension(f) == file)
                        return new TextAsset(File.ReadAllText(f)) { name = file };
            // Unity returns null here without logging; this stub also writes a warning.
            Debug.LogWarning("Resources: nothing at " + path);
            return null;
        }
        public static Object Load(string path, Type type)
        {
            Object obj = Load(path);
            return obj != null && type.IsInstanceOfType(obj) ? obj : null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // As in Unity, the request is done on a later frame, never at once.
            return new ResourceRequest { asset = Load(path), m_DoneFrame = Time.frameCount + 1 };
        }
        /// <summary>
        /// Frees nothing and is done at once, whereas Unity unloads unreferenced assets over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true, whereas Unity gives false in release player builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            // The stack trace handed to listeners is always empty, unlike Unity, which passes one.
            Application.Log(text, type);
        }
    }

    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string text, LogType type) { if (logMessageReceived != null) logMessageReceived(text, string.Empty, type); }

        public static int targetFrameRate = -1;
        public static bool runInBackground;
        /// <summary>The device's language; a setting of this stand-in (English unless changed).</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentData")).FullName;
        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public enum KeyCode { None, K, L, S, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity { get { return Vector3.zero; } }
    }

    public static class Input
    {
        static Gyroscope s_Gyro = new Gyroscope();
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static Gyroscope gyro { get { return s_Gyro; } }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get { return false; } }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes no file, whereas Unity saves a PNG of the screen.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}
