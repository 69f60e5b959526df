/*
 * Runs level0, built by Scenes.Level0 and tweaked per test, through its flow. Characters grow in,
 * the opening hands over to the "Gameplay" state, and walking right reaches "Ending". That saves
 * the progress prefs and requests the next level while GuiController fades out. Level initialises
 * achievements, registers the scene and loads it. The helpers read the controllers on the object
 * named Controller, steer with the Horizontal axis, and search EngineHost.Drawn by texture name or
 * label text. AddChar copies the Cube's setup into extra characters with their own targets, for
 * the switching, target and match tests.
 */
using System;
using System.IO;
using System.Linq;
using com.amazon.device.gamecircle.achievement;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

// The level: example's level0, tweaked per test.
public class LevelTests : EngineTest
{
    // The front end (setup scene or menu) has initialised the achievements before any level.
    static void Level(Action tweak = null)
    {
        AchievementManager.Init();
        EngineHost.SetJoysticks("pad");
        // The tweak runs after the standard scene is built, so it can change the objects
        // Scenes.Level0 made.
        EngineHost.Register("level0", () => { Scenes.Level0(); tweak?.Invoke(); });
        EngineHost.Load("level0");
    }

    /// <summary>
    /// Each access looks the objects up again, so it never returns an object from an earlier scene.
    /// </summary>
    static gameController GC => GameObject.Find("Controller").GetComponent<gameController>();
    static GuiController Gui => GameObject.Find("Controller").GetComponent<GuiController>();
    static GameObject Cube => GameObject.Find("Cube");
    /// <summary>
    /// playState is static; the EngineTest constructor puts it back to its starting value before
    /// each test.
    /// </summary>
    static string State => gameController.playState;
    static bool Until(Func<bool> done, int frames) => EngineHost.StepUntil(done, frames);
    static void Go(float x) => EngineHost.SetAxis("Horizontal", x);
    static void Play() => Assert.True(Until(() => State == "Gameplay", 300));
    /// <summary>
    /// GUI y counts from the top and touch y from the bottom: guiY 700 on an 800-high screen
    /// becomes 100.
    /// </summary>
    static void Touch(float guiX, float guiY) => EngineHost.TouchDown(0, guiX, Screen.height - guiY);
    static int[] Prefs(params string[] keys) => keys.Select(k => PlayerPrefs.GetInt(k)).ToArray();
    static GUIDrawn[] Tex(string name) => EngineHost.Drawn.Where(d => d.Texture != null && d.Texture.name == name).ToArray();
    /// <summary>
    /// This returns the last matching Label draw, or null when the text is not among the recorded
    /// draws.
    /// </summary>
    static GUIDrawn Label(string text) => EngineHost.Drawn.LastOrDefault(d => d.Kind == "Label" && d.Text == text);

    // Alpha of the blackout and of the loading image, the last two things GuiController drew.
    static (float black, float load) Fade()
    {
        var d = EngineHost.Drawn.ToList();
        // The loading image must have been drawn and must not be the first draw; the draw just
        // before it is read as the blackout.
        int i = d.FindLastIndex(x => x.Texture != null && x.Texture.name.StartsWith("loading"));
        return (d[i - 1].Color.a, d[i].Color.a);
    }

