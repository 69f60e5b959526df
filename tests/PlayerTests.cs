// The character (playerScript), its foot and head sensors, squashStretch, deathBox,
// respawnTrigger, stateChangeTrigger and switchTrigger, played in the example's level 0.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

/// <summary>
/// Each test builds level 0 through Play, adds its extra objects in the scene callback so they
/// exist before the first Gameplay step, then drives input and the host clock and checks physics
/// and component state.
/// </summary>
public class PlayerTests : EngineTest
{
    // Level 0 (registered, so a death reloads it) with extra scene objects; returns the Cube's
    // script at the first step of Gameplay.
    static playerScript Play(Action<playerScript> scene = null, bool pad = true)
    {
        // The joystick is connected before loading; the pad-jump test passes pad: false and
        // expects the Jump button to be ignored until a pad is connected.
        if (pad) EngineHost.SetJoysticks("pad");
        // The callback runs after Scenes.Level0 has built the level, so the Cube exists and can be
        // reconfigured before any step.
        EngineHost.Register("level0", () => { Scenes.Level0(); scene?.Invoke(Cube); });
        EngineHost.Load("level0");
        // Allows up to 300 steps for the controller to reach Gameplay and fails the test
        // otherwise.
        Assert.True(EngineHost.StepUntil(() => gameController.playState == "Gameplay", 300));
        return Cube;
    }

    /// <summary>
    /// Looked up on every access, so after a reload it finds the newly built Cube.
    /// </summary>
    static playerScript Cube => GameObject.Find("Cube").GetComponent<playerScript>();
    static Vector3 V(playerScript p) => p.rigidbody.velocity;
    static float Y(playerScript p) => p.transform.position.y;
    static void Pad(float x) => EngineHost.SetAxis("Horizontal", x);
    static void Jump(bool down) => EngineHost.SetButton("Jump", down);
    /// <summary>
    /// Turns a condition that never comes true within 300 steps into a failed assertion.
    /// </summary>
    static void Run(Func<bool> until) => Assert.True(EngineHost.StepUntil(until, 300));
    static AudioSource Change => GameObject.Find("change").audio;
    /// <summary>
    /// Compares r, g, b and a separately to three decimal places.
    /// </summary>
    static void Near(Color e, Color a) { Assert.Equal(e.r, a.r, 3); Assert.Equal(e.g, a.g, 3); Assert.Equal(e.b, a.b, 3); Assert.Equal(e.a, a.a, 3); }

