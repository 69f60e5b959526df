// Replacement for the LeanTween tweening plug-in: tweens of position, path, scale, rotation, values and GUI rects, run by one updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only six ease types exist here; LeanTween's own enum has many more, such as easeOutBounce and
/// easeInOutSine.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInOutBounce,
    punch
}

public class LTRect
{
    public LTRect(float x, float y, float width, float height)
    {
        rect = new Rect(x, y, width, height);
    }

    public Rect rect { get; set; }
}

public class LTDescr
{
    internal enum Kind { Move, MoveLocalPath, Scale, Rotate, RotateAround, Value, RectMove, RectScale, DelayedCall }

    internal Kind kind;
    internal bool hasTarget;
    internal GameObject target;
    internal LTRect rectTarget;
    internal Vector3 from;
    internal Vector3 to;
    internal Vector3[] path;
    internal float angle;
    internal float lastAngle;
    internal Action<float> onValue;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool removed;
    internal bool useEstimatedTime;
    internal bool orientToPath;

    internal LTDescr(Kind kind, GameObject target, float time)
    {
        this.kind = kind;
        this.target = target;
        this.hasTarget = kind != Kind.RectMove && kind != Kind.RectScale && kind != Kind.DelayedCall;
        this.time = time;
    }

    public int id { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }

    public LTDescr setOrientToPath(bool orientToPath)
    {
        this.orientToPath = orientToPath;
        return this;
    }

    // Advances the tween by dt seconds; true once it has reached its end.
    internal bool Step(float dt)
    {
        passed += dt;
        if (passed < delay)
            return false;
        if (!started)
        {
            started = true;
            Begin();
        }
        float ratio = time > 0f ? Mathf.Clamp01((passed - delay) / time) : 1f;
        Apply(LeanTween.Ease(ease, ratio));
        return ratio >= 1f;
    }

    // Takes the start values when the delay is over, so chained tweens start where the last ended.
    private void Begin()
    {
        switch (kind)
        {
            case Kind.Move:
                from = target.transform.position;
                break;
            case Kind.Scale:
                from = target.transform.localScale;
                break;
            case Kind.Rotate:
                from = target.transform.eulerAngles;
                to = new Vector3(from.x + Wrap(to.x - from.x), from.y + Wrap(to.y - from.y), from.z + Wrap(to.z - from.z));
                break;
            case Kind.RotateAround:
                lastAngle = 0f;
                break;
            case Kind.RectMove:
                from = new Vector3(rectTarget.rect.x, rectTarget.rect.y, 0f);
                break;
            case Kind.RectScale:
                from = new Vector3(rectTarget.rect.width, rectTarget.rect.height, 0f);
                break;
        }
    }

    private void Apply(float v)
    {
        Vector3 current = from + (to - from) * v;
        switch (kind)
        {
            case Kind.Move:
                target.transform.position = current;
                break;
            case Kind.MoveLocalPath:
                ApplyPath(v);
                break;
            case Kind.Scale:
                target.transform.localScale = current;
                break;
            case Kind.Rotate:
                target.transform.eulerAngles = current;
                break;
            case Kind.RotateAround:
                float now = angle * v;
                target.transform.RotateAround(target.transform.position, to, now - lastAngle);
                lastAngle = now;
                break;
            case Kind.Value:
                onValue(current.x);
                break;
            case Kind.RectMove:
                rectTarget.rect = new Rect(current.x, current.y, rectTarget.rect.width, rectTarget.rect.height);
                break;
            case Kind.RectScale:
                rectTarget.rect = new Rect(rectTarget.rect.x, rectTarget.rect.y, current.x, current.y);
                break;
        }
    }

