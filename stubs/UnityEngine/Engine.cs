// Stand-in for Unity's engine (UnityEngine): time, input, screen, application, player prefs, logging, GUI events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
    }

    public enum KeyCode { None, F }

    public static class Input
    {
        public static float GetAxis(string name) => Host.s_axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => Host.s_keys.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
        internal static void Reset() { width = 1920; height = 1080; }
    }

    public enum SystemLanguage { Chinese, English, Japanese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        /// <summary>From the machine's culture; the host may set it.</summary>
        public static SystemLanguage systemLanguage = FromCulture();
        static SystemLanguage FromCulture()
        {
            var c = CultureInfo.CurrentUICulture.Name;
            if (c.StartsWith("ja")) return SystemLanguage.Japanese;
            if (c.StartsWith("zh-Hans") || c == "zh-CN") return SystemLanguage.ChineseSimplified;
            if (c.StartsWith("zh-Hant") || c == "zh-TW") return SystemLanguage.ChineseTraditional;
            if (c.StartsWith("zh")) return SystemLanguage.Chinese;
            return c.StartsWith("en") || c == "" ? SystemLanguage.English : SystemLanguage.Unknown;
        }
        internal static void Reset() => systemLanguage = FromCulture();
        public static void OpenURL(string url) => Debug.Log("[Application] open URL " + url);
        public static void Quit() => Debug.Log("[Application] quit");
    }

    /// <summary>Kept in a file (UNITY_PLAYERPREFS, else playerprefs.txt in the working folder) so progress outlives a run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_data;
        static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";
        static Dictionary<string, string> Data
        {
            get
            {
                if (s_data == null)
                {
                    s_data = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_data[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return s_data;
            }
        }
        static void Save() => File.WriteAllLines(FilePath, Data.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));

        public static int GetInt(string key) => Data.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static void SetInt(string key, int value) { Data[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static string GetString(string key) => Data.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + message;
            Host.Logs.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);
    }

    public enum EventType { Repaint, Layout }

    public class Event
    {
        public EventType type = EventType.Layout;
        /// <summary>The event OnGUI is handling; the host sends OnGUI with a Repaint event.</summary>
        public static Event current = new Event();
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect rect, Texture texture, Material material) =>
            Debug.Log("[Graphics] draw " + (texture != null ? texture.name : "null") + " at " + rect);
    }
}
