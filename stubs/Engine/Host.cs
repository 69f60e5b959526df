// The host's part of the Unity engine stand-in: what the engine's player and its scene files do
// around the scripts. Only the example and the tests call it: register scene builders by level
// name, load a scene, step frames, set touches, buttons, keys, axes, joysticks, the screen and the
// device and the GUI events, and read what the GUI drew and which levels were asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Host
{
    public static class EngineHost
    {
        public static readonly List<string> Errors = new List<string>();

        // A fresh world: no objects, scenes, prefs, input, time, GUI or records.
        public static void Reset()
        {
            World.Reset();
            Physics.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Time.Reset();
            Social.Reset();
            GUI.drawn.Clear(); GUI.drawing.Clear();
            GUI.color = Color.white; GUI.matrix = Matrix4x4.identity; GUI.depth = 0;
            Application.requests.Clear();
            Application.loadedLevel = -1; Application.loadedLevelName = ""; Application.isQuitting = false;
            AudioListener.volume = 1; AudioListener.pause = false;
            Screen.width = 1280; Screen.height = 800; Screen.showCursor = true;
            SystemInfo.deviceModel = "PC";
            Random.Reset();
            Debug.messages.Clear();
            Errors.Clear();
            FlurryAnalytics.Events.Clear(); UniRate.Events.Clear();
            com.amazon.device.gamecircle.AGSClient.Calls.Clear(); com.amazon.device.gamecircle.achievement.AGSAchievementsClient.Calls.Clear();
        }

        public static void Register(string level, Action builder)
        {
            World.scenes[level] = builder;
            if (!World.sceneOrder.Contains(level)) World.sceneOrder.Add(level);
        }

        // Loads a level at once: as Application.LoadLevel does at the end of a frame.
        public static void Load(string level) => World.Load(level);

        // Builds objects into the current scene, then sends Awake and Main to their scripts.
        public static void Build(Action builder) => World.Build(builder);

        // An object outside the scene, as a prefab is: not found, given no messages.
        public static GameObject Prefab(string name)
        {
            World.makingPrefab = true;
            try { return new GameObject(name); }
            finally { World.makingPrefab = false; }
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) World.Frame(); }
        public static void Seconds(float seconds) => Step((int)Math.Ceiling(seconds / Time.step - 1e-4));
        public static bool StepUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; World.Frame(); }
            return done();
        }

        public static IReadOnlyList<string> LevelRequests => Application.requests;
        public static IReadOnlyList<GUIDrawn> Drawn => GUI.drawn;
        public static IEnumerable<GameObject> SceneObjects => World.SceneObjects();

        public static void TouchDown(int id, float x, float y)
        {
            Input.fingers.RemoveAll(f => f.id == id);
            Input.fingers.Add(new Input.Finger { id = id, position = new Vector2(x, y), began = true });
        }
        public static void TouchMove(int id, float x, float y)
        {
            var f = Input.fingers.FirstOrDefault(g => g.id == id);
            if (f != null) f.position = new Vector2(x, y);
        }
        public static void TouchUp(int id) { foreach (var f in Input.fingers.Where(g => g.id == id)) f.ended = true; }
        public static void SetButton(string name, bool down) { if (down) Input.buttons.Add(name); else Input.buttons.Remove(name); }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetJoysticks(params string[] names) => Input.joysticks = names;
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetDeviceModel(string model) => SystemInfo.deviceModel = model;
        // Unity sends OnGUI once per GUI event: with this on, each frame sends a Layout event
        // before the Repaint event, as the engine does; off, the Repaint event alone.
        public static void SetLayoutEvent(bool on) => World.layoutEvent = on;
    }
}