    // The path is cubic Bezier segments of four points each (start, two controls, end).
    private void ApplyPath(float v)
    {
        int segments = path.Length / 4;
        float scaled = v * segments;
        int seg = (int)scaled;
        if (seg > segments - 1)
            seg = segments - 1;
        float t = scaled - seg;
        float u = 1f - t;
        Vector3 p0 = path[seg * 4];
        Vector3 p1 = path[seg * 4 + 1];
        Vector3 p2 = path[seg * 4 + 2];
        Vector3 p3 = path[seg * 4 + 3];
        target.transform.localPosition = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
        if (!orientToPath)
            return;
        Vector3 d = (p1 - p0) * (3f * u * u) + (p2 - p1) * (6f * u * t) + (p3 - p2) * (3f * t * t);
        float flat = Mathf.Sqrt(d.x * d.x + d.z * d.z);
        if (flat + Mathf.Abs(d.y) < 1e-6f)
            return;
        target.transform.localEulerAngles = new Vector3(-Mathf.Atan2(d.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
    }

    private static float Wrap(float degrees)
    {
        while (degrees > 180f)
            degrees -= 360f;
        while (degrees < -180f)
            degrees += 360f;
        return degrees;
    }
}

public class LeanTween
{
    private static List<LTDescr> tweens = new List<LTDescr>();
    private static Updater updater;
    private static int nextId = 1;

    internal class Updater : MonoBehaviour
    {
        internal float lastRealTime;

        void Update()
        {
            LeanTween.Step(this);
        }
    }

    public static void init(int maxTweens)
    {
        // maxTweens is ignored and the list grows without limit, while LeanTween sets aside that
        // many tween slots and refuses tweens beyond them.
        EnsureUpdater();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.Move, gameObject, time);
        d.to = to;
        return Add(d);
    }

    public static LTDescr move(LTRect ltRect, Vector2 to, float time, object[] optional)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.RectMove, null, time);
        d.rectTarget = ltRect;
        d.to = new Vector3(to.x, to.y, 0f);
        return Options(Add(d), optional);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.MoveLocalPath, gameObject, time);
        d.path = (Vector3[])to.Clone();
        return Add(d);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.Scale, gameObject, time);
        d.to = to;
        return Add(d);
    }

    public static LTDescr scale(LTRect ltRect, Vector2 to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.RectScale, null, time);
        d.rectTarget = ltRect;
        d.to = new Vector3(to.x, to.y, 0f);
        return Add(d);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.Rotate, gameObject, time);
        d.to = to;
        return Add(d);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time, object[] optional)
    {
        return Options(rotate(gameObject, to, time), optional);
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.RotateAround, gameObject, time);
        d.to = axis;
        d.angle = add;
        return Add(d);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.Value, gameObject, time);
        d.onValue = callOnUpdate;
        d.from = new Vector3(from, 0f, 0f);
        d.to = new Vector3(to, 0f, 0f);
        return Add(d);
    }

    public static LTDescr delayedCall(float delayTime, Action callback, object[] optional)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.DelayedCall, null, delayTime);
        d.onComplete = callback;
        return Options(Add(d), optional);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
            if (d.hasTarget && ReferenceEquals(d.target, gameObject))
                d.removed = true;
    }

    public static void cancel(GameObject gameObject, int id)
    {
        foreach (LTDescr d in tweens)
            if (d.id == id && d.hasTarget && ReferenceEquals(d.target, gameObject))
                d.removed = true;
    }

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
            if (!d.removed && d.hasTarget && ReferenceEquals(d.target, gameObject))
                return true;
        return false;
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutBounce:
                return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : (1f + BounceOut(2f * t - 1f)) * 0.5f;
            // Here a single sine arc, while LeanTween's punch curve swings back past the start and
            // settles in shrinking overshoots.
            case LeanTweenType.punch:
                // Out to the target at the middle and back to the start at the end.
                return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI);
            default:
                return t;
        }
    }

    // Four falling arcs, each landing on 1, each lower than the last.
    private static float BounceOut(float t)
    {
        const float k = 7.5625f;
        const float w = 2.75f;
        if (t < 1f / w)
            return k * t * t;
        if (t < 2f / w)
        {
            t -= 1.5f / w;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / w)
        {
            t -= 2.25f / w;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / w;
        return k * t * t + 0.984375f;
    }

    private static LTDescr Options(LTDescr d, object[] optional)
    {
        if (optional == null)
            return d;
        for (int i = 0; i + 1 < optional.Length; i += 2)
        {
            string key = optional[i] as string;
            object value = optional[i + 1];
            // Only these three keys are read and any other is ignored, while LeanTween's optional
            // arguments also take further keys such as delay.
            if (key == "ease")
                d.setEase((LeanTweenType)value);
            else if (key == "onComplete")
                d.setOnComplete((Action)value);
            else if (key == "useEstimatedTime")
                d.setUseEstimatedTime((bool)value);
        }
        return d;
    }

    private static LTDescr Add(LTDescr d)
    {
        EnsureUpdater();
        d.id = nextId++;
        tweens.Add(d);
        return d;
    }

    // The updater (and with it the tween list) is made again when the world lost it.
    private static void EnsureUpdater()
    {
        if (updater != null)
            return;
        tweens = new List<LTDescr>();
        GameObject go = new GameObject("LeanTween");
        updater = go.AddComponent<Updater>();
        updater.lastRealTime = Time.realtimeSinceStartup;
        UnityEngine.Object.DontDestroyOnLoad(go);
    }

    private static void Step(Updater caller)
    {
        float now = Time.realtimeSinceStartup;
        float realDelta = now - caller.lastRealTime;
        caller.lastRealTime = now;
        float delta = Time.deltaTime;
        List<LTDescr> list = tweens;
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            LTDescr d = list[i];
            if (d.removed)
                continue;
            if (d.hasTarget && d.target == null)
            {
                d.removed = true;
                continue;
            }
            if (d.Step(d.useEstimatedTime ? realDelta : delta))
            {
                d.removed = true;
                if (d.onComplete != null)
                    d.onComplete();
            }
        }
        list.RemoveAll(d => d.removed);
    }
}
