// Stand-in for UnityEngine's Screen, Application, Debug, Gizmos, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps screen size, prefs and assets in memory: Screen starts at 1080x1920, PlayerPrefs sit
    /// in a dictionary, and LoadAll filters World.assets by path prefix.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void reset() { width = 1080; height = 1920; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception exception) { Log("Exception: " + exception); }
        public static void Break() { Log("Debug.Break"); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Save writes nothing in this stub, unlike Unity, which writes the prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Resources
    {
        // Assets registered under path, or under a folder below it ("" is every asset), assignable to T.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.Trim('/');
            return World.assets.Where(a => path == "" || a.Key == path || a.Key.StartsWith(path + "/"))
                .Select(a => a.Value).OfType<T>().Where(a => a != null).ToArray();
        }
    }
}
