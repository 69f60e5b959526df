// Stand-in for the Unity engine (UnityEngine): time, input, screen, preferences, random numbers,
// levels, resources, logging and device information.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float step = 0.02f;
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static void BeginFrame()
        {
            // Every frame lasts the fixed step scaled by timeScale, so at scale 1 time advances
            // exactly 0.02 per frame, whereas Unity measures the real frame time.
            deltaTime = step * timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }
        internal static void Reset() { timeScale = 1; time = deltaTime = realtimeSinceStartup = 0; }
    }

    public enum TouchPhase { Began, Stationary }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal class Finger { public int id; public Vector2 position; public bool began, ended, gone; }
        internal static readonly List<Finger> fingers = new List<Finger>();
        internal static readonly HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>(), buttonsDown = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string[] joysticks = new string[0];
        static Touch[] current = new Touch[0];

        internal static void BeginFrame()
        {
            fingers.RemoveAll(f => f.gone);
            current = fingers.Select(f => new Touch
            {
                fingerId = f.id, position = f.position,
                phase = f.began ? TouchPhase.Began : TouchPhase.Stationary
            }).ToArray();
            foreach (var f in fingers) { f.began = false; f.gone = f.ended; }
            buttonsDown.Clear(); buttonsDown.UnionWith(buttons.Except(buttonsBefore));
            buttonsBefore.Clear(); buttonsBefore.UnionWith(buttons);
            keysDown.Clear(); keysDown.UnionWith(keys.Except(keysBefore));
            keysBefore.Clear(); keysBefore.UnionWith(keys);
        }
        internal static void Reset()
        {
            fingers.Clear(); buttons.Clear(); buttonsBefore.Clear(); buttonsDown.Clear();
            keys.Clear(); keysBefore.Clear(); keysDown.Clear(); axes.Clear();
            joysticks = new string[0]; current = new Touch[0];
        }

        public static Touch[] touches => current;
        public static int touchCount => current.Length;
        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static string[] GetJoystickNames() => joysticks;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 800;
        public static bool showCursor = true;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => GetInt(key, 0);
        /// <summary>
        /// Values live only in memory for the life of the program, while Unity's PlayerPrefs are
        /// saved between runs.
        /// </summary>
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed gives the same numbers on every run, while Unity seeds its generator
        /// differently at each start.
        /// </summary>
        static System.Random generator = new System.Random(0);
        internal static void Reset() => generator = new System.Random(0);
        public static float value => (float)generator.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isQuitting { get; internal set; }
        internal static readonly List<string> requests = new List<string>();
        public static void LoadLevel(string name) { requests.Add(name); World.pendingLevel = name; }
        public static void LoadLevel(int index) => LoadLevel(index >= 0 && index < World.sceneOrder.Count ? World.sceneOrder[index] : "#" + index);
        public static void Quit() => isQuitting = true;
    }

    public static class Resources
    {
        internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>
        /// Looks only for a .png, .mat or .ttf file in a Resources folder beside the program. A
        /// texture gets just the width and height from its PNG header, and a material or font gets
        /// just its name.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(root, path);
            if (File.Exists(file + ".png"))
            {
                var head = new byte[24];
                using (var s = File.OpenRead(file + ".png")) s.ReadExactly(head, 0, 24);
                int w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                int h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                return new Texture2D(w, h) { name = Path.GetFileName(path) };
            }
            if (File.Exists(file + ".mat")) return new Material(Path.GetFileName(path));
            if (File.Exists(file + ".ttf")) return new Font(Path.GetFileName(path));
            return null;
        }
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();
        static void Write(string kind, object message)
        {
            messages.Add(kind + message);
            if (kind == "error: ") Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("warning: ", message);
        internal static void LogError(object message) => Write("error: ", message);
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; internal set; } = "PC";
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }
}