    static GameObject Box(string name, float x, float y, float w, float h, bool trigger, params Type[] types)
    {
        // Make places the object at (x, y, 0) with scale (w, h, 1); the added BoxCollider either
        // blocks (trigger false) or only reports overlaps (trigger true).
        var go = Make(name, new Vector3(x, y, 0), new Vector3(w, h, 1), types);
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static GameObject Prefab(string name, params Type[] types)
    {
        var go = EngineHost.Prefab(name);
        // Components are added in the order given.
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    // A second character built like the Cube; listed ones are controlled by gameController and
    // get their "...Target" out of the way.
    static playerScript Char(string name, float x, float y, bool listed = false)
    {
        // Read first so the new character reuses the Cube's footprint, head-sense and art prefabs.
        var cube = Cube;
        var go = Box(name, x, y, 1, 1, false, typeof(Rigidbody), typeof(MeshRenderer));
        go.tag = "Player";
        var p = go.AddComponent<playerScript>();
        p.footprintPrefab = cube.footprintPrefab; p.headSensePrefab = cube.headSensePrefab; p.charArt = cube.charArt;
        p.characterColor = new Color(0, 1, 0, 1);
        // One AudioSource serves as jump, land and die sound, so its plays count adds all three
        // together.
        p.jumpSound = p.landSound = p.dieSound = Make(name + "Sound", Vector3.zero, Vector3.one, typeof(AudioSource)).audio;
        // An unlisted character stops here: it is not in charList and gets no target.
        if (!listed) return p;
        // Replaces charList with exactly two names, Cube first.
        GameObject.Find("Controller").GetComponent<gameController>().charList = new[] { "Cube", name };
        var target = Make(name + "Target", new Vector3(-3, -0.5f, 0), Vector3.one, typeof(characterTarget));
        Make("shapeContainer", Vector3.zero, Vector3.one, typeof(LineRenderer)).transform.parent = target.transform;
        // The target gets a LineRenderer child and a small trigger child, both under its
        // transform.
        Box("targetTrigger", -3, -0.5f, 0.5f, 0.5f, true, typeof(targetTrigger)).transform.parent = target.transform;
        return p;
    }

    static GameObject Fx(string name)
    {
        var fx = Prefab(name, typeof(ParticleAnimator));
        var e = fx.AddComponent<ParticleEmitter>();
        // The death test expects these values to stay (10, 40, 2) on normal devices; on weak ones
        // the trail becomes (20, 20, 1) and the bang (20, 20, 2).
        e.minEmission = 10; e.maxEmission = 40; e.maxEnergy = 2;
        return fx;
    }

    static deathBox Death(float x, bool water)
    {
        // Centred at y 1 and 2 tall, the box spans y 0 to 2, so a character walking on the floor
        // at y 0.5 runs into it.
        var d = Box("Death", x, 1, 1, 2, true).AddComponent<deathBox>();
        d.isWaterDeathBox = water;
        // Two prefabs with different names, so their clones can be found as "trail(Clone)" and
        // "bang(Clone)".
        d.deathEffect = Fx("trail");
        d.deathEffectBang = Fx("bang");
        return d;
    }

    /// <summary>
    /// Scans every scene object and keeps direct children of parent with exactly this name, in
    /// scene order; the respawn test relies on that order.
    /// </summary>
    static Transform[] Children(Component parent, string name) => EngineHost.SceneObjects.Select(g => g.transform).Where(t => t.parent == parent.transform && t.name == name).ToArray();

    /// <summary>
    /// Instantiated tiles carry the "(Clone)" suffix on the prefab name.
    /// </summary>
    static Transform[] Tiles(Component zone) => Children(zone, "tile(Clone)");

    static stateChangeTrigger Zone(float x, string effect)
    {
        // A 4 by 4 trigger centred at (x, 2) covers x-2 to x+2; zones at 6, 12 and 18 therefore do
        // not overlap, and the x in the name keeps them apart.
        var z = Box("Zone" + x, x, 2, 4, 4, true, typeof(MeshRenderer)).AddComponent<stateChangeTrigger>();
        z.effectType = effect;
        // The tile prefab gets a MeshRenderer because the colour test reads its material; the
        // corner prefab needs none.
        z.TriggerPlane = Prefab("tile", typeof(MeshRenderer));
        z.TriggerCornerPlane = Prefab("corner");
        return z;
    }

    static void Blank(playerScript c)
    {
        c.blank = true;
        c.colorZoneMesh = Prefab("zoneMesh", typeof(MeshRenderer));
    }

    static switchTrigger Switch(float x, string who)
    {
        // The trigger is 1 by 2 at floor level; the button is a separate object at y 3 whose scale
        // and colour the tests read.
        var s = Box("Switch", x, 1, 1, 2, true).AddComponent<switchTrigger>();
        s.characterTarget = who;
        s.switchObject = Make("Button", new Vector3(x, 3, 0), Vector3.one, typeof(MeshRenderer));
        // switchAudio holds a GameObject, so the tests reach its AudioSource through .audio.
        s.switchAudio = Make("click", Vector3.zero, Vector3.one, typeof(AudioSource));
        return s;
    }

    // Steps through a flight until the character is grounded again; returns its highest y.
    static float Peak(playerScript p)
    {
        // The two steps come first because grounded is only shown false two steps after the press;
        // Run would otherwise end at once on the ground.
        float top = Y(p);
        EngineHost.Step(2);
        // Takes the maximum y over every step until the character lands.
        Run(() => { top = Math.Max(top, Y(p)); return p.grounded; });
        return top;
    }

    // ---- PlayerScript movement ----

    [Fact]
    public void PadRunsUpToMoveSpeedJumpsAndLandsAgain()
    {
        var p = Play();
        Pad(1);
        EngineHost.Step();
        // Speed grows by 2 per step: 2, then 4.
        Assert.Equal(2, V(p).x, 3);
        EngineHost.Step();
        Assert.Equal(4, V(p).x, 3);
        EngineHost.Step(12);
        // After 14 steps the speed is 20, reached at step 10 and held.
        Assert.Equal(20, V(p).x, 3);
        Jump(true);
        EngineHost.Step();
        // The jump sets vertical speed to 40 on the first step, and gravity takes 1 per step after
        // that, giving 39.
        Assert.Equal(40, V(p).y, 3);
        Assert.Equal(1, p.jumpSound.plays);
        EngineHost.Step();
        Assert.Equal(39, V(p).y, 3);
        Assert.False(p.grounded);
        Pad(0);
        Run(() => p.grounded);
        // Lands at y 0.5, the centre of a unit cube resting on the floor.
        Assert.Equal(0.5f, Y(p), 3);
        // With the pad at 0 the horizontal speed is exactly 0, so nothing is left over after
        // landing.
        Assert.Equal(XYZ(Vector3.zero), XYZ(V(p)));
    }

    [Fact]
    public void Player_ReversingRestartsFromOneStepAndLettingGoStops()
    {
        var p = Play();
        Pad(1);
        EngineHost.Step(15);
        Pad(-1);
        EngineHost.Step();
        // Reversing from full speed 20 gives -2, one step of acceleration, not 18.
        Assert.Equal(-2, V(p).x, 3);
        Pad(0);
        EngineHost.Step();
        Assert.Equal(0, V(p).x);
    }

    [Fact]
    public void Player_WallAheadStopsTheRunBeforeContactButNotMovingAway()
    {
        // The wall's left face is at 3.05 - 0.5 = 2.55 and the Cube's right face at 2.5, a 0.05
        // gap the Cube never closes.
        var p = Play(c => Box("Wall", 3.05f, 1.5f, 1, 3, false));
        Pad(1);
        EngineHost.Step(10);
        Assert.Equal(2, p.transform.position.x, 4);
        Assert.Equal(0, V(p).x);
        Pad(-1);
        EngineHost.Step();
        // Moving away from the wall is not blocked and starts at the usual -2.
        Assert.Equal(-2, V(p).x, 3);
    }

    [Theory, InlineData(-1f), InlineData(1f)]
    public void Player_FallSpeedGrowsByGravityEachStepAndIsCappedAt25(float gravity)
    {
        var p = Play(c => { c.gravityDirection = gravity; c.transform.position = new Vector3(2, 40, 0); });
        EngineHost.Step(10);
        // Ten steps of 1 each give 10 times the gravity sign; by 40 steps the speed is held at
        // magnitude 25.
        Assert.Equal(10 * gravity, V(p).y, 3);
        EngineHost.Step(30);
        Assert.Equal(25 * gravity, V(p).y, 3);
    }

    // A thin post under the left corner, the right corner or an interior probe is ground to jump from.
    [Theory, InlineData(-0.45f), InlineData(0.45f), InlineData(-1 / 6f)]
    public void Player_GroundIsFoundByEachProbeAndAllowsAJump(float postX)
    {
        // The Cube's bottom at 3.0 meets the post's top at 2.5 + 0.5; the 0.06-wide post sits near
        // one corner (±0.45 of ±0.5) or at -1/6, so one probe alone must find it.
        var p = Play(c => { c.transform.position = new Vector3(2, 3.5f, 0); Box("Post", 2 + postX, 2.5f, 0.06f, 1, false); });
        Jump(true);
        EngineHost.Step(2);
        // 39 after two steps is 40 - 1, showing the jump began on the first step.
        Assert.Equal(39, V(p).y, 3);
    }

    [Fact]
    public void Player_JumpNeedsAReleaseBetweenJumpsAndAnEarlyReleaseCutsTheRise()
    {
        var p = Play();
        Jump(true);
        float full = Peak(p);
        // Holding Jump after landing does not jump again: the sound count stays 1.
        EngineHost.Step(10);
        Assert.Equal(0.5f, Y(p), 3);
        Assert.Equal(1, p.jumpSound.plays);
        Jump(false);
        EngineHost.Step();
        Jump(true);
        // Jump is held for only five steps before release, against a full hold for the first
        // flight.
        EngineHost.Step(5);
        Jump(false);
        float cut = Peak(p);
        Assert.Equal(2, p.jumpSound.plays);
        // The full jump must top 16 and the cut one stay under 9.
        Assert.True(full > 16 && cut < 9, full + " / " + cut);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void Player_DoubleJumpGivesOneFullJumpInTheAir(bool doubleJump)
    {
        var p = Play(c => c.doubleJump = doubleJump);
        Jump(true);
        EngineHost.Step(3);
        Jump(false);
        EngineHost.Step(3);
        Jump(true);
        EngineHost.Step();
        // With doubleJump the air press resets speed to 40; without it speed keeps falling: 40 on
        // the first step, 1 less on each of the next six, so 34.
        Assert.Equal(doubleJump ? 40 : 34, V(p).y, 3);
        // The air jump plays the sound at pitch 2.
        Assert.Equal(doubleJump ? 2 : 1, p.jumpSound.pitch);
        Jump(false);
        EngineHost.Step();
        Jump(true);
        EngineHost.Step();
        // A third press in the air does not jump again.
        Assert.Equal(doubleJump ? 2 : 1, p.jumpSound.plays);
    }

    [Fact]
    public void Player_JetpackThrustBuildsWhileHeldWithParticlesOnlyThen()
    {
        var p = Play(c =>
        {
            c.jetPack = true;
            c.jetpackParticles = Make("jet", Vector3.zero, Vector3.one, typeof(ParticleEmitter));
            c.jetpack2Particles = Make("jet2", Vector3.zero, Vector3.one, typeof(ParticleEmitter));
        });
        var jets = new[] { p.jetpackParticles.particleEmitter, p.jetpack2Particles.particleEmitter };
        EngineHost.Step();
        // Before Jump is pressed, neither emitter is on.
        Assert.All(jets, e => Assert.False(e.emit));
        Jump(true);
        EngineHost.Step();
        Assert.Equal(40, V(p).y, 3);
        Assert.All(jets, e => Assert.True(e.emit));
        EngineHost.Step();
        // Thrust adds each step while held: 40 + 40 - 1 = 79.
        Assert.Equal(79, V(p).y, 3);
        Jump(false);
        EngineHost.Step();
        // After release only gravity acts, 79 - 1 = 78, and the emitters stop; the jetpack never
        // plays the jump sound.
        Assert.Equal(78, V(p).y, 3);
        Assert.All(jets, e => Assert.False(e.emit));
        Assert.Equal(0, p.jumpSound.plays);
    }

    [Fact]
    public void Player_SwimmerRisesSteadilyWhileJumpIsHeldAndTheCurrentCountsTwice()
    {
        var p = Play(c => { c.canSwim = true; c.inWater = true; c.waterForce = new Vector3(1, 0, 0); });
        EngineHost.Step();
        // With no pad input a current of 1 already gives speed 2.
        Assert.Equal(2, V(p).x, 3);
        Jump(true);
        EngineHost.Step(4);
        // Holding Jump for four steps gives vertical speed 40, steady rather than growing.
        Assert.Equal(40, V(p).y, 3);
    }

    [Fact]
    public void Player_NonSwimmerInWaterSinksAtFourteenGravitySteps()
    {
        var p = Play(c => { c.inWater = true; c.transform.position = new Vector3(2, 20, 0); });
        EngineHost.Step();
        // A non-swimmer in water is at -14 after one step and stays there 20 steps later.
        Assert.Equal(-14, V(p).y, 3);
        EngineHost.Step(20);
        Assert.Equal(-14, V(p).y, 3);
    }

    // A listed character standing on the selected one takes its speed (75% when unParentable).
    [Theory, InlineData(false, 1f), InlineData(true, 0.75f)]
    public void Player_CharacterStandingOnTheSelectedOneIsCarried(bool unParentable, float share)
    {
        playerScript rider = null;
        // The rider at y 1.5 rests exactly on the Cube's top at 1.0; listed puts it in charList.
        var p = Play(c => { rider = Char("Rider", 2, 1.5f, true); rider.unParentable = unParentable; });
        Assert.Same(p.gameObject, rider.currentParent);
        Pad(1);
        EngineHost.Step(3);
        // Three steps give the Cube 6 and the rider 6 times share: 6, or 4.5 when unParentable.
        Assert.Equal(6, V(p).x, 3);
        Assert.Equal(6 * share, V(rider).x, 3);
        EngineHost.Step(40);
        Assert.Equal(unParentable, rider.currentParent == null);
        Assert.Equal(unParentable ? 0 : 20, V(rider).x, 3);
        // After 40 more steps a parentable rider still rides at 20 and y 1.5; an unParentable one
        // has dropped to the floor at y 0.5 with no parent and speed 0.
        Assert.Equal(unParentable ? 0.5f : 1.5f, Y(rider), 3);
    }

    [Fact]
    public void Player_ATouchOnACharacterButtonSuppressesTheJump()
    {
        var p = Play(c => Char("Other", -2, 0.5f, true));
        var button = GuiController.CharacterButtons[0];
        // The touch y is flipped against Screen.height because GUI rectangles and touch positions
        // count y from opposite screen edges.
        EngineHost.TouchDown(1, Mid(button).x, Screen.height - Mid(button).y);
        Jump(true);
        EngineHost.Step(3);
        Assert.Equal(0, p.jumpSound.plays);
        EngineHost.TouchUp(1);
        EngineHost.Step(3);
        // After the touch ends the still-held Jump fires with no new press.
        Assert.Equal(1, p.jumpSound.plays);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void Player_StickyPlatformCarriesTheCharacterUntilItStepsOff(bool sticky)
    {
        GameObject lift = null;
        var p = Play(c =>
        {
            c.transform.position = new Vector3(2, 3.5f, 0);
            // The lift's top at 2.5 + 0.5 = 3.0 meets the character's bottom at 3.0.
            lift = Box("Lift", 2, 2.5f, 3, 1, false, typeof(Rigidbody), typeof(movingObject));
            lift.tag = "MovingPlatform";
            lift.GetComponent<movingObject>().isSticky = sticky;
        });
        // The lift's speed is set once Gameplay has begun.
        lift.rigidbody.velocity = new Vector3(3, 0, 0);
        EngineHost.Step();
        // A sticky lift gives the character its 3 of sideways speed; a plain one gives 0.
        Assert.Equal(sticky ? 3 : 0, V(p).x, 3);
        Pad(-1);
        // Walks left until it has dropped below y 3, off the lift.
        Run(() => Y(p) < 3);
        Pad(0);
        EngineHost.Step();
        // Off the lift with no input, the horizontal speed is 0 again.
        Assert.Equal(0, V(p).x);
    }

    [Fact]
    public void Player_AnalogTouchPadFollowsTheDragAndALowerRightTouchJumps()
    {
        // The scheme is stored before Play so the level starts with it.
        PlayerPrefs.SetInt("TouchControlType", 0);
        var p = Play(pad: false);
        EngineHost.TouchDown(1, 300, 200);
        EngineHost.Step();
        Assert.Equal(0, V(p).x);
        EngineHost.TouchMove(1, 325, 200);
        EngineHost.Step();
        // A 25-pixel drag to the right gives speed 1; 100 pixels gives 3 on the next step.
        Assert.Equal(1, V(p).x, 3);
        EngineHost.TouchMove(1, 400, 200);
        EngineHost.Step();
        Assert.Equal(3, V(p).x, 3);
        // A second touch far to the right at x 1000 jumps with speed 40.
        EngineHost.TouchDown(2, 1000, 200);
        EngineHost.Step();
        Assert.Equal(40, V(p).y, 3);
        EngineHost.TouchUp(1);
        EngineHost.TouchUp(2);
        EngineHost.Step(2);
        // Two steps after both touches end the character stands still.
        Assert.Equal(0, V(p).x);
    }

    [Fact]
    public void Player_DigitalButtonsSteerAndJump()
    {
        PlayerPrefs.SetInt("TouchControlType", 1);
        var p = Play(pad: false);
        EngineHost.TouchDown(1, 200, 400);
        EngineHost.Step(2);
        // Holding the touch at x 200 accelerates like the pad: 2 per step, 4 after two.
        Assert.Equal(4, V(p).x, 3);
        EngineHost.TouchMove(1, 100, 400);
        EngineHost.Step();
        // Sliding to x 100 reverses, restarting at -2.
        Assert.Equal(-2, V(p).x, 3);
        EngineHost.TouchDown(2, 1150, 400);
        EngineHost.Step();
        Assert.Equal(40, V(p).y, 3);
    }

    // Both schemes read the pad: 0 through JoypadMotion, 1 through DigitalJoypadMotion.
    [Theory, InlineData(0), InlineData(1)]
    public void Player_PadAxisCountsOnlyWhenFullyPushedAndFallsBackToTheSecondStick(int scheme)
    {
        PlayerPrefs.SetInt("TouchControlType", scheme);
        var p = Play();
        Pad(0.9f);
        EngineHost.Step();
        // 0.9 on the first stick counts as no input.
        Assert.Equal(0, V(p).x);
        EngineHost.SetAxis("Horizontal2", -1);
        EngineHost.Step();
        // With the first stick not fully pushed, the second stick's -1 drives the character at -2.
        Assert.Equal(-2, V(p).x, 3);
    }

    [Fact]
    public void Player_PadJumpButtonCountsOnlyOnceAPadIsConnected()
    {
        var p = Play(pad: false);
        Jump(true);
        EngineHost.Step(5);
        Assert.Equal(0, p.jumpSound.plays);
        EngineHost.SetJoysticks("pad");
        // Once a pad is connected the still-held Jump fires.
        Run(() => p.jumpSound.plays == 1);
    }

    // ---- FootprintCollider and headSenseCollider ----

    [Fact]
    public void LandSoundPlaysOnceUntilTheFeetLeaveTheGround()
    {
        // Dropped from y 3, the Cube lands well within 40 steps and the land sound plays once
        // while it stands.
        var p = Play(c => c.transform.position = new Vector3(2, 3, 0));
        EngineHost.Step(40);
        Assert.Equal(1, p.landSound.plays);
        Jump(true);
        EngineHost.Step(2);
        Jump(false);
        Run(() => p.grounded);
        EngineHost.Step(10);
        // A second landing plays the sound again.
        Assert.Equal(2, p.landSound.plays);
    }

    [Fact]
    public void Player_BouncePadThrowsTheFallerUpAndTicksItsAchievement()
    {
        // The unlisted bouncer at (2, 0.5) lies under the Cube dropped from y 4.
        var p = Play(c => { c.transform.position = new Vector3(2, 4, 0); Char("Pad", 2, 0.5f).isBouncePad = true; });
        Run(() => V(p).y > 0);
        // The bounce sends the Cube up at 30 and sets PlayerPrefs key "6" to 1.
        Assert.Equal(30, V(p).y, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("6"));
    }

    [Fact]
    public void Player_HeadContactsAreCountedAndBlockTheJumpUntilAllHaveLeft()
    {
        GameObject a = null, b = null;
        // Both roof pieces span y 1.05 to 1.15, just over the Cube's top at 1.0, and overlap each
        // other, so both touch the head sensor.
        var p = Play(c =>
        {
            (a = Box("Roof1", 2, 1.1f, 1, 0.1f, false)).tag = "Environment";
            (b = Box("Roof2", 2.3f, 1.1f, 1, 0.1f, false)).tag = "Environment";
        });
        Assert.Equal(2, p.headColiders);
        Jump(true);
        EngineHost.Step(2);
        Assert.Equal(0, p.jumpSound.plays);
        // Moving one roof away leaves one contact, still enough to block the jump.
        a.transform.position = new Vector3(2, 10, 0);
        EngineHost.Step();
        Assert.Equal(1, p.headColiders);
        Assert.Equal(0, p.jumpSound.plays);
        b.transform.position = new Vector3(2, 12, 0);
        Jump(false);
        EngineHost.Step();
        Jump(true);
        EngineHost.Step();
        Assert.Equal(0, p.headColiders);
        // With both roofs gone and a fresh press, the count is 0 and the jump plays.
        Assert.Equal(1, p.jumpSound.plays);
    }

    // ---- SquashStretch ----

    [Fact]
    public void JumpStretchesTheArtForAQuarterSecondThenSnapsBack()
    {
        var art = Play().visibleMesh.transform;
        Jump(true);
        EngineHost.Step(3);
        Assert.Equal(0.76f, art.localScale.x, 3);
        // Three steps after the jump the art is 0.76 wide and 1.24 tall, lowered by 0.12, half the
        // added height.
        Assert.Equal(1.24f, art.localScale.y, 3);
        Assert.Equal(-0.12f, art.localPosition.y, 3);
        EngineHost.Step(12);
        // Fifteen steps after the press, scale and position are back to rest.
        Assert.Equal(XYZ(Vector3.one), XYZ(art.localScale));
        Assert.Equal(XYZ(Vector3.zero), XYZ(art.localPosition));
    }

    // Nothing in the game calls landStretch, so the test does.
    [Fact]
    public void Player_LandStretchWidensAndFlattensThenSnapsBack()
    {
        var p = Play();
        var art = p.visibleMesh.transform;
        p.squ.landStretch(0.2f, -1);
        EngineHost.Step(3);
        // Three steps later the art is 1.12 wide and 0.88 tall, lowered by 0.06, half the height
        // change.
        Assert.Equal(1.12f, art.localScale.x, 3);
        Assert.Equal(0.88f, art.localScale.y, 3);
        Assert.Equal(-0.06f, art.localPosition.y, 3);
        EngineHost.Step(12);
        Assert.Equal(XYZ(Vector3.one), XYZ(art.localScale));
    }

    // ---- DeathBox ----

    [Fact]
    public void DeathWithRestartsSendsThePlayerBackToItsRespawnPoint()
    {
        var p = Play(c => Death(6, false));
        Pad(1);
        Run(() => p.dieSound.plays == 1);
        Pad(0);
        // Walking right into the box at 6 puts the Cube back at its start (2, 0.5, 0).
        Assert.Equal(XYZ(new Vector3(2, 0.5f, 0)), XYZ(p.transform.position));
        Assert.Equal(0.3f, p.dieSound.volume);
        // The death sound plays at volume 0.3, key "5" reads 1, and speed is reset to zero.
        Assert.Equal(1, PlayerPrefs.GetInt("5"));
        Assert.Equal(XYZ(Vector3.zero), XYZ(V(p)));
        EngineHost.Step();
        Assert.True(p.visibleMesh.transform.localScale.x < 0.5f); // the art pops back from nothing
        EngineHost.Step(10);
        // Ten steps later it is still at the start and the state is Gameplay again.
        Assert.Equal(XYZ(new Vector3(2, 0.5f, 0)), XYZ(p.transform.position));
        Assert.Equal("Gameplay", gameController.playState);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void Player_DeathEffectsTakeThePlayerColourAndAreHalvedOnWeakDevices(bool weak)
    {
        // Set before Play so the death effects are built under this setting.
        PerformanceLimiter.CrapDevice = weak;
        var p = Play(c => Death(6, false));
        Pad(1);
        Run(() => p.dieSound.plays == 1);
        var trail = GameObject.Find("trail(Clone)");
        var bang = GameObject.Find("bang(Clone)");
        var colours = trail.GetComponent<ParticleAnimator>().colorAnimation;
        // The trail's colour keys fade in alpha 0, 1, 0.6, 0.4, 0 with rgb (0.9, 0.3, 0.2) on
        // each.
        Assert.Equal(new[] { 0, 1, 0.6f, 0.4f, 0 }, colours.Select(c => c.a));
        Assert.All(colours, c => Near(new Color(0.9f, 0.3f, 0.2f, c.a), c));
        // The bang uses the same colour keys as the trail.
        Assert.Equal(colours.Select(RGBA), bang.GetComponent<ParticleAnimator>().colorAnimation.Select(RGBA));
        float rate = weak ? 20 : 40;
        Assert.Equal(new[] { weak ? 20 : 10, rate, weak ? 1 : 2 }, new[] { trail.particleEmitter.minEmission, trail.particleEmitter.maxEmission, trail.particleEmitter.maxEnergy });
        Assert.Equal(new[] { weak ? 20 : 10, rate, 2 }, new[] { bang.particleEmitter.minEmission, bang.particleEmitter.maxEmission, bang.particleEmitter.maxEnergy });
    }

    // Without restarts: the camera zooms on the death, a water box sinks the body, another hangs it
    // from the box without its collider, and the same level reloads with no progress saved.
    [Theory, InlineData(true), InlineData(false)]
    public void Player_DeathWithoutRestartsZoomsOnItAndReloadsTheLevel(bool water)
    {
        deathBox box = null;
        // allowRestarts is switched off inside the callback, before the first step.
        var p = Play(c => { GameObject.Find("Controller").GetComponent<gameController>().allowRestarts = false; box = Death(6, water); });
        Pad(1);
        Run(() => p.dieSound.plays == 1);
        var cam = GameObject.Find("standardGameCamera").GetComponent<gameCamera>();
        Assert.Equal("Dead", cam.camState);
        // On death the camera goes to state "Dead" with target size 7.
        Assert.Equal(7, cam.targetCamSize);
        float y = Y(p);
        EngineHost.Seconds(2);
        Assert.Equal(water, Y(p) < y - 2);
        Assert.Equal(water, p.collider != null);
        // After two seconds a water death has sunk more than 2 units and keeps its collider; any
        // other is parented to the box with its collider gone.
        Assert.Equal(!water, p.transform.parent == box.transform);
        Assert.Empty(EngineHost.LevelRequests);
        Run(() => EngineHost.LevelRequests.Count > 0);
        // No reload is asked for within those two seconds; after that exactly one request, for
        // "level0".
        Assert.Equal(new[] { "level0" }, EngineHost.LevelRequests);
        Assert.Equal(0, PlayerPrefs.GetInt("NextLevel"));
        // Both progress keys still read 0.
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void Player_SwimmerPassesOnlyWaterDeathBoxes(bool water)
    {
        var p = Play(c => { c.canSwim = true; Death(6, water); });
        Pad(1);
        Run(() => p.transform.position.x > 8 || p.dieSound.plays > 0);
        // A swimmer walks through a water box to x 8 with no death; a plain box kills it and sets
        // key "5".
        Assert.Equal(water ? 0 : 1, p.dieSound.plays);
        Assert.Equal(water ? 0 : 1, PlayerPrefs.GetInt("5"));
    }

    // ---- RespawnTrigger ----

    [Fact]
    public void RespawnTriggerBuildsItsTilesAndCrossingItMovesTheRespawnPoint()
    {
        respawnTrigger r = null;
        var p = Play(c =>
        {
            // An 8 by 8 trigger centred at (10, 4) spans x 6 to 14 and y 0 to 8.
            r = Box("Checkpoint", 10, 4, 8, 8, true, typeof(MeshRenderer)).AddComponent<respawnTrigger>();
            r.TriggerPlane = Prefab("tile");
            r.TriggerCornerPlane = Prefab("corner");
            Death(20, false);
        });
        Assert.False(r.renderer.enabled);
        var tiles = Tiles(r);
        // Four 4-unit tiles are centred at x 8 and 12, y 2 and 6, with four corner pieces each, 16
        // in all.
        Assert.Equal(new[] { "8,2", "8,6", "12,2", "12,6" }, tiles.Select(t => t.position.x + "," + t.position.y));
        Assert.Equal(16, Children(r, "corner(Clone)").Length);
        Pad(1);
        // Entering the checkpoint plays the "change" sound.
        Run(() => Change.plays == 1);
        EngineHost.Seconds(0.2f);
        Assert.Equal(0.75f, tiles[0].localScale.x, 2);
        EngineHost.Seconds(0.3f);
        // The tiles shrink from 1 to about 0.75 after 0.2 s and to 0.5 after 0.5 s.
        Assert.Equal(0.5f, tiles[0].localScale.x, 3);
        Run(() => p.dieSound.plays == 1);
        Pad(0);
        // Death at the box at 20 now respawns the Cube at the checkpoint centre (10, 4, 0).
        Assert.Equal(XYZ(new Vector3(10, 4, 0)), XYZ(p.transform.position));
    }

    // ---- StateChangeTrigger ----

    [Theory]
    [InlineData("doubleJump", 0.318f, 0.180f, 0.475f)]
    [InlineData("invertGravity", 0.176f, 0.537f, 0.239f)]
    [InlineData("water", 0.173f, 0.318f, 0.455f)]
    [InlineData("bouncy", 0.639f, 0.212f, 0.318f)]
    public void BlankPlayerTakesTheZoneEffectAndColour(string effect, float r, float g, float b)
    {
        stateChangeTrigger zone = null;
        var p = Play(c => { Blank(c); zone = Zone(6, effect); });
        // The zone's tile shows the effect colour at alpha 0.5; the player's colour zone gets it
        // at alpha 1.
        Near(new Color(r, g, b, 0.5f), Tiles(zone).Single().renderer.material.color);
        Pad(1);
        Run(() => Change.plays == 1);
        Near(new Color(r, g, b, 1), p.colorZone.renderer.material.color);
        Assert.Equal(effect, p.blankState);
        Assert.Equal(effect == "doubleJump", p.doubleJump);
        Assert.Equal(effect == "water", p.canSwim);
        Assert.Equal(effect == "bouncy", p.isBouncePad);
        float gravity = effect == "invertGravity" ? 1 : -1;
        Assert.Equal(gravity, p.gravityDirection);
        Assert.Equal(0.5f * gravity, p.footprint.transform.localPosition.y);
        // Inverted gravity flips the sign, moving the footprint to local y +0.5 and the head
        // sensor to -0.5.
        Assert.Equal(-0.5f * gravity, p.headSense.transform.localPosition.y);
        Pad(0);
        EngineHost.Step(10);
        // Ten steps after stopping, the vertical speed follows the gravity sign.
        Assert.Equal(gravity > 0, V(p).y > 0);
    }

    [Fact]
    public void Player_ZoneOfTheCurrentEffectChangesNothingAndABlankZoneClearsTheEffect()
    {
        var p = Play(c => { Blank(c); Zone(6, "blank"); Zone(12, "water"); Zone(18, "blank"); });
        Pad(1);
        // The first blank zone still plays the sound, but the colour stays the character's own.
        Run(() => Change.plays == 1);
        Near(p.characterColor, p.colorZone.renderer.material.color);
        Run(() => Change.plays == 2);
        Assert.True(p.canSwim);
        Run(() => Change.plays == 3);
        Assert.False(p.canSwim);
        Assert.Equal("blank", p.blankState);
        // The second blank zone clears swimming, returns the state to "blank" and sets the colour
        // to (0.9, 0.3, 0.2, 0.5).
        Near(new Color(0.9f, 0.3f, 0.2f, 0.5f), p.colorZone.renderer.material.color);
    }

    // ---- SwitchTrigger ----

    [Fact]
    public void SwitchTintedToItsCharacterFlattensAndBlackensOnce()
    {
        switchTrigger s = null;
        var p = Play(c => s = Switch(5, "Cube"));
        var button = s.switchObject;
        // Before use the button is tinted with its character's colour.
        Near(p.characterColor, button.renderer.material.color);
        Pad(1);
        Run(() => s.switchAudio.audio.plays == 1);
        EngineHost.Seconds(0.4f);
        Assert.Equal(0, button.transform.localScale.y, 3);
        // 0.4 s after the click the button is flat and black.
        Near(Color.black, button.renderer.material.color);
        Pad(-1);
        Run(() => p.transform.position.x < 3);
        // Crossing the switch again on the way back does not click again.
        Assert.Equal(1, s.switchAudio.audio.plays);
    }

    [Theory, InlineData("Other", 0), InlineData("All", 1)]
    public void Player_SwitchAnswersOnlyItsNamedCharacterOrAll(string who, int plays)
    {
        switchTrigger s = null;
        // Other stands left of the switch at -2 and never reaches it, so only the Cube crosses; an
        // "Other" switch stays untouched and an "All" switch clicks and flattens.
        var p = Play(c => { Char("Other", -2, 0.5f); s = Switch(5, who); });
        Pad(1);
        Run(() => p.transform.position.x > 7);
        EngineHost.Seconds(0.4f);
        Assert.Equal(plays, s.switchAudio.audio.plays);
        Assert.Equal(1 - plays, s.switchObject.transform.localScale.y, 3);
    }
}
