// Stand-in for the Unity engine: Input, Time, Debug, Application, PlayerPrefs, Resources and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static bool pressed, down, up;
        internal static Vector3 position;
        internal static List<KeyCode> keys = new List<KeyCode>();

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static Vector3 mousePosition { get { return position; } }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, not to Unity's console.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get; set; } = "com.zalrelixstudio.cutit";
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Unlike Unity, nothing is opened: the URL is only logged and recorded.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); EngineHost.OpenedUrls.Add(url); }

        /// <summary>
        /// Unity's Quit ends the player; here it only sets a flag on the host.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    // Values are int or string; the whole table is written to the JSON file after every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;

        static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }

        internal static void Load()
        {
            file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(file)) file = "playerprefs.json";
            data = new Dictionary<string, object>();
            if (!File.Exists(file)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var p in doc.RootElement.EnumerateObject())
                data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }

        public static void Save()
        {
            var d = Data;
            File.WriteAllText(file, JsonSerializer.Serialize(d));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return EngineHost.resources.TryGetValue(path, out var o) ? o as T : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
