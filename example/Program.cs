// The start: does the engine player's part through the stand-in's host. It loads the main menu,
// taps NEW GAME, holds right in level 0 until the level asks for level 1, and prints what happens.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;

static class Program
{
    static int Main()
    {
        EngineHost.Reset();
        EngineHost.Register("newMenu", Scenes.MainMenu);
        EngineHost.Register("level0", Scenes.Level0);
        EngineHost.Load("newMenu");
        Console.WriteLine("scene loaded: " + Application.loadedLevelName);

        GUIDrawn row = null;
        EngineHost.StepUntil(() => (row = EngineHost.Drawn.FirstOrDefault(d => d.Text == "NEW GAME")) != null && row.Rect.x >= 0, 500);
        EngineHost.Step(100);
        row = EngineHost.Drawn.FirstOrDefault(d => d.Text == "NEW GAME");
        if (row == null) return Stop("the main menu drew no NEW GAME row");
        Console.WriteLine("menu rows: " + string.Join(", ", EngineHost.Drawn.Where(d => d.Kind == "Label").Select(d => d.Text)));
        float x = row.Rect.x + 20, y = row.Rect.y + row.Rect.height / 2;
        EngineHost.TouchDown(0, x, Screen.height - y);
        EngineHost.Step();
        EngineHost.TouchUp(0);
        Console.WriteLine("row chosen: NEW GAME, tapped at (" + x + ", " + y + ")");

        if (!EngineHost.StepUntil(() => Application.loadedLevelName == "level0", 500)) return Stop("level0 was not loaded; asked for: " + string.Join(", ", EngineHost.LevelRequests));
        Console.WriteLine("scene loaded: level0");

        EngineHost.SetJoysticks("pad");
        EngineHost.SetAxis("Horizontal", 1);
        var cube = GameObject.Find("Cube");
        string state = null;
        int frame = 0;
        bool done = EngineHost.StepUntil(() =>
        {
            if (gameController.playState != state) { Console.WriteLine("playState: " + (state = gameController.playState)); frame = 0; }
            if (cube && state == "Gameplay" && frame++ % 50 == 0) Console.WriteLine("second " + frame / 50 + " of play: Cube at " + cube.transform.position);
            return EngineHost.LevelRequests.Contains("level1");
        }, 3000);
        Console.WriteLine("script errors: " + EngineHost.Errors.Count);
        foreach (var error in EngineHost.Errors.Distinct().Take(5)) Console.WriteLine("script error: " + error);
        Console.WriteLine("NextLevel " + PlayerPrefs.GetInt("NextLevel") + ", UnlockedLevel " + PlayerPrefs.GetInt("UnlockedLevel") + ", resumeLevel " + PlayerPrefs.GetInt("resumeLevel"));
        if (!done) return Stop("the level did not ask for level1 (playState " + gameController.playState + ")");
        Console.WriteLine("level1 asked for");
        return 0;
    }

    static int Stop(string where)
    {
        Console.WriteLine("stopped: " + where);
        foreach (var error in EngineHost.Errors.Distinct().Take(10)) Console.WriteLine("script error: " + error);
        return 1;
    }
}
