// Replacement for the iTween tweening plug-in: MoveTo, ScaleTo, ScaleFrom and ColorTo run by a component on the target, and iTweenPath's named paths.
using System;
using System.Collections;
using System.Collections.Generic;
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
    private bool begun;
    private bool stopped;
    private float?[] axes;
    private bool fromGiven;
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
        Vector3[] nodes = args["path"] as Vector3[];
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
        t.fromGiven = true;
        target.transform.localScale = t.from = t.Axes(t.to);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Color, args);
        t.channels = new float?[] { ToFloat(args["r"]), ToFloat(args["g"]), ToFloat(args["b"]), ToFloat(args["a"]) };
    }

    public static void Stop(GameObject target)
    {
        for (int i = running.Count - 1; i >= 0; i--)
            if (ReferenceEquals(running[i].gameObject, target))
                running[i].Finish();
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        running.RemoveAll(r => r == null);
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.time = ToFloat(args["time"]) ?? 1f;
        t.delay = ToFloat(args["delay"]) ?? 0f;
        // A missing or unknown easeType gives linear, while iTween defaults to easeOutExpo; names
        // are matched case-blind against this stub's LeanTweenType, so iTween-only names such as
        // spring also give linear.
        t.ease = EaseByName(args["easeType"]);
        // Only x and y are read, so z is kept, while iTween also reads z and a whole position or
        // scale vector.
        t.axes = new float?[] { ToFloat(args["x"]), ToFloat(args["y"]) };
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
        if (!begun)
        {
            begun = true;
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
                {
                    from = transform.localScale;
                    to = Axes(from);
                }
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
        points.Add(transform.position);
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

    /// <summary>
    /// Straight lines join the nodes here, while iTween moves along a curved spline through them.
    /// </summary>
    private Vector3 PathPoint(float v)
    {
        float distance = v * lengths[lengths.Length - 1];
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
        return new Vector3(axes[0] ?? current.x, axes[1] ?? current.y, current.z);
    }

    private static LeanTweenType EaseByName(object name)
    {
        LeanTweenType ease;
        if (name != null && Enum.TryParse(name.ToString(), true, out ease))
            return ease;
        return LeanTweenType.linear;
    }

    // Values may be int, float or double; a missing key gives null.
    private static float? ToFloat(object value)
    {
        if (value == null)
            return null;
        return Convert.ToSingle(value);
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
