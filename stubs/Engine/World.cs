// Stand-in for the Unity engine (UnityEngine): the scene, the engine's messages, cloning,
// destruction, invokes, coroutines and the frame loop that the host part drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        internal static bool building, makingPrefab, layoutEvent;
        internal static string pendingLevel;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToList();
        internal static IEnumerable<MonoBehaviour> Scripts() => SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // Sends a message by name, public or not; an exception is logged, as the engine does.
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null || mb.destroyed) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(mb.GetType().Name + "." + name + ": " + ex.InnerException);
                UnityEngine.Host.EngineHost.Errors.Add(mb.GetType().Name + "." + name + ": " + ex.InnerException.Message);
            }
        }

        internal static void Added(MonoBehaviour mb)
        {
            if (building) { waking.Add(mb); return; }
            if (mb.gameObject.InScene) Wake(new List<MonoBehaviour> { mb });
        }

        static void Wake(List<MonoBehaviour> list)
        {
            foreach (var mb in list) { mb.awoken = true; Send(mb, "Awake"); }
            foreach (var mb in list) Send(mb, "Main");
        }

        internal static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            var list = waking.Where(m => m.gameObject.InScene).ToList();
            waking.Clear();
            Wake(list);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source.transform, null, map).gameObject;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Wake(copy.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList());
            return copy;
        }

        static Transform CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
            map[source.gameObject] = go;
            map[source] = go.transform;
            if (parent != null) { go.transform.parent = parent; }
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (var c in source.gameObject.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in source.children.ToList()) CloneTree(child, go.transform, map);
            return go.transform;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    bool engine = t.Namespace == "UnityEngine" || !(from is MonoBehaviour);
                    // A script's private fields are never copied, even with SerializeField, and
                    // public reference values other than arrays and engine objects end up shared
                    // by the copy, while Unity's Instantiate copies the serialized fields, private
                    // SerializeField ones included.
                    if (!engine && !f.IsPublic) continue;
                    if (f.Name == "awoken" || f.Name == "started" || f.Name == "woken" || f.Name == "current") continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is System.Array a)
            {
                var c = (System.Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(CopyValue(c.GetValue(i), map), i);
                return c;
            }
            return v;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) DestroyNow(mb);
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && c.gameObject.InScene) Send(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => i.owner == c);
                coroutines.RemoveAll(r => r.owner == c);
            }
        }

        internal static void StepCoroutine(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            }
            catch (Exception ex)
            {
                coroutines.Remove(c);
                Debug.LogError("coroutine: " + ex);
                UnityEngine.Host.EngineHost.Errors.Add("coroutine: " + ex.Message);
                return;
            }
            // Any yielded value other than WaitForSeconds, a yielded coroutine included, resumes
            // on the next frame, while Unity waits for a yielded coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            // Play on Awake starts here at the beginning of the next frame, while Unity starts the
            // sound as soon as the source is enabled.
            foreach (var a in SceneObjects().SelectMany(g => g.components).OfType<AudioSource>().Where(a => !a.woken).ToList())
            {
                a.woken = true;
                if (a.playOnAwake && a.clip != null) a.Play();
            }
            foreach (var mb in Scripts().Where(m => !m.started)) { mb.started = true; Send(mb, "Start"); }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame with that frame's step, while Unity runs it at a
                // fixed timestep, zero or more times per frame.
                foreach (var mb in Scripts()) Send(mb, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (var mb in Scripts()) Send(mb, "Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (i.repeat >= 0) i.due += i.repeat; else invokes.Remove(i);
                Send(i.owner, i.method);
            }
            foreach (var c in coroutines.Where(c => c.resumeAt <= Time.time).ToList()) StepCoroutine(c);
            foreach (var a in SceneObjects().SelectMany(g => g.components).OfType<AudioSource>().ToList()) a.Advance(Time.step);
            // A Layout pass runs only when layoutEvent is set, while Unity sends Layout ahead of
            // each Repaint unless a script turns off useGUILayout.
            if (layoutEvent)
            {
                Event.current.type = EventType.Layout;
                foreach (var mb in Scripts()) Send(mb, "OnGUI");
            }
            Event.current.type = EventType.Repaint;
            GUI.BeginPass();
            foreach (var mb in Scripts()) Send(mb, "OnGUI");
            GUI.EndPass();
            foreach (var d in doomed.ToList()) { doomed.Remove(d); DestroyNow(d); }
            if (pendingLevel != null) { var level = pendingLevel; pendingLevel = null; Load(level); }
        }

        internal static void Load(string level)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep && !g.isPrefab).ToList()) DestroyNow(go);
            Application.loadedLevelName = level;
            Application.loadedLevel = sceneOrder.IndexOf(level);
            if (scenes.TryGetValue(level, out var builder)) Build(builder);
        }

        internal static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); waking.Clear();
            pendingLevel = null; layoutEvent = false;
            scenes.Clear(); sceneOrder.Clear();
        }
    }
}
