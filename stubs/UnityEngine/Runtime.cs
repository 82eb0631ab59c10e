// Stand-in for Unity's runtime services: Time, Input (set by the host each frame), Screen, Camera,
// Application, PlayerPrefs (kept in a file under persistentDataPath), Resources, Debug and the
// script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Scaled time since the start.</summary>
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // Unity also caps deltaTime at Time.maximumDeltaTime. This stub does not, so a long
            // host frame passes through in full.
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool s_Down, s_Held, s_Up;
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 and an empty array in this stub, unlike Unity, which reports the current
        /// touches. Pointer input here comes only through PointerDown and PointerUp.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        /// <summary>The host's pointer is on the UI.</summary>
        public static bool pointerOverUI { get; set; }

        /// <summary>
        /// Only the name "Fire1" is known here, and any other name gives false. Unity reads buttons
        /// from its input settings and throws for a name that is not set up.
        /// </summary>
        public static bool GetButtonDown(string button) { return button == "Fire1" && s_Down; }
        public static bool GetButton(string button) { return button == "Fire1" && s_Held; }
        public static bool GetButtonUp(string button) { return button == "Fire1" && s_Up; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

        /// <summary>Host: the pointer goes down (or stays down) for the next frame.</summary>
        public static void PointerDown(Vector3 position, bool overUI)
        {
            mousePosition = position;
            pointerOverUI = overUI;
            s_Down = !s_Held;
            s_Held = true;
        }

        /// <summary>Host: the pointer goes up in the next frame.</summary>
        public static void PointerUp()
        {
            s_Up = s_Held;
            s_Held = false;
        }

        public static void KeyDown(KeyCode key) { s_Keys.Add(key); }

        internal static void EndFrame()
        {
            s_Down = false;
            s_Up = false;
            s_Keys.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    /// <summary>An orthographic camera; its own transform's position counts.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float Width { get { return orthographicSize * 2f * Screen.width / Screen.height; } }

        /// <summary>
        /// The projection is orthographic about the camera's position only. The camera's rotation
        /// and its rect are ignored here, though Unity takes both into account.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x / Width + 0.5f, d.y / (orthographicSize * 2f) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * Width, c.y + (v.y - 0.5f) * orthographicSize * 2f, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, Japanese }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";

        /// <summary>From the LANG setting (or the process's culture when it is not set).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Reads LC_ALL, then LANG, then the UI culture, and maps anything not Chinese or
                // Japanese to English. Unity asks the operating system and knows many more
                // languages. For example, "zh_HK.UTF-8" gives ChineseTraditional.
                var lang = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG");
                if (string.IsNullOrEmpty(lang)) lang = CultureInfo.CurrentUICulture.Name;
                lang = lang.Replace('-', '_');
                if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK")) return SystemLanguage.ChineseTraditional;
                if (lang.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the address, where Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }

        /// <summary>Ends the host's loop after this frame.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>Kept in memory; loaded from and saved to PlayerPrefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        internal static void Reset() { s_Values = null; }

        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Values are kept as strings. So GetInt on a key set by SetFloat, say "1.5", throws a
        /// FormatException here, where Unity returns the default for a key of another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads the files under Resources/ next to the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only a TextAsset from a .txt file loads; any other type gives null. Unity loads
            // assets of every type from Resources.
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
