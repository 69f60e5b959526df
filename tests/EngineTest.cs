using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Host;

// Every test starts from a fresh scene, cleared prefs and the game's static fields as they were
// before the first test ran (static state outlives scene loads in these scripts).
public abstract class EngineTest
{
    static Dictionary<FieldInfo, object> initialStatics;

    protected EngineTest()
    {
        var fields = typeof(gameController).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (initialStatics == null) initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
        else foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value is Array a ? a.Clone() : pair.Value);
        EngineHost.Reset();
    }

    // A scene object, with the given components added while the scene is built.
    protected static GameObject Make(string name, Vector3 position, Vector3 scale, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = scale;
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    protected static Vector2 Mid(Rect r) => new Vector2(r.x + r.width / 2, r.y + r.height / 2);
    protected static (float, float) XY(Vector2 v) => (v.x, v.y);
    protected static (float, float, float) XYZ(Vector3 v) => (v.x, v.y, v.z);
    protected static (float, float, float, float) RGBA(Color c) => (c.r, c.g, c.b, c.a);

    // A touch pressed and released on a GUI point (top-left origin), a frame each.
    protected static void Tap(float guiX, float guiY)
    {
        EngineHost.TouchDown(0, guiX, Screen.height - guiY);
        EngineHost.Step();
        EngineHost.TouchUp(0);
        EngineHost.Step(2);
    }
}