    // Another character built like the Cube, with its own "<name>Target"; call inside a build.
    static void AddChar(string name, float x, float targetX)
    {
        var cube = Cube.GetComponent<playerScript>();
        // The new character starts at y 0.5 like the Cube and gets the collider, rigidbody and
        // renderer that playerScript works with.
        var go = Make(name, new Vector3(x, 0.5f, 0), Vector3.one, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
        go.tag = "Player";
        var ps = go.AddComponent<playerScript>();
        // It shares the Cube's prefabs, art and sounds, and only its colour differs.
        ps.footprintPrefab = cube.footprintPrefab; ps.headSensePrefab = cube.headSensePrefab; ps.charArt = cube.charArt;
        ps.jumpSound = cube.jumpSound; ps.landSound = cube.landSound; ps.dieSound = cube.dieSound;
        ps.characterColor = new Color(0.2f, 0.4f, 0.9f, 1);
        var target = Make(name + "Target", new Vector3(targetX, -0.5f, 0), Vector3.one, typeof(characterTarget));
        // The target's LineRenderer child is the outline whose width the target tests read.
        Make("shapeContainer", target.transform.position, Vector3.one, typeof(LineRenderer)).transform.parent = target.transform;
        var trigger = Make("targetTrigger", target.transform.position, new Vector3(0.5f, 0.5f, 1), typeof(BoxCollider), typeof(targetTrigger));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.transform.parent = target.transform;
        // Appending to charList gives the character the next number: the first character added
        // becomes number 2.
        GC.charList = GC.charList.Append(name).ToArray();
    }

    // ---- The level's flow ----

    [Fact]
    public void WinSavesNextLevelAndLoadsIt()
    {
        PlayerPrefs.SetInt("NextLevel", 4);
        Level();
        var cube = Cube;
        EngineHost.Step();
        // Before spawning, the Cube is at scale 0; it is full size by the time "Gameplay" starts.
        Assert.Equal(0f, cube.transform.localScale.x);
        Play();
        Assert.Equal(1f, cube.transform.localScale.x, 3);
        var arrow = cube.transform.Find("PlayerMarker(Clone)");
        Assert.NotNull(arrow);
        Go(1);
        EngineHost.Step(12); // the arrow leans to the facing side
        // Twelve frames after moving right, the marker sits 0.5 right of the Cube, 1 above it, and
        // 15 toward the camera.
        Assert.Equal(XYZ(new Vector3(0.5f, 1, -15)), XYZ(arrow.position - cube.transform.position));
        Assert.True(Until(() => State == "Ending", 500));
        // Winning from NextLevel 4 saves NextLevel 5 and UnlockedLevel 5, and keeps resumeLevel at
        // 4.
        Assert.Equal(new[] { 5, 5, 4 }, Prefs("NextLevel", "UnlockedLevel", "resumeLevel"));
        EngineHost.Seconds(0.6f);
        // Unity's == treats a destroyed object as null.
        Assert.True(arrow.gameObject == null);
        Assert.Equal(0f, cube.transform.localScale.x, 3);
        Assert.Empty(EngineHost.LevelRequests);
        Assert.True(Until(() => EngineHost.LevelRequests.Any(), 50));
        Assert.Equal(new[] { "level5" }, EngineHost.LevelRequests);
        // The load is requested only once both the blackout and the loading image are fully
        // opaque.
        Assert.Equal((1f, 1f), Fade());
        Assert.Empty(EngineHost.Errors);
    }

    static void Win()
    {
        Play();
        Go(1);
        // Holding right from the start of gameplay reaches the target, and a level request follows
        // within 600 frames.
        Assert.True(Until(() => EngineHost.LevelRequests.Any(), 600));
    }

    [Fact]
    public void Level_EachCharacterGrowsAfterItsOwnSpawnDelay()
    {
        Level(() => AddChar("Ball", -2, -4));
        var chars = new[] { Cube, GameObject.Find("Ball") };
        var grew = new float[2];
        EngineHost.Step();
        Until(() =>
        {
            // Each character's growth time is the first frame it has any scale. It must fall
            // within 0.061 s after its own spawnDelaySecs, and the two times must differ.
            for (int i = 0; i < 2; i++) if (grew[i] == 0 && chars[i].transform.localScale.x > 0) grew[i] = Time.time;
            return State == "Gameplay";
        }, 300);
        for (int i = 0; i < 2; i++)
        {
            float delay = chars[i].GetComponent<playerScript>().spawnDelaySecs;
            Assert.InRange(grew[i], delay, delay + 0.061f);
        }
        Assert.NotEqual(grew[0], grew[1]);
    }

    [Fact]
    public void Level_JumpSkipsTheOpeningAfterOneSecondAndDropsCaptions()
    {
        Level(() => { GC.quoteText = "a quote"; Camera.main.GetComponent<gameCamera>().openingCamDuration = 5; });
        EngineHost.SetButton("Jump", true);
        Play();
        // With Jump held, gameplay begins about 1 s in, despite the 5 s opening. The Cube is
        // already full size and any caption has been dropped.
        Assert.InRange(Time.time, 1.02f, 1.07f);
        Assert.Equal(1f, Cube.transform.localScale.x);
        Assert.Equal("Game", Camera.main.GetComponent<gameCamera>().camState);
        Assert.Equal(0, Gui.GuiTextString.length);
    }

    [Theory]
    [InlineData(5, 3, 0, 6, 0)]     // a main level raises UnlockedLevel to the next one
    [InlineData(5, 9, 0, 9, 0)]     // and never lowers it
    [InlineData(103, 9, 1, 9, 3)]   // above 100 DLCUnlockedLevel counts from 100
    [InlineData(103, 9, 7, 9, 7)]
    public void Level_WinRaisesUnlockedOrDlcUnlockedLevel(int next, int unlocked, int dlc, int newUnlocked, int newDlc)
    {
        PlayerPrefs.SetInt("NextLevel", next);
        PlayerPrefs.SetInt("UnlockedLevel", unlocked);
        PlayerPrefs.SetInt("DLCUnlockedLevel", dlc);
        Level();
        Win();
        // For example, NextLevel 103 with DLCUnlockedLevel 1 becomes 3, which is 103 − 100.
        // DLCUnlockedLevel 7 stays at 7, and UnlockedLevel is left alone above 100.
        Assert.Equal(new[] { next + 1, newUnlocked, newDlc }, Prefs("NextLevel", "UnlockedLevel", "DLCUnlockedLevel"));
        Assert.Equal("level" + (next + 1), EngineHost.LevelRequests.Single());
    }

    [Theory]
    [InlineData(19, "CgkI0-vKhYwEEAIQAA CgkI0-vKhYwEEAIQBA")] // to level 20: decades 10 and 20, rating event
    [InlineData(99, "")]                                     // to level 100: none
    public void Level_DecadeWinUnlocksEveryDecadeSoFarAndAsksForRating(int next, string ids)
    {
        PlayerPrefs.SetInt("NextLevel", next);
        Level();
        Win();
        var expected = ids.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(expected, Social.reports.Select(r => r.id));
        Assert.Equal(expected, FlurryAnalytics.Events);
        // UniRate gets one event whenever any decade identifiers are reported, and none otherwise.
        Assert.Equal(expected.Select(_ => true).Take(1), UniRate.Events);
    }

    [Fact]
    public void Level_CloudStealWakesTheCloudAndTakesTheCloudedCharacterOnce()
    {
        Level(() =>
        {
            var cloud = Make("cloud", new Vector3(0, 8, 0), Vector3.one, typeof(patroller));
            cloud.GetComponent<patroller>().awake = false;
            var path = Make("path", Vector3.zero, Vector3.one, typeof(iTweenPath)).GetComponent<iTweenPath>();
            path.pathName = "patrol";
            // The patrol path leads from the cloud's start to x 10.
            path.nodes.Add(new Vector3(10, 8, 0));
            var gc = GC;
            gc.isCloudSteal = true; gc.cloudObject = cloud; gc.characterClouded = Cube; gc.characterDeathDelay = 0.5f;
        });
        var cloud = GameObject.Find("cloud");
        var die = Cube.GetComponent<playerScript>().dieSound;
        Play();
        Go(1);
        Assert.True(Until(() => State == "Ending", 300));
        Assert.True(cloud.GetComponent<patroller>().awake);
        EngineHost.Seconds(0.45f);
        // With a death delay of 0.5 s, the die sound has not played at 0.45 s after "Ending" but
        // has played by 0.65 s. By then the cloud has moved right.
        Assert.Equal(0, die.plays);
        EngineHost.Seconds(0.2f);
        Assert.Equal(1, die.plays);
        Assert.True(cloud.transform.position.x > 0);
        Assert.True(Until(() => EngineHost.LevelRequests.Any(), 50));
        // The sound still plays only once when the load is requested. The request is level1,
        // because NextLevel was never set.
        Assert.Equal(1, die.plays);
        Assert.Equal("level1", EngineHost.LevelRequests.Single());
    }

    // ---- Switching characters ----

    [Fact]
    public void TouchingACharacterButtonHandsControlToIt()
    {
        Level(() => AddChar("Ball", -2, -4));
        var ball = GameObject.Find("Ball");
        Play();
        EngineHost.Step();
        var button = GuiController.CharacterButtons[1];
        Tap(Mid(button).x, Mid(button).y);
        // The second button hands control to character 2, the Ball.
        Assert.Equal(2, gameController.charCurrentNo);
        Go(-1);
        EngineHost.Seconds(0.3f);
        Assert.True(ball.transform.position.x < -3);
        // Only the Ball moves; the Cube stays at x 2, and the marker and textCont.PO follow the
        // Ball.
        Assert.Equal(2f, Cube.transform.position.x, 2);
        Assert.NotNull(ball.transform.Find("PlayerMarker(Clone)"));
        Assert.Same(ball, GC.textCont.PO);
    }

    /// <summary>
    /// The button is held for the given number of frames, then released for one frame, and the
    /// current character's number is returned.
    /// </summary>
    static int Press(string button, int frames)
    {
        EngineHost.SetButton(button, true);
        EngineHost.Step(frames);
        EngineHost.SetButton(button, false);
        EngineHost.Step();
        return gameController.charCurrentNo;
    }

    [Fact]
    public void Level_JoypadSelectWrapsBothWays()
    {
        Level(() => { AddChar("Ball", -1, -4); AddChar("Tri", -3, -4.5f); });
        Play();
        // UP counts down and wraps: from 1 to 3, then to 2. DOWN counts up: from 2 to 3, then
        // wraps to 1.
        Assert.Equal(3, Press("Select Character UP", 1));
        Assert.Equal(2, Press("Select Character UP", 1));
        Assert.Equal(3, Press("Select Character DOWN", 1));
        Assert.Equal(1, Press("Select Character DOWN", 1));
    }

    [Fact]
    public void Level_JoypadSelectHeldSwitchesOnce()
    {
        Level(() => { AddChar("Ball", -1, -4); AddChar("Tri", -3, -4.5f); });
        Play();
        // Holding UP for five frames moves only once, from 1 to 3.
        Assert.Equal(3, Press("Select Character UP", 5));
    }

    [Fact]
    public void Level_TouchRayOnACharacterPicksIt()
    {
        Level(() => AddChar("Ball", -2, -4));
        Play();
        var ball = Camera.main.WorldToViewportPoint(GameObject.Find("Ball").transform.position);
        // The Ball's viewport point is scaled to screen pixels, so the touch lands on it and the
        // press answers 2.
        EngineHost.TouchDown(0, ball.x * Screen.width, ball.y * Screen.height);
        EngineHost.Step();
        Assert.Equal(2, GC.DetectCharacterPress());
        EngineHost.TouchMove(0, ball.x * Screen.width, 790);
        EngineHost.Step();
        // Moved to y 790, off the Ball, the press answers 1, the current character.
        Assert.Equal(1, GC.DetectCharacterPress());
    }

    // ---- Targets ----

    [Fact]
    public void TargetCountsItsCharacterInAndOutAndLightsIt()
    {
        Level(() => AddChar("Ball", -2, -4));
        var gc = GC;
        var cube = Cube.GetComponent<playerScript>();
        var line = (LineRenderer)GameObject.Find("CubeTarget").GetComponentsInChildren(typeof(LineRenderer))[0];
        var mesh = cube.visibleMesh.renderer.material;
        Play();
        Go(1);
        // While the Cube is on its target, the outline widens to 0.1, the mesh turns white, and
        // the slot sound rises to pitch 1.2.
        Assert.True(Until(() => gc.charsLocated == 1, 300));
        Assert.Equal(0.1f, line.startWidth);
        Assert.Equal(RGBA(Color.white), RGBA(mesh.color));
        Assert.Equal(1.2f, gc.inSlot.pitch, 3);
        // Walking past the target puts all three back. The level stays in "Gameplay" because the
        // Ball never arrived.
        Assert.True(Until(() => gc.charsLocated == 0, 50));
        Assert.Equal(0.05f, line.startWidth);
        Assert.Equal(RGBA(cube.characterColor), RGBA(mesh.color));
        Assert.Equal(1f, gc.inSlot.pitch, 3);
        Assert.Equal("Gameplay", State);
    }

    [Theory]
    [InlineData(false, "Cube")]
    [InlineData(true, "Match")]
    public void Level_MainSizesEachTargetToItsCharacter(bool match, string name)
    {
        Level(() =>
        {
            Cube.transform.localScale = new Vector3(1, 2, 1);
            Cube.transform.position = new Vector3(2, 1, 3);
            Cube.GetComponent<playerScript>().match = match;
        });
        var target = GameObject.Find("CubeTarget").transform;
        Assert.Equal(XYZ(new Vector3(1, 2, 1)), XYZ(target.Find("shapeContainer").localScale));
        // The target keeps its position from the scene, and its outline takes the character's
        // scale of 1, 2, 1. Its trigger names the Cube, or "Match" when match is set.
        Assert.Equal(XYZ(new Vector3(28, 1, 3)), XYZ(target.position));
        Assert.Equal(name, target.Find("targetTrigger").GetComponent<targetTrigger>().charName);
        Win();
        Assert.Equal("level1", EngineHost.LevelRequests.Single());
    }

    [Fact]
    public void Level_TargetIgnoresEntriesBeforeGameplayAndOtherCharacters()
    {
        Level(() =>
        {
            AddChar("Ball", -3, 10);
            // The Cube starts on its moved target before gameplay, and walks through the Ball's
            // target at x 10. charsLocated must never rise above 0.
            GameObject.Find("CubeTarget").transform.position = new Vector3(2, -0.5f, 0);
        });
        var gc = GC;
        int most = 0;
        Play();
        Go(1);
        Assert.True(Until(() => { most = Math.Max(most, gc.charsLocated); return Cube.transform.position.x > 12; }, 300));
        Assert.Equal(0, most);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Level_MatchTargetCountsOneCharacterAtATime()
    {
        Level(() =>
        {
            AddChar("Ball", -2, -4);
            Cube.GetComponent<playerScript>().match = GameObject.Find("Ball").GetComponent<playerScript>().match = true;
        });
        var gc = GC;
        Play();
        var at = GameObject.Find("BallTarget").transform.Find("targetTrigger").position;
        // Put moves a character 0.7 to one side of the Ball target's trigger and steps twice, so
        // the trigger sees the change.
        void Put(GameObject who, float dx) { who.transform.position = new Vector3(at.x + dx, 0.5f, 0); EngineHost.Step(2); }
        Put(Cube, -0.7f);
        Assert.Equal(1, gc.charsLocated);
        Put(GameObject.Find("Ball"), 0.7f);
        // A second match character entering does not raise the count; the Cube leaving drops it to
        // 0.
        Assert.Equal(1, gc.charsLocated);
        Put(Cube, -5);
        Assert.Equal(0, gc.charsLocated);
        Assert.Equal("Gameplay", State);
    }

    // ---- Achievements ----

    [Fact]
    public void JumpTickerUnlocksAtItsCountOnce()
    {
        // The counter key "2" starts at 99, so one jump reaches its count.
        PlayerPrefs.SetInt("2", 99);
        Level();
        Play();
        // Jump is held for three frames, then 1.5 s is allowed for landing before the prefs are
        // read.
        void Jump() { EngineHost.SetButton("Jump", true); EngineHost.Step(3); EngineHost.SetButton("Jump", false); EngineHost.Seconds(1.5f); }
        Jump();
        // After unlocking, key "2" reads −1 and key "3" starts counting. A second jump changes
        // only "3" and reports nothing new.
        Assert.Equal(new[] { -1, 1 }, Prefs("2", "3"));
        Assert.Equal(new[] { ("CgkI0-vKhYwEEAIQCQ", 100.0) }, Social.reports);
        Jump();
        Assert.Equal(new[] { -1, 2 }, Prefs("2", "3"));
        Assert.Single(Social.reports);
        Assert.Equal(new[] { "CgkI0-vKhYwEEAIQCQ" }, FlurryAnalytics.Events);
    }

    [Theory]
    [InlineData(17, false, "CgkI0-vKhYwEEAIQDA", 0)] // a native pickup on Play Games
    [InlineData(17, true, "TWA_0017", 0)]            // on the Amazon build
    [InlineData(5, false, null, 1)]                  // a counted one only ticks
    public void Level_PickupTicksAndUnlocksNativeAchievements(int id, bool amazon, string unlocked, int count)
    {
        Level(() =>
        {
            var pickup = Make("pickup", new Vector3(5, 0.5f, 0), Vector3.one, typeof(BoxCollider), typeof(achievementTrigger));
            pickup.GetComponent<BoxCollider>().isTrigger = true;
            var t = pickup.GetComponent<achievementTrigger>();
            t.targetAchievement = id; t.isPickup = true; t.pickupEffect = EngineHost.Prefab("sparks");
            t.PickupAudio = Make("ding", Vector3.zero, Vector3.one, typeof(AudioSource));
        });
        // AmazonBuild is set after Level, because the first AchievementManager.Init resets it.
        AchievementManager.AmazonBuild = amazon;
        var pick = GameObject.Find("pickup");
        Play();
        Go(1);
        // The pickup destroys itself on contact, after playing the ding and spawning the sparks
        // prefab.
        Assert.True(Until(() => pick == null, 100));
        Assert.Equal(1, GameObject.Find("ding").GetComponent<AudioSource>().plays);
        Assert.NotNull(GameObject.Find("sparks(Clone)"));
        // A counted achievement ticks its key to 1, while native ones leave it at 0.
        Assert.Equal(count, PlayerPrefs.GetInt(id + ""));
        var expected = unlocked == null ? new string[0] : new[] { unlocked };
        Assert.Equal(expected, FlurryAnalytics.Events);
        // On the Amazon build, the unlock goes to AGSAchievementsClient instead of Social;
        // analytics is logged either way.
        Assert.Equal(amazon ? new string[0] : expected, Social.reports.Select(r => r.id));
        Assert.Equal(amazon ? new[] { "UpdateAchievementProgress(TWA_0017, 100, 0)" } : new string[0], AGSAchievementsClient.Calls);
    }

    [Fact]
    public void Level_ConvertAchievementAnswersTheBuildsIdentifier()
    {
        AchievementManager.AmazonBuild = true;
        AchievementManager.Init(); // the first Init resets the flag
        Assert.Equal("CgkI0-vKhYwEEAIQAA", AchievementManager.ConvertAchievement(38));
        AchievementManager.AmazonBuild = true;
        AchievementManager.Init(); // later ones keep it
        Assert.Equal("TWA_0038", AchievementManager.ConvertAchievement(38));
        // Achievement 7 has no identifier on this build.
        Assert.Equal("Error::AchievementNotFound", AchievementManager.ConvertAchievement(7));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Level_ShowOverlayUsesTheBuildsService(bool amazon)
    {
        AchievementManager.Init();
        AchievementManager.AmazonBuild = amazon;
        AchievementManager.ShowOverlay();
        Assert.Equal(amazon ? new[] { "ShowAchievementsOverlay" } : new string[0], AGSAchievementsClient.Calls);
        Assert.Equal(amazon ? 0 : 1, Social.overlaysShown);
    }

    // ---- Subtitles ----

    static void Subtitle(float clip, string line)
    {
        var vo = Make("vo", Vector3.zero, Vector3.one);
        var source = vo.AddComponent<AudioSource>();
        source.clip = new AudioClip("vo", clip);
        source.playOnAwake = false;
        // The 3 × 3 trigger is centred on x 2, where the Cube stands after spawning, so it fires
        // without the Cube moving.
        var box = Make("subtitles", new Vector3(2, 0.5f, 0), new Vector3(3, 3, 1), typeof(BoxCollider), typeof(subtitleTrigger));
        box.GetComponent<BoxCollider>().isTrigger = true;
        var trigger = box.GetComponent<subtitleTrigger>();
        trigger.subtitlesToSpawn = new[] { line };
        trigger.VOToSpawn = new[] { vo };
    }

    [Fact]
    public void SubtitlePlaysItsVoiceOnceDipsMusicFadesAndDrops()
    {
        Level(() => Subtitle(3, "mind the gap"));
        var gui = Gui;
        var vo = GameObject.Find("vo").GetComponent<AudioSource>();
        EngineHost.Seconds(0.5f);
        Assert.Equal(1, vo.plays);
        // While the line plays, the music is dipped to 0.2 and the subtitle fades in, reaching
        // full alpha by 1.5 s.
        Assert.Equal(0.2f, gui.musicVolume, 2);
        Assert.InRange(Label("mind the gap").Color.a, 0.4f, 0.5f);
        EngineHost.Seconds(1f);
        Assert.Equal(1f, Label("mind the gap").Color.a);
        EngineHost.Seconds(1f);
        Assert.InRange(Label("mind the gap").Color.a, 0.5f, 0.6f);
        EngineHost.Seconds(2f);
        // The 3 s clip ends at about 3.5 s, and the entry stays queued until between 4.5 s and 5.1
        // s. Then the label goes, the music returns to 1, and the voice has played once.
        Assert.Equal(1, gui.subtitleQueueList.length); // held 2 s past the clip
        EngineHost.Seconds(0.6f);
        Assert.Equal(0, gui.subtitleQueueList.length);
        Assert.Null(Label("mind the gap"));
        Assert.Equal(1f, gui.musicVolume, 2);
        Assert.Equal(1, vo.plays);
    }

    // ---- The level's texts ----

    [Fact]
    public void TitleShowsAtThePlayerWhileStartingThenFades()
    {
        Level(() => GC.helpText = "jump!");
        EngineHost.Seconds(1f);
        var cube = Cube.transform;
        var at = Camera.main.WorldToViewportPoint(cube.position + new Vector3(cube.localScale.x, -cube.localScale.y) / 2);
        var title = Label("level zero").Rect;
        // The title is anchored at the Cube's lower-right corner projected to the screen: x is
        // that viewport x × 1280 and y is 800 − viewport y × 800. The help text sits 38 px lower.
        Assert.Equal(at.x * 1280, title.x, 2);
        Assert.Equal(800 - at.y * 800, title.y, 2);
        Assert.Equal(title.y + 38, Label("jump!").Rect.y, 2);
        Play();
        EngineHost.Seconds(1f);
        // One second into gameplay the title is fading, near 0.8. It is gone by 5.1 s, while the
        // help text stays opaque.
        Assert.InRange(Label("level zero").Color.a, 0.78f, 0.82f);
        EngineHost.Seconds(4.1f);
        Assert.Null(Label("level zero"));
        Assert.Equal(1f, Label("jump!").Color.a);
    }

    // The camera held still (its script off) so the player sits at a known screen point.
    [Theory]
    [InlineData(-3.5f, 2f, 280f, 563.33f, 750f)]    // far from the left edge: the optimal width
    [InlineData(4.5f, 2f, 40f, 563.33f, 456.67f)]   // nearer: the room left of the player less 50
    [InlineData(10.5f, 2f, 0f, 563.33f, 97f)]       // at the edge: 300 wide, clipped at the screen
    [InlineData(-3.5f, 5.2f, 280f, 769f, 750f)]     // low on screen: lifted
    [InlineData(-3.5f, 5.5f, 280f, 786.67f, 750f)]  // lower: lifted no higher than 20
    public void Level_SubtitleWidthAndPlacementFollowThePlayer(float camX, float camY, float x, float y, float width)
    {
        Level(() =>
        {
            Subtitle(5, "hi");
            var cam = Camera.main;
            // With camState cleared, the camera stays where it was put, so the player's screen
            // position follows from camX and camY alone.
            cam.GetComponent<gameCamera>().camState = "";
            cam.transform.position = new Vector3(camX, camY, -10);
        });
        EngineHost.Seconds(3f);
        var r = Label("hi").Rect;
        Assert.Equal(new[] { x, y, width }, new[] { r.x, r.y, r.width }, (a, b) => Math.Abs(a - b) < 0.05f);
    }

    // ---- Captions, fades, fonts ----

    [Fact]
    public void QuoteCaptionWaitsGrowsHoldsShrinksAndGoes()
    {
        EngineHost.SetLayoutEvent(true);
        // Text measures 8 px per character, so 60 characters give 480.
        string quote = new string('q', 60), by = "me"; // 480 px wide once drawn
        Level(() => { GC.quoteText = quote; GC.quoteAuthor = by; });
        // Width steps until the game time is reached and returns −1 when the quote is not drawn.
        float Width(float until) { Until(() => Time.time >= until, 1000); return Label(quote)?.Rect.width ?? -1; }
        Assert.Equal(0, Width(3.9f));
        Assert.InRange(Width(5f), 190, 210);
        var size = new GUIStyle { fontSize = 24 }; // measured before GuiController resets the sizes
        // The author's label ends where the quote ends: its x is the quote's width minus the
        // author's width, at a font size of 24.
        Assert.Equal(size.CalcSize(new GUIContent(quote)).x - size.CalcSize(new GUIContent(by)).x, Label(by).Rect.x);
        Assert.Equal(412, Label(by).Rect.y);
        // The quote grows from width 0 at 3.9 s to its full 481 by 15.9 s, shrinks by 16.5 s, and
        // is gone at 17 s.
        Assert.Equal(481, Width(15.9f));
        Assert.InRange(Width(16.5f), 180, 200);
        Assert.Equal(-1, Width(17f));
    }

    [Theory]
    [InlineData(true, 0.95f, 0.5f)]
    [InlineData(false, 0f, 0f)]
    public void Level_BlackoutAndLoadingImageFadeInPerStep(bool fadeIn, float black, float load)
    {
        Level(() => Gui.shouldFadeIn = fadeIn);
        EngineHost.Step(10);
        // After ten steps of fading in, the blackout is at 0.95 and the loading image at 0.5.
        // Without a fade-in both are 0.
        Assert.Equal((black, load), Fade(), (a, b) => Math.Abs(a.black - b.black) < 1e-3 && Math.Abs(a.load - b.load) < 1e-3);
    }

    [Fact]
    public void Level_FadeOutBlacksOutThenShowsLoadingWithinAThirdOfASecond()
    {
        Level();
        Play();
        Go(1);
        // The fade-out begins when the "Fadeout" debug message is logged. Six steps later the
        // blackout is part way and the loading image is still hidden; eight more steps take both
        // to 1.
        Assert.True(Until(() => Debug.messages.Contains("Fadeout"), 300));
        EngineHost.Step(6);
        Assert.InRange(Fade().black, 0.3f, 0.7f);
        Assert.Equal(0f, Fade().load, 3);
        EngineHost.Step(8);
        Assert.Equal((1f, 1f), Fade());
    }

    [Fact]
    public void Level_WideScreenSwapsFontsForRetinaOnes()
    {
        EngineHost.SetScreen(2560, 1600);
        Level();
        // On a 2560 × 1600 screen, every GuiController and TextController font is swapped for its
        // "_R" font, and the retina loading image is drawn.
        Assert.Equal(new[] { "font0_R", "font1_R", "font2_R", "font3_R" }, Gui.fonts.Select(f => f.font?.name));
        Assert.Equal(new[] { "font0_R", "font1_R", "font2_R" }, GC.textCont.fonts.Select(f => f.font?.name));
        EngineHost.Step();
        Assert.Single(Tex("loading_retina"));
    }

    [Theory]
    [InlineData(107, "#108")]  // writes this level's file and goes on to the next level
    [InlineData(108, "level0")] // past the last level: starts again from level 0, no file
    public void Level_FontFileModeWritesTheFontNamesLevelByLevel(int skip, string next)
    {
        // A fresh temporary prefix keeps this run from reading a font file left by another.
        var path = Path.Combine(Path.GetTempPath(), "fonts" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.SetInt("SkipSystem", skip);
        Level(() => { Gui.WriteFontFiles = true; Gui.filePath = path; });
        // SkipSystem 107 writes 107.txt and requests "#108". At 108, level0 is requested and no
        // file is written.
        Assert.Equal(next, EngineHost.LevelRequests.Single());
        Assert.Equal(skip == 107, File.Exists(path + "107.txt"));
        if (skip != 107) return;
        var lines = File.ReadAllLines(path + "107.txt");
        File.Delete(path + "107.txt");
        Assert.Equal("    Font = font3; Font Size = 0; GUIController", lines[3]);
        Assert.Equal("    Font = font2; Font Size = 24; TextController", lines[6]);
        Assert.Equal(new string('-', 21), lines[7]);
    }

    // ---- On-screen controls ----

    [Fact]
    public void DigitalArrowsAndJumpButtonSwellWhilePressed()
    {
        Level(); // the pause menu makes digital controls the default
        Play();
        var arrows = Tex("directional_button");
        // The left arrow is drawn with a negative width, which mirrors the texture; both arrows
        // are 89.6 px.
        Assert.Equal(new[] { -89.6f, 89.6f }, arrows.Select(a => a.Rect.width), (a, b) => Math.Abs(a - b) < 0.01f);
        Assert.Equal(new[] { 149f, 0, 149, 800 }, new[] { Joypad.RightButton.x, Joypad.RightButton.y, Joypad.RightButton.width, Joypad.RightButton.height });
        Assert.Equal(89.6f, Tex("jump_button")[0].Rect.width, 2);
        // The touch falls inside RightButton, which spans x 149 to 298 over the full height. The
        // right arrow swells to 140.8 and the Cube moves right.
        Touch(200, 400);
        EngineHost.Step(10);
        Assert.Equal(140.8f, Tex("directional_button")[1].Rect.width, 2);
        Assert.True(Cube.transform.position.x > 3);
        EngineHost.TouchUp(0);
        EngineHost.Step(2);
        // The touch on the lower right presses jump: the button swells to 128 and the Cube leaves
        // the ground.
        Touch(1200, 700);
        EngineHost.Step(8);
        Assert.Equal(128f, Tex("jump_button")[0].Rect.width, 2);
        Assert.True(Cube.transform.position.y > 1);
    }

    [Fact]
    public void Level_AnalogPadDrawsDiamondsAndAnimatesTheJumpButton()
    {
        PlayerPrefs.SetInt("TouchControlType", 0);
        Level();
        Play();
        Touch(200, 600);
        EngineHost.Step();
        EngineHost.TouchMove(0, 230, 200);
        EngineHost.Step(5);
        var diamonds = Tex("analogue_control_dimond");
        // After the drag, one diamond is drawn at x 200, where the touch started, and the other at
        // x 300.
        Assert.Equal(new[] { 200f, 300 }, diamonds.Select(d => d.Rect.x));
        Assert.Equal(518f, diamonds[0].Rect.y);
        Assert.True(Cube.transform.position.x > 2.2f);
        EngineHost.TouchUp(0);
        EngineHost.Step(2);
        Assert.Empty(Tex("analogue_control_dimond"));
        Touch(1000, 700);
        EngineHost.Step();
        // The jump button is not drawn on the frame of the touch. It appears centred on the
        // touch's x at 1000 and is gone after 20 held frames.
        Assert.Empty(Tex("jump_button"));
        EngineHost.Step(5);
        var jump = Tex("jump_button").Single().Rect;
        Assert.InRange(jump.width, 130, 141);
        Assert.Equal(1000f, Mid(jump).x, 2);
        EngineHost.Step(20); // held: it plays once
        Assert.Empty(Tex("jump_button"));
    }

    [Fact]
    public void Level_CharacterButtonsHideUnderCaptionsAndSlideOutForTheCurrentOne()
    {
        Level(() => { AddChar("Ball", -2, -4); GC.quoteText = "q"; });
        // The character icons are the opaque draws exactly 50 px wide.
        float[] IconsX() => EngineHost.Drawn.Where(d => d.Rect.width == 50 && d.Color.a == 1).Select(d => d.Rect.x).ToArray();
        Play();
        Assert.Empty(IconsX());
        Assert.True(Until(() => Gui.GuiTextString.length == 0, 1000));
        EngineHost.Step(20);
        // Once the caption is gone, the icons are drawn at 0 and 1255. After switching to the
        // Ball, both have moved 25 px left.
        Assert.Equal(new[] { 0f, 1255 }, IconsX());
        var button = GuiController.CharacterButtons[1];
        Tap(Mid(button).x, Mid(button).y);
        EngineHost.Step(20);
        Assert.Equal(new[] { -25f, 1230 }, IconsX());
    }

    [Fact]
    public void Level_NineCaptionsOnScreenLeaveTheGuiDrawing()
    {
        Level(() => AddChar("Ball", -2, -4));
        Play();
        for (int i = 0; i < 9; i++) Gui.spawnText("c" + i, 0, 0, 0, 0, 1, 1, 0, 0, "left");
        EngineHost.Step(2);
        Assert.Empty(EngineHost.Errors);
        // The loading image is still drawn after nine captions, so GuiController got through its
        // drawing without an error.
        Assert.NotEmpty(Tex("loading_normal"));
    }
}
