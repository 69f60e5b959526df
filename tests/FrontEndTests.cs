/*
 * Drives the front-end scripts, the sound loop and music handler, and the tween demos through
 * EngineHost. Each test builds a scene with the helpers here, steps frames or seconds, then reads
 * what was drawn, which levels were requested, PlayerPrefs, and the calls recorded on Social and
 * FlurryAnalytics. Controller, Logos, Scroller, Loop and Handler build the objects that a group of
 * tests shares. Drawn and Labels filter EngineHost.Drawn by kind, so assertions compare only the
 * draws of that kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

// Front end (setup, menu background, logos, credits, cutscene), audio and the tween demos.
public class FrontEndTests : EngineTest
{
    static GameObject Go(string name, params Type[] types) => Make(name, Vector3.zero, Vector3.one, types);
    static GUIDrawn[] Drawn(string kind) => EngineHost.Drawn.Where(d => d.Kind == kind).ToArray();
    /// <summary>
    /// Texts of every Label draw, in the order EngineHost.Drawn holds them; the credits tests
    /// compare whole sequences of these.
    /// </summary>
    static string[] Labels() => Drawn("Label").Select(d => d.Text).ToArray();

    // A level's Controller with its GuiController, and the main camera GuiController needs.
    static GuiController Controller()
    {
        // Camera.main finds a camera only through the MainCamera tag, so the tag is set before the
        // GuiController is added.
        Go("Main Camera", typeof(Camera)).tag = "MainCamera";
        var g = Go("Controller", typeof(GuiController)).GetComponent<GuiController>();
        g.fonts = new[] { new GUIStyle(), new GUIStyle() };
        // These two volumes are the bases of the soundLoop cases. For example, a Music sound at
        // inspector volume 0.8 comes out at 0.8 × 0.5 = 0.4.
        g.musicVolume = 0.5f;
        g.musicVolumeCommentary = 0.25f;
        return g;
    }

    [Fact]
    public void SetupStoresDefaultsAnalysesDeviceSetsGlobalsAndInitsAchievements()
    {
        // On a 2560-wide screen ScalerX is expected to be 2, which is 2560 / 1280, the width the
        // other layout tests assume.
        EngineHost.SetScreen(2560, 1600);
        EngineHost.Build(() => Go("Setup", typeof(gameSetupScript)));
        Assert.Equal(100, PlayerPrefs.GetInt("levelCount"));
        Assert.Equal((true, 0f), (PlayerPrefs.HasKey("masterVolume"), PlayerPrefs.GetFloat("masterVolume")));
        Assert.Equal(2f, Globals.ScalerX);
        // This is the same identifier the cutscene test expects to be reported for achievement 1.
        Assert.Equal("CgkI0-vKhYwEEAIQGg", AchievementManager.ConvertAchievement(1));
    }

    [Fact]
    public void MenuBackgroundKeepsItselfAndLoadsSplashLogos()
    {
        EngineHost.Build(() => Go("Background", typeof(menuBackground)));
        EngineHost.Step();
        // LevelRequests lists the level names the scripts asked to load, in order. One step is
        // enough for the request to appear.
        Assert.Equal(new[] { "splashLogos" }, EngineHost.LevelRequests);
        Assert.NotNull(GameObject.Find("Background"));
    }

    [Fact]
    public void MenuAmbienceKeepsItselfUnpausesAudioAndDestroyThisRemovesIt()
    {
        // Pause is set first, so the following assertion shows that building menuAmbience clears
        // it.
        AudioListener.pause = true;
        EngineHost.Build(() => Go("Ambience", typeof(menuAmbience)));
        Assert.False(AudioListener.pause);
        // Load replaces the scene, so finding the object afterwards shows that it outlived the
        // load.
        EngineHost.Load("newMenu");
        var ambience = GameObject.Find("Ambience");
        Assert.NotNull(ambience);
        ambience.GetComponent<menuAmbience>().DestroyThis();
        // Unity carries out Destroy after the current frame, so a step is needed before Find stops
        // returning the object.
        EngineHost.Step();
        Assert.Null(GameObject.Find("Ambience"));
    }

    // The splash scene: the three particle objects LogoProgression stops, and the logos.
    static LogoProgression Logos(float hold, int count = 2, bool newSetup = false, Action extra = null)
    {
        LogoProgression lp = null;
        EngineHost.Build(() =>
        {
            // Three emitters named as LogoProgression looks them up; the first logo test checks
            // that none of them still emits.
            foreach (var n in new[] { "bg_detail_3", "slow particles1", "slow particles2" }) Go(n, typeof(ParticleEmitter));
            lp = Go("Logos", typeof(LogoProgression)).GetComponent<LogoProgression>();
            lp.logos = Enumerable.Range(0, count).Select(i => (Texture)new Texture2D(64, 64)).ToArray();
            lp.logoDuration = Enumerable.Repeat(hold, count).ToArray();
            lp.logoSize = Enumerable.Repeat(200f, count).ToArray();
            lp.newSetup = newSetup;
            // The extra builder runs inside the same Build, so its objects belong to the splash
            // scene.
            extra?.Invoke();
        });
        return lp;
    }

    [Fact]
    public void LogosFadeInTurnThenParticlesStopAndNewMenuLoads()
    {
        PlayerPrefs.SetFloat("masterVolume", 0.25f);
        var lp = Logos(1);
        // With masterVolume saved as 0.25, the listener volume is expected to be 0.75 as soon as
        // the scene is built.
        Assert.Equal(0.75f, AudioListener.volume);
        var seen = new List<GUIDrawn>();
        Assert.True(EngineHost.StepUntil(() =>
        {
            // Texture draws are collected every frame until any level is requested, with a limit
            // of 300 frames. StepUntil returns false if the limit is hit.
            seen.AddRange(Drawn("Texture"));
            return EngineHost.LevelRequests.Count > 0;
        }, 300));
        // Every draw after the last one of the first logo belongs to the second logo.
        int lastA = seen.FindLastIndex(d => d.Texture == lp.logos[0]);
        var b = seen.Skip(lastA + 1).ToList();
        Assert.Equal(1f, seen[0].Color.a);                // the first logo starts opaque
        Assert.InRange(lastA + 1, 97, 101);                 // 2 s lead-in and 1 s hold at double speed, fade
        Assert.All(b, d => Assert.Same(lp.logos[1], d.Texture));
        // The second logo fades in from below 0.1, reaches exactly 1, and fades out below 0.1
        // again.
        Assert.True(b[0].Color.a < 0.1f && b.Max(d => d.Color.a) == 1f && b.Last().Color.a < 0.1f);
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
        Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(ParticleEmitter)), p => Assert.False(((ParticleEmitter)p).emit));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HeldTouchShortensTheHoldOnlyOnceUnlockedLevelIsSaved(bool saved)
    {
        // Only the saved case writes UnlockedLevel; in the other case the key is absent.
        if (saved) PlayerPrefs.SetInt("UnlockedLevel", 0);
        Logos(10);
        EngineHost.TouchDown(0, 640, 400);
        // A touch held on 10-second holds reaches a level request within 150 frames only when
        // UnlockedLevel exists, so the result must equal saved.
        Assert.Equal(saved, EngineHost.StepUntil(() => EngineHost.LevelRequests.Count > 0, 150));
    }

    [Theory]
    [InlineData(1280, 0, 200)]
    [InlineData(2560, 0, 400)]   // wider than 1280: double size
    [InlineData(1280, 4, 800)]   // fifth logo on: a square the screen's height
    public void LogoDrawSize(int width, int index, float size)
    {
        EngineHost.SetScreen(width, 800);
        // Five logos with no hold pass quickly, so logo index 4 can be reached within 200 frames.
        var lp = Logos(0, 5);
        Assert.True(EngineHost.StepUntil(() => Drawn("Texture").Any(d => d.Texture == lp.logos[index]), 200));
        // Single also checks that only one texture is drawn in that frame.
        Assert.Equal(size, Drawn("Texture").Single().Rect.width);
    }

    [Fact]
    public void NewSetupStartsTheHudMenuInsteadOfLoading()
    {
        ColMenu menu = null;
        Logos(0, 2, true, () =>
        {
            Scenes.MainMenu();
            menu = GameObject.Find("HUD").GetComponent<ColMenu>();
            menu.mergedSceneDontDoNoiseOverlay = true;
        });
        // The menu must not render until the logos have finished.
        Assert.False(menu.StartRendering);
        Assert.True(EngineHost.StepUntil(() => menu.StartRendering, 200));
        Assert.Empty(EngineHost.LevelRequests);
        // The Logos object stays in the scene, since Find succeeds, but its LogoProgression
        // component is gone. No level is requested either.
        Assert.Null(GameObject.Find("Logos").GetComponent<LogoProgression>());
    }

    [Fact]
    public void CreditsSpawnRoleAndNameEachSlotSkippingEmptyEntries()
    {
        EngineHost.Build(() =>
        {
            var c = Controller().gameObject.AddComponent<credits>();
            c.creditSpawnRate = 1;
            c.creditRole = new[] { "Code", "", "Art" };
            // The second slot has an empty role and the third an empty name, so each slot draws
            // only its non-empty strings.
            c.creditName = new[] { "Ann", "Bob", "" };
        });
        EngineHost.Seconds(0.9f);
        // With a spawn rate of 1, nothing is drawn at 0.9 s; the first slot appears by 1.1 s.
        Assert.Empty(Labels());
        EngineHost.Seconds(0.2f);
        Assert.Equal(new[] { "Code", "Ann" }, Labels());
        var l = Drawn("Label");
        // Text measures 8 px per character, so "Code" ends at x + 32 = 635. Both labels sit 5 px
        // to either side of 640, the centre of the screen.
        Assert.Equal(635f, l[0].Rect.x + 4 * 8, 3);         // role right-aligned left of the centre line
        Assert.Equal(645f, l[1].Rect.x, 3);                 // name left-aligned right of it
        Assert.True(l[1].Rect.y < 700);                      // scrolling up
        EngineHost.Seconds(1f);
        // The second slot adds only "Bob", because its role is empty.
        Assert.Equal(new[] { "Code", "Ann", "Bob" }, Labels());
        EngineHost.Seconds(3f);
        // The earlier labels are still scrolling, so the list grows and the empty name after "Art"
        // adds nothing.
        Assert.Equal(new[] { "Code", "Ann", "Bob", "Art" }, Labels());
    }

    static newCredits Scroller()
    {
        newCredits n = null;
        EngineHost.Build(() =>
        {
            n = Go("Credits", typeof(newCredits)).GetComponent<newCredits>();
            n.fonts = new[] { new GUIStyle(), new GUIStyle() };
            n.creditSpacing = 50;
            n.creditRole = new[] { "Lead", "Music" };
            n.creditName = new[] { "Ann", "Bob" };
        });
        return n;
    }

    [Fact]
    public void NewCreditsRowsEnterAtTheBottomScrollUpAndLeave()
    {
        EngineHost.SetLayoutEvent(true);
        Scroller();
        EngineHost.Step();
        Assert.Equal(new[] { "Lead", "Ann" }, Labels());
        var l = Drawn("Label");
        // After one step the first row sits just above the bottom of the 800-high screen.
        Assert.Equal(799.6f, l[0].Rect.y, 0.01f);
        // The role fills x 0 to 635 and is right-aligned to that edge. The name starts at 645 with
        // the same width 635, so 645 + 635 = 1280, the screen's edge.
        Assert.Equal((0f, 635f, 645f, 635f), (l[0].Rect.x, l[0].Rect.width, l[1].Rect.x, l[1].Rect.width));
        EngineHost.Seconds(2.98f);
        Assert.Equal(new[] { "Lead", "Ann", "Music", "Bob" }, Labels());
        // By about 3 s the second row has entered, and the first row has risen from 799.6 to about
        // 740.
        Assert.Equal(740f, Drawn("Label")[0].Rect.y, 0.5f);
        EngineHost.Seconds(42.5f);
        // After 42.5 s more, the first row has left the screen and only the second row is still
        // drawn.
        Assert.Equal(new[] { "Music", "Bob" }, Labels());
    }

    [Fact]
    public void WriteCreditsArraysWritesRolesThenNames()
    {
        var n = Scroller();
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // The file is expected at dir/Credits.txt, so the argument ends in a separator. The
            // temporary directory is deleted even if an assertion fails.
            n.WriteCreditsArrays(dir + Path.DirectorySeparatorChar);
            Assert.Equal(new[] { "'Lead', //0", "'Music', //1", "------------------", "'Ann', //0", "'Bob', //1", "---------------------" },
                File.ReadAllLines(Path.Combine(dir, "Credits.txt")));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void CutsceneUnlocksAchievement1ThenLoadsItsLevel()
    {
        // The setup script is built with the cutscene, so the achievement identifiers are
        // initialised before the cutscene reports one.
        EngineHost.Build(() => { Go("Setup", typeof(gameSetupScript)); Go("Cutscene", typeof(cutsceneController)); });
        EngineHost.Seconds(14.9f);
        // The level is requested somewhere between 14.9 s and 15.1 s.
        Assert.Empty(EngineHost.LevelRequests);
        EngineHost.Seconds(0.2f);
        Assert.Equal(new[] { "NewMenuCredits" }, EngineHost.LevelRequests);
        // The achievement is reported once at progress 100.0, and the same identifier is logged
        // once as an analytics event.
        Assert.Equal(new[] { ("CgkI0-vKhYwEEAIQGg", 100.0) }, Social.reports);
        Assert.Equal(new[] { "CgkI0-vKhYwEEAIQGg" }, FlurryAnalytics.Events);
    }

    // Controller (musicVolume 0.5, commentary 0.25) and a sound of inspector volume 0.8.
    static AudioSource Loop(string type)
    {
        AudioSource a = null;
        EngineHost.Build(() =>
        {
            Controller();
            // The audio property is Unity's shortcut to the object's AudioSource, which was added
            // just before.
            a = Go("Sound", typeof(AudioSource), typeof(soundLoop)).audio;
            a.volume = 0.8f;
            a.GetComponent<soundLoop>().audioType = type;
        });
        return a;
    }

    [Fact]
    public void SoundLoopRescalesTheInspectorVolumeEveryHalfSecond()
    {
        var a = Loop("Music");
        // The first rescale has happened by 0.6 s: 0.8 × musicVolume 0.5 = 0.4.
        EngineHost.Seconds(0.6f);
        Assert.Equal(0.4f, a.volume, 4);
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        // At 0.9 s the new MusicVolume has not been applied yet; it waits for the next half-second
        // tick.
        EngineHost.Seconds(0.3f);
        Assert.Equal(0.4f, a.volume, 4);
        EngineHost.Seconds(0.2f);
        // By 1.1 s the tick gives 0.8 × 0.5 × 0.5 = 0.2.
        Assert.Equal(0.2f, a.volume, 4);
        EngineHost.Seconds(1f);
        // Later ticks start again from 0.8, not from the current volume, so the value stays at
        // 0.2.
        Assert.Equal(0.2f, a.volume, 4);                     // no compounding
    }

    [Theory]
    [InlineData("VO", 0.5f, 0f, 0.4f)]       // voice, no commentary: full level
    [InlineData("VO", 0.5f, 0.1f, 0.1f)]     // voice, commentary from 0.1: commentary level
    [InlineData("Music", 1f, 0f, 0.4f)]      // VOVolume above 0.9 drops musicVolume
    [InlineData("Music", 1f, 0.5f, 0.1f)]
    [InlineData("Music", 0.9f, 0.1f, 0.2f)]  // at 0.9 and 0.1: musicVolume only
    [InlineData("Music", 0f, 0.5f, 0.05f)]   // musicVolume times commentary
    public void SoundLoopMixCases(string type, float voVolume, float comment, float expected)
    {
        PlayerPrefs.SetFloat("VOVolume", voVolume);
        PlayerPrefs.SetFloat("CommentVolume", comment);
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        // The prefs are written before the build, so the first tick already sees them. For
        // example, Music with CommentVolume 0.5 gives 0.8 × 0.5 × 0.5 = 0.2, times the commentary
        // base 0.25, which is 0.05.
        var a = Loop(type);
        EngineHost.Seconds(0.6f);
        Assert.Equal(expected, a.volume, 4);
    }

    // A music object as its prefab would hold it: the handler, a looping 8 s base track and one
    // track per channel (each always played when its channel is free).
    static NewMusicHandler Handler(GameObject root, string music, params float[] trackSeconds)
    {
        GameObject Part(string name, float seconds)
        {
            var go = new GameObject(name);
            go.transform.parent = root.transform;
            var a = go.AddComponent<AudioSource>();
            a.clip = new AudioClip(name, seconds);
            a.loop = true;
            // Only the base track plays on awake; the handler starts the other tracks itself.
            a.playOnAwake = name == "base";
            go.AddComponent<soundLoop>().soundDuration = seconds;
            return go;
        }
        var h = root.AddComponent<NewMusicHandler>();
        h.musicName = music;
        h.baseTrack = Part("base", 8);
        h.tracks = trackSeconds.Select((s, i) => Part("track" + i, s)).ToArray();
        // Each track gets its own channel, numbered by index, with probability 1, so a track
        // starts whenever its channel is free.
        h.trackChannel = trackSeconds.Select((s, i) => (float)i).ToArray();
        h.channelProbability = trackSeconds.Select(s => 1f).ToArray();
        return h;
    }

    [Fact]
    public void MusicHandlerStartsTracksAtBarsWhenTheirChannelIsFree()
    {
        NewMusicHandler h = null;
        EngineHost.Build(() => { Controller(); h = Handler(Go("Music"), "A", 8, 4); });
        EngineHost.Step();
        // Track 0 lasts 8 s and track 1 lasts 4 s, and both start on the first step.
        Assert.Equal((1, 1), (h.tracks[0].audio.plays, h.tracks[1].audio.plays));
        EngineHost.Seconds(4.1f);
        // By 4.1 s the 4 s track has finished and is restarted at the next bar, while the 8 s
        // track is still playing.
        Assert.Equal((1, 2), (h.tracks[0].audio.plays, h.tracks[1].audio.plays));
        EngineHost.Seconds(4f);      // the base track wraps: bar 0 again
        // At 8 s the base track wraps and both tracks start again: 2 and 3 plays.
        Assert.Equal((2, 3), (h.tracks[0].audio.plays, h.tracks[1].audio.plays));
    }

    [Fact]
    public void NewestMusicHandlerRemovesTheOtherAndIsKeptAcrossLoads()
    {
        EngineHost.Build(() => { Controller(); Handler(Go("Old"), "A", 8); });
        // The second Build adds a handler for different music; one step later the older handler's
        // object is gone.
        EngineHost.Build(() => Handler(Go("New"), "B", 8));
        EngineHost.Step();
        Assert.Null(GameObject.Find("Old"));
        EngineHost.Load("next");
        Assert.NotNull(GameObject.Find("New"));
    }

    [Fact]
    public void GenericControllerKeepsTheSameMusicAndReplacesAnother()
    {
        var a = EngineHost.Prefab("MusicA");
        Handler(a, "MusicA", 8);
        var b = EngineHost.Prefab("MusicB");
        Handler(b, "MusicB", 8);
        foreach (var (level, music) in new[] { ("one", a), ("two", a), ("three", b) })
            EngineHost.Register(level, () => { Controller(); Go("Level").AddComponent<genericController>().DesiredMusic = music; });
        EngineHost.Load("one");
        // The handler the level creates is found under the name audioHandler.
        var first = GameObject.Find("audioHandler");
        Assert.Equal("MusicA", first.GetComponent<NewMusicHandler>().musicName);
        Assert.False(Screen.showCursor);
        EngineHost.Load("two");
        // Level two wants the same prefab, so the same handler object is kept.
        Assert.Same(first, GameObject.Find("audioHandler"));
        EngineHost.Load("three");
        // After a change of music, the old handler needs a step to disappear; Single then checks
        // that exactly one handler is left.
        EngineHost.Step();
        var now = EngineHost.SceneObjects.Where(g => g.name == "audioHandler").Single();
        Assert.Equal("MusicB", now.GetComponent<NewMusicHandler>().musicName);
    }

    [Fact]
    public void MenuSimpleEachClickScalesTheButtonBy1_3()
    {
        EngineHost.Build(() => Go("Menu", typeof(MenuSimpleJS)));
        EngineHost.Step();
        Tap(50, 25);
        EngineHost.Seconds(0.3f);
        // The first tap grows the button by 1.3: 130 × 65 from 100 × 50.
        Assert.Equal((130f, 65f), (Drawn("Button")[0].Rect.width, Drawn("Button")[0].Rect.height));
        // The second tap lands inside the enlarged button. It grows again to 130 × 1.3 = 169 by 65
        // × 1.3 = 84.5.
        Tap(120, 60);
        EngineHost.Seconds(0.3f);
        Assert.Equal(169f, Drawn("Button")[0].Rect.width, 0.01f);
        Assert.Equal(84.5f, Drawn("Button")[0].Rect.height, 0.01f);
    }

    // How far a rotation is from the given Euler angles (0 when equal).
    static float Off(Transform t, Vector3 euler) =>
        (t.rotation * Vector3.forward - Quaternion.Euler(euler) * Vector3.forward).magnitude +
        (t.rotation * Vector3.up - Quaternion.Euler(euler) * Vector3.up).magnitude;

    [Fact]
    public void PunchRotationRestartsItself()
    {
        Transform t = null;
        EngineHost.Build(() => t = Go("Punch", typeof(ExamplePunchJS)).transform);
        EngineHost.Seconds(1.5f);
        // At 1.5 s the rotation is far from zero, which shows a punch is running again.
        Assert.True(Off(t, Vector3.zero) > 0.1f);            // a second punch is under way
    }

    [Fact]
    public void CurvePathReturnsHomeAndRunsOnWhileTimeIsFrozen()
    {
        Transform logo = null, cube = null;
        EngineHost.Build(() =>
        {
            var c = Go("Curve", typeof(MoveLocalCurveJS)).GetComponent<MoveLocalCurveJS>();
            logo = Go("LeanTweenLogo").transform;
            cube = Go("ContaingCube").transform;
            Transform P(float x, float y) => Make("pt", new Vector3(x, y, 0), Vector3.one).transform;
            (c.pt1, c.pt2, c.pt3, c.pt4, c.pt5) = (P(1, 1), P(2, 2), P(3, 1), P(4, -1), P(5, 0));
        });
        EngineHost.Seconds(1.5f);
        Assert.True(logo.localPosition.x > 1);
        Assert.True(Off(cube, Vector3.zero) > 1);           // spinning in game time
        EngineHost.Seconds(1.5f);
        // At 3 s the logo is back at its local origin.
        Assert.True(logo.localPosition.magnitude < 1e-4f);
        EngineHost.Seconds(0.1f);
        // At 3.1 s time is frozen, and the drawn label shows that the path uses estimated time.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "useEstimatedTime:True" }, Labels());
        var spin = cube.rotation;
        EngineHost.Seconds(1.5f);
        Assert.True(logo.localPosition.x > 1);              // the path runs on real time
        // The cube's spin runs on game time, so it is unchanged while timeScale is 0.
        Assert.Equal(spin, cube.rotation);
        EngineHost.Seconds(1.6f);
        // By 4.6 s after the freeze, the time scale is back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SlideImageEasesFromOffLeftToTheCentre()
    {
        EngineHost.Build(() => Go("Slide", typeof(SlideImageIn)).GetComponent<SlideImageIn>().grumpy = new Texture2D(200, 100));
        EngineHost.Step();
        Assert.True(Drawn("Texture")[0].Rect.x < -150);
        EngineHost.Seconds(1.08f);
        var r = Drawn("Texture")[0].Rect;
        // The 200 × 100 image ends centred on the 1280 × 800 screen: (1280 − 200) / 2 = 540 and
        // (800 − 100) / 2 = 350.
        Assert.Equal((540f, 350f, 200f, 100f), (r.x, r.y, r.width, r.height));
    }
}
