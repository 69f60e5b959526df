// Replacement for the iTween tweening plug-in: MoveTo, ScaleTo, ScaleFrom and ColorTo run by a component on the target, and iTweenPath's named paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, MovePath, Scale, Color }

    private static readonly List<iTween> running = new List<iTween>();

    private Kind kind;
    private float time;
    private float delay;
    private float passed;
    private LeanTweenType ease;
    private bool started;
    private bool stopped;
    private float?[] axes;
    private bool toGiven, fromGiven;
    private Vector3 from;
    private Vector3 to;
    private float?[] channels;
    private Color fromColor;
    private Color toColor;
    private Vector3[] path;
    private float[] lengths;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] nodes = Get(args, "path") as Vector3[];
        if (nodes != null)
        {
            iTween t = Launch(target, Kind.MovePath, args);
            t.path = (Vector3[])nodes.Clone();
        }
        else
            Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    // The scale jumps to the given values at once and tweens back to where it was.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Scale, args);
        t.to = target.transform.localScale;
        t.toGiven = t.fromGiven = true;
        target.transform.localScale = t.from = t.Axes(t.to);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Color, args);
        t.channels = new float?[] { ToFloat(Get(args, "r")), ToFloat(Get(args, "g")), ToFloat(Get(args, "b")), ToFloat(Get(args, "a")) };
    }

    public static void Stop(GameObject target)
    {
        for (int i = running.Count - 1; i >= 0; i--)
        {
            iTween t = running[i];
            if (t == null || t.stopped)
                running.RemoveAt(i);
            else if (ReferenceEquals(t.gameObject, target))
                t.Finish();
        }
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        running.RemoveAll(r => r == null);
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.time = ToFloat(Get(args, "time")) ?? 1f;
        t.delay = ToFloat(Get(args, "delay")) ?? 0f;
        t.ease = EaseByName(Get(args, "easeType"));
        t.axes = new float?[] { ToFloat(Get(args, "x")), ToFloat(Get(args, "y")), ToFloat(Get(args, "z")) };
        running.Add(t);
        return t;
    }

    void Update()
    {
        if (stopped)
            return;
        passed += Time.deltaTime;
        if (passed < delay)
            return;
        if (!started)
        {
            started = true;
            Begin();
        }
        float ratio = time > 0f ? Mathf.Clamp01((passed - delay) / time) : 1f;
        Apply(LeanTween.Ease(ease, ratio));
        if (ratio >= 1f)
            Finish();
    }

    private void Finish()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    // Start values are taken when the delay is over, so queued moves follow on from each other.
    private void Begin()
    {
        switch (kind)
        {
            case Kind.Move:
                from = transform.position;
                to = Axes(from);
                break;
            case Kind.Scale:
                if (!fromGiven)
                    from = transform.localScale;
                if (!toGiven)
                    to = Axes(from);
                break;
            case Kind.Color:
                if (renderer == null)
                    break;
                fromColor = renderer.material.color;
                toColor = new Color(channels[0] ?? fromColor.r, channels[1] ?? fromColor.g, channels[2] ?? fromColor.b, channels[3] ?? fromColor.a);
                break;
            case Kind.MovePath:
                BeginPath();
                break;
        }
    }

    // The path starts from where the object is and runs through the nodes at an even speed.
    private void BeginPath()
    {
        List<Vector3> points = new List<Vector3>();
        Vector3 start = transform.position;
        if (path.Length == 0 || (path[0] - start).magnitude > 0.0001f)
            points.Add(start);
        points.AddRange(path);
        path = points.ToArray();
        lengths = new float[path.Length];
        for (int i = 1; i < path.Length; i++)
            lengths[i] = lengths[i - 1] + (path[i] - path[i - 1]).magnitude;
    }

    private void Apply(float v)
    {
        switch (kind)
        {
            case Kind.Move:
                transform.position = from + (to - from) * v;
                break;
            case Kind.Scale:
                transform.localScale = from + (to - from) * v;
                break;
            case Kind.Color:
                if (renderer == null)
                    break;
                renderer.material.color = new Color(
                    fromColor.r + (toColor.r - fromColor.r) * v,
                    fromColor.g + (toColor.g - fromColor.g) * v,
                    fromColor.b + (toColor.b - fromColor.b) * v,
                    fromColor.a + (toColor.a - fromColor.a) * v);
                break;
            case Kind.MovePath:
                transform.position = PathPoint(v);
                break;
        }
    }

    private Vector3 PathPoint(float v)
    {
        float total = lengths[lengths.Length - 1];
        if (total <= 0f)
            return path[path.Length - 1];
        float distance = Mathf.Clamp(v, 0f, 1f) * total;
        for (int i = 1; i < path.Length; i++)
        {
            if (distance <= lengths[i])
            {
                float part = lengths[i] - lengths[i - 1];
                float t = part > 0f ? (distance - lengths[i - 1]) / part : 1f;
                return path[i - 1] + (path[i] - path[i - 1]) * t;
            }
        }
        return path[path.Length - 1];
    }

    private Vector3 Axes(Vector3 current)
    {
        return new Vector3(axes[0] ?? current.x, axes[1] ?? current.y, axes[2] ?? current.z);
    }

    private static LeanTweenType EaseByName(object name)
    {
        LeanTweenType ease;
        if (name != null && Enum.TryParse(name.ToString(), true, out ease))
            return ease;
        return LeanTweenType.linear;
    }

    // Keys are matched as given; values may be int, float or double.
    private static object Get(Hashtable args, string key)
    {
        if (args.Contains(key))
            return args[key];
        return null;
    }

    private static float? ToFloat(object value)
    {
        if (value == null)
            return null;
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }
}

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    public static Vector3[] GetPath(string requestedName)
    {
        foreach (UnityEngine.Object found in FindObjectsOfType(typeof(iTweenPath)))
        {
            iTweenPath p = (iTweenPath)found;
            if (p.pathName == requestedName)
                return p.nodes.ToArray();
        }
        Debug.Log("iTweenPath: no path named " + requestedName);
        return null;
    }
}
