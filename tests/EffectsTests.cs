/*
 * Exercises the effect components of a Unity-style game through a headless host. Each test builds
 * a scene inside EngineHost.Build, usually through a small static helper that wires triggers,
 * bodies or cameras, then advances the host by steps or seconds and asserts positions, colours,
 * text or component state. Triggers are driven by moving the body named "Bob" between points A and
 * B, so that it leaves one trigger and enters another. PerformanceLimiter.CrapDevice is a static
 * switch that several theories set before building, so each test that depends on it sets it
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

// Moving objects, patrollers, the camera, shadows, colour change and grow-in, typed text,
// commentary and the small effects.
public class EffectsTests : EngineTest
{
    /// <summary>
    /// Builds a unit-sized box whose collider is a trigger, with the given script attached so it
    /// can react to bodies entering it.
    /// </summary>
    static GameObject Trig(string name, Vector3 pos, Type script)
    {
        var g = Make(name, pos, Vector3.one, typeof(BoxCollider), script);
        g.GetComponent<BoxCollider>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// Builds a unit-sized rigidbody with a box collider, tagged "Player" unless told otherwise, so
    /// it can set off the triggers that Trig builds.
    /// </summary>
    static GameObject Body(string name, Vector3 pos, string tag = "Player")
    {
        var g = Make(name, pos, Vector3.one, typeof(Rigidbody), typeof(BoxCollider));
        g.tag = tag;
        return g;
    }

    /// <summary>
    /// Checks only x and y, each to two decimal places, because the effects in these tests move in
    /// the plane and z is left to the helpers.
    /// </summary>
    static void At(Transform t, float x, float y)
    {
        Assert.Equal(x, t.position.x, 2);
        Assert.Equal(y, t.position.y, 2);
    }

    /// <summary>
    /// Moving Bob between A and B takes it out of one trigger and into another, which is how the
    /// tests end and start trigger contacts.
    /// </summary>
    static void MoveBob(Vector3 p) => GameObject.Find("Bob").transform.position = p;

    /// <summary>
    /// Two trigger spots far from the origin, so nothing the tests move comes near them.
    /// </summary>
    static readonly Vector3 A = new Vector3(-10, 0, 0), B = new Vector3(-20, 0, 0);

    // A movingObject at the origin (legs of 0.5 s, pauses of 0.5 s, no loop), one
    // movingObjectTrigger per point waking it, and "Bob" (a Player body) in the first trigger.
    static movingObject Platform(Vector2[] locs, Action<movingObject> set, params Vector3[] triggers)
    {
        // The optional set callback runs last inside the build, after Bob is placed, so it can
        // retag Bob or add components to the first trigger before any step runs.
        movingObject m = null;
        EngineHost.Build(() =>
        {
            m = Make("platform", Vector3.zero, Vector3.one, typeof(movingObject)).GetComponent<movingObject>();
            m.relativeLocations = locs;
            m.movementDuration = m.pauseDuration = 0.5f;
            m.looping = false;
            foreach (var p in triggers)
                Trig("trigger", p, typeof(movingObjectTrigger)).GetComponent<movingObjectTrigger>().objectsToTurnOn = new[] { m.gameObject };
            // Bob starts inside the first trigger, so the platform is woken as soon as stepping
            // begins.
            Body("Bob", triggers[0]);
            set?.Invoke(m);
        });
        return m;
    }

    [Fact]
    public void TriggerWakesPlatformOnceAndItMovesThroughItsLocations()
    {
        // Two locations with legs and pauses of 0.5 s: it is at (2,0) by 0.7 s and at (2,3) by 1.7
        // s, and leaving and re-entering the trigger afterwards is expected to leave it at (2,3).
        var m = Platform(new[] { new Vector2(2, 0), new Vector2(2, 3) }, o => o.isMultiMove = true, A);
        EngineHost.Seconds(0.7f);
        At(m.transform, 2, 0);
        EngineHost.Seconds(1);
        At(m.transform, 2, 3);
        MoveBob(B);
        EngineHost.Seconds(0.6f);
        MoveBob(A);
        EngineHost.Seconds(2);
        At(m.transform, 2, 3);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(true, true)]
    public void DeviceChoosesTheTweenerAndWeakDevicesGetExtraTime(bool crap, bool overrideLimiter)
    {
        // Set before the build, because the asserted tweener choice depends on this static flag.
        PerformanceLimiter.CrapDevice = crap;
        var m = Platform(new[] { new Vector2(2, 0) }, o => { o.OverridePerformanceLimiter = overrideLimiter; o.AddMoreTimeForCrapDevice = 0.5f; }, A);
        EngineHost.Step(3);
        // An iTween component is expected unless the flag is set without the override, and a
        // LeanTween tween is expected only in that case.
        Assert.Equal(!crap || overrideLimiter, m.GetComponent<iTween>() != null);
        Assert.Equal(crap && !overrideLimiter, LeanTween.isTweening(m.gameObject));
        EngineHost.Seconds(0.56f);
        // With 0.5 s of extra time the leg lasts about 1 s, so at 3 steps plus 0.56 s only a
        // device without the flag has reached x = 2. With the override the tweener changes, but
        // the extra time is still expected.
        Assert.Equal(!crap, Math.Abs(m.transform.position.x - 2) < 0.01f);
        EngineHost.Seconds(0.5f);
        At(m.transform, 2, 0);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoopingRestartsTheCycle(bool looping)
    {
        // With legs and pauses of 0.25 s, going to (2,0) and back to zero takes about 1 s, so
        // after 1.1 s a looping platform has started a second cycle and climbs past x = 1.9 again,
        // while a non-looping one stays near zero.
        var m = Platform(new[] { new Vector2(2, 0), Vector2.zero }, o => { o.looping = looping; o.movementDuration = o.pauseDuration = 0.25f; }, A);
        EngineHost.Seconds(1.1f);
        float max = 0;
        for (int i = 0; i < 30; i++) { EngineHost.Step(); max = Math.Max(max, m.transform.position.x); }
        Assert.Equal(looping, max > 1.9f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MultiMoveOffsetsTheNextWakeFromWhereItStopped(bool multi)
    {
        // Two triggers, A and B, both wake the same platform, and a single relative location (2,1)
        // is used.
        var m = Platform(new[] { new Vector2(2, 1) }, o => o.isMultiMove = multi, A, B);
        EngineHost.Seconds(1.5f);
        At(m.transform, 2, 1);
        MoveBob(B);
        EngineHost.Seconds(1.5f);
        // With multi-move the second wake adds (2,1) to where the first stopped, giving (4,2).
        // Without it the platform goes to (2,1) again and so does not move.
        At(m.transform, multi ? 4 : 2, multi ? 2 : 1);
    }

    [Fact]
    public void MultiDirectionalMakesOneLegPerWake()
    {
        // With multi-directional movement each wake advances one location: the first wake ends at
        // (2,0) and the second at (0,3).
        var m = Platform(new[] { new Vector2(2, 0), new Vector2(0, 3) }, o => o.isMultiDirectionalMove = true, A, B);
        EngineHost.Seconds(1);
        At(m.transform, 2, 0);
        MoveBob(B);
        EngineHost.Seconds(1);
        At(m.transform, 0, 3);
    }

    [Theory]
    [InlineData(null, "LightBox", true)]
    [InlineData(null, "Untagged", false)]
    [InlineData("All", "Player", true)]
    [InlineData("Light", "LightBox", true)]
    [InlineData("Light", "Player", false)]
    public void TriggerTakesPlayersAndLightBoxesAndSwitchesPickTheirEntrant(string target, string tag, bool wakes)
    {
        // A null target leaves a plain trigger, which is expected to take both "Player" and
        // "LightBox" bodies but not untagged ones. Otherwise the trigger becomes a switch whose
        // characterTarget picks which tag may set it off.
        var m = Platform(new[] { new Vector2(2, 0) }, o =>
        {
            GameObject.Find("Bob").tag = tag;
            if (target == null) return;
            var t = GameObject.Find("trigger");
            t.GetComponent<movingObjectTrigger>().isSwitch = true;
            var s = t.AddComponent<switchTrigger>();
            s.characterTarget = target;
            // The switch object and its audio are placed far away at x = 50, so they touch no
            // trigger.
            s.switchObject = s.switchAudio = Make("switch", new Vector3(50, 0, 0), Vector3.one, typeof(MeshRenderer), typeof(AudioSource));
        }, A);
        EngineHost.Seconds(1);
        // A woken platform has finished its 0.5 s leg to x = 2 within the second. One that was not
        // woken stays at 0.
        Assert.Equal(wakes ? 2 : 0, m.transform.position.x, 2);
    }

    [Fact]
    public void PatrollerFollowsItsPathOnceWoken()
    {
        Transform cloud = null;
        EngineHost.Build(() =>
        {
            // The path is three nodes with two legs of length 4, and the patroller finds it
            // through the shared name "loop".
            var path = Make("path", Vector3.zero, Vector3.one, typeof(iTweenPath)).GetComponent<iTweenPath>();
            path.pathName = "loop";
            path.nodes = new List<Vector3> { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 4, 0) };
            var p = Make("cloud", Vector3.zero, Vector3.one, typeof(patroller)).GetComponent<patroller>();
            // The patroller is asleep, and its follow time of 2 s covers the whole path.
            p.awake = false; p.pathName = "loop"; p.pathFollowTime = 2;
            cloud = p.transform;
            var t = Trig("trigger", A, typeof(movingObjectTrigger)).GetComponent<movingObjectTrigger>();
            t.isPatroller = true;
            t.objectsToTurnOn = new[] { p.gameObject };
        });
        // With no body in the trigger, the cloud stays at the origin for the first second.
        EngineHost.Seconds(1);
        At(cloud, 0, 0);
        // Bob is added only now, so the wake happens partway through the test.
        EngineHost.Build(() => Body("Bob", A));
        EngineHost.Seconds(1.02f);
        // About 1 s after the wake it is at the second node (4,0), halfway through the 2 s path
        // since both legs are equal, and 1.1 s later it is at the end, (4,4).
        Assert.Equal(4, cloud.position.x, 1);
        Assert.Equal(0, cloud.position.y, 1);
        EngineHost.Seconds(1.1f);
        At(cloud, 4, 4);
    }

    static GameObject MainCam(Vector3 pos)
    {
        // The "MainCamera" tag and this name are set so that scene code can find the camera.
        var c = Make("standardGameCamera", pos, Vector3.one, typeof(Camera));
        c.tag = "MainCamera";
        return c;
    }

    // The example's level with the camera's default opening, wide locks and ground, and the
    // character "Cube" at hero with its target far off.
    static gameCamera Level(Vector3 hero, Action extra = null)
    {
        // Loads the example level, then overrides camera position, size, locks and opening timings
        // so the expected numbers do not depend on the scene's values.
        gameCamera cam = null;
        EngineHost.Build(() =>
        {
            Scenes.Level0();
            var c = GameObject.Find("standardGameCamera");
            c.transform.position = new Vector3(0, 0, -10);
            c.GetComponent<Camera>().orthographicSize = 5;
            cam = c.GetComponent<gameCamera>();
            cam.leftLock = cam.bottomLock = -100;
            cam.rightLock = cam.topLock = 100;
            (cam.openingCamDelay, cam.openingCamDuration, cam.openingCamWait) = (1, 3, 1);
            GameObject.Find("Cube").transform.position = hero;
            // The target is placed far away so that it plays no part in these tests.
            GameObject.Find("CubeTarget").transform.position = new Vector3(90, 5, 0);
            // The ground is widened so the hero can run far to the right without falling.
            GameObject.Find("Ground").transform.localScale = new Vector3(400, 1, 1);
            extra?.Invoke();
        });
        return cam;
    }

    [Fact]
    public void CameraPansToTheHeroThenFollowsAndZoomsInZones()
    {
        EngineHost.SetJoysticks("pad");
        var cam = Level(new Vector3(10, 0.5f, 0), () =>
        {
            // A 6x6 zone around the hero's start asks for an orthographic size of 8 while the hero
            // is inside it.
            var z = Trig("zone", new Vector3(10, 0, 0), typeof(cameraZone));
            z.transform.localScale = new Vector3(6, 6, 1);
            z.GetComponent<cameraZone>().zoomSize = 8;
        });
        var t = cam.transform;
        var size = cam.GetComponent<Camera>();
        EngineHost.Seconds(0.9f);
        // At 0.9 s the opening delay of 1 s has not passed, so the camera is still at its start.
        At(t, 0, 0);
        EngineHost.Seconds(3.2f);
        // After 4.1 s the delay and the 3 s pan are over and it sits on the hero, but the state is
        // still "Starting" during the 1 s wait. By 5.3 s it is "Game".
        At(t, 10, 0.5f);
        Assert.Equal("Starting", cam.camState);
        EngineHost.Seconds(1.2f);
        Assert.Equal("Game", cam.camState);
        EngineHost.Seconds(1);
        // One second of play inside the zone brings the size to within about 0.3 of 8.
        Assert.InRange(size.orthographicSize, 7.69f, 8.01f);
        EngineHost.SetAxis("Horizontal", 1);
        EngineHost.Seconds(1.5f);
        EngineHost.SetAxis("Horizontal", 0);
        // After running right out of the zone, the camera is expected to stay within 2.05 of the
        // hero and the size to return near the default of 5.
        EngineHost.Seconds(4);
        float hero = GameObject.Find("Cube").transform.position.x;
        Assert.True(hero > 20, "hero x " + hero);
        Assert.InRange(t.position.x, hero - 2.05f, hero + 2.05f);
        Assert.InRange(size.orthographicSize, 4.69f, 5.01f);
    }

    [Fact]
    public void SkippingTheOpeningStopsThePanAndPlacesTheCamera()
    {
        var cam = Level(new Vector3(10, 0.5f, 0));
        EngineHost.Seconds(1.5f);
        // At 1.5 s the pan is under way, between its start and the hero.
        Assert.InRange(cam.transform.position.x, 0.1f, 9);
        // Pressing Jump mid-pan is expected to end the opening within five steps and put the
        // camera on the hero.
        EngineHost.SetButton("Jump", true);
        EngineHost.Step(5);
        Assert.Equal("Game", cam.camState);
        At(cam.transform, 10, 0.5f);
    }

    static gameCamera Cam(Vector2 target, Action<gameCamera> set = null)
    {
        gameCamera g = null;
        EngineHost.Build(() =>
        {
            // A bare camera with locks of -10 and 10 on x, 10 on top and -8 at the bottom. The
            // target is set straight on currentTarget, so no scene is needed.
            g = MainCam(new Vector3(0, 0, -10)).AddComponent<gameCamera>();
            g.leftLock = -10; g.rightLock = g.topLock = 10; g.bottomLock = -8;
            g.currentTarget = target;
            set?.Invoke(g);
        });
        return g;
    }

    [Theory]
    [InlineData(50f, -50f, 8f, -8f)]
    [InlineData(1.5f, -1.5f, 0f, 0f)]
    public void FollowIsClampedToTheLocksAndStillInsideTheDeadZone(float tx, float ty, float x, float y)
    {
        // A far target (50,-50) is expected to be held at (8,-8) inside the locks, and a near one
        // (1.5,-1.5) is expected not to move the camera from zero at all.
        var g = Cam(new Vector2(tx, ty), c => c.camState = "Game");
        EngineHost.Step(600);
        Assert.Equal(x, g.transform.position.x, 1);
        Assert.Equal(y, g.transform.position.y, 1);
    }

    [Fact]
    public void DeadOnlyZooms()
    {
        var g = Cam(new Vector2(9, 0), c => c.camState = "Dead");
        // In the "Dead" state the size is expected to move toward the target size of 7 while the
        // position stays at zero, even though the target is at x = 9.
        g.targetCamSize = 7;
        EngineHost.Seconds(1);
        Assert.InRange(g.camera.orthographicSize, 6.69f, 7.01f);
        At(g.transform, 0, 0);
    }

    [Fact]
    public void ParallaxLayerStartsPulledToTheCameraAndMovesByItsShare()
    {
        // With no delay and a 0.5 s pan, the camera reaches its target (4,4) within the second.
        var g = Cam(new Vector2(4, 4), c => { c.openingCamDelay = 0; c.openingCamDuration = 0.5f; });
        Transform layer = null;
        EngineHost.Build(() => layer = Make("layer", new Vector3(10, 4, 0), Vector3.one, typeof(parallaxObject)).transform);
        // A layer made at (10,4) with the camera at zero is pulled halfway, to (5,2). When the
        // camera moves by (4,4), the layer moves by half of that, (2,2), ending at (7,3).
        At(layer, 5, 2);
        EngineHost.Seconds(1);
        At(g.transform, 4, 4);
        At(layer, 7, 3);
    }

    [Fact]
    public void BackgroundTilesTwoLayersOverTheLocks()
    {
        var tile = EngineHost.Prefab("tile");
        tile.transform.localScale = new Vector3(5, 5, 1);
        tile.AddComponent<parallaxObject>();
        // The background prefab is passed through genericParticleEffects, and the tiles are
        // grouped by their relativeMove to count the layers.
        Cam(Vector2.zero, c => { c.usesBackground = true; c.genericParticleEffects = new[] { tile }; });
        var layers = EngineHost.SceneObjects.Where(o => o.name == "tile(Clone)")
            .GroupBy(o => o.GetComponent<parallaxObject>().relativeMove).ToList();
        Assert.Equal(2, layers.Count);
        foreach (var l in layers)
        {
            Assert.InRange(l.Key, 0.2f, 0.8f);
            // Expected tiles per side for a layer, e.g. relativeMove 0.5 gives ceil(2 * 0.5 + 1) =
            // 2, so 4 tiles; 0.2 gives ceil(1.6 + 1) = 3, so 9 tiles.
            int n = (int)Math.Ceiling(20 / 10f * (1 - l.Key) + 1);
            Assert.Equal(n * n, l.Count());
        }
    }

    [Fact]
    public void BackgroundCanPickEveryEffect()
    {
        var effects = new[] { EngineHost.Prefab("first"), EngineHost.Prefab("last") };
        foreach (var e in effects) e.AddComponent<parallaxObject>();
        // Ten cameras are built so that the pick among the two effects reaches the last entry at
        // least once.
        for (int i = 0; i < 10; i++) Cam(Vector2.zero, c => { c.usesBackground = true; c.genericParticleEffects = effects; });
        Assert.Contains(EngineHost.SceneObjects, o => o.name == "last(Clone)");
    }

    // Camera with a blue-green background, a Controller, the light and one 2x2 block casting.
    static GameObject Shadows(bool blockDynamic, bool lightDynamic, params Vector3[] blocks)
    {
        // Builds the main camera, a Controller, a light at (0,10) and one 2x2 block per given
        // position. Each block uses a prefab plane with a four-vertex mesh and a shadow component.
        // The flags set whether the block and the light are dynamic, and the light is returned so
        // tests can move it.
        EngineHost.Build(() =>
        {
            MainCam(new Vector3(0, 0, -10)).GetComponent<Camera>().backgroundColor = new Color(0.5f, 1, 1, 1);
            Make("Controller", Vector3.zero, Vector3.one);
            Make("lightSource", new Vector3(0, 10, 0), Vector3.one, typeof(lightSource)).GetComponent<lightSource>().isDynamic = lightDynamic;
            var plane = EngineHost.Prefab("shadowPlane");
            plane.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
            plane.AddComponent<MeshRenderer>();
            plane.AddComponent<shadow>();
            foreach (var b in blocks)
            {
                var s = Make("block", b, new Vector3(2, 2, 1), typeof(shadowGenerator)).GetComponent<shadowGenerator>();
                s.shadowPlane = plane;
                s.isDynamic = blockDynamic;
            }
        });
        return GameObject.Find("lightSource");
    }

    /// <summary>
    /// Returns the vertices of the i-th cloned shadow plane, in scene order.
    /// </summary>
    static Vector3[] Quad(int i = 0) => EngineHost.SceneObjects.Where(o => o.name == "shadowPlane(Clone)").ElementAt(i).GetComponent<shadow>().mesh.vertices;

    [Fact]
    public void ShadowQuadIsTintedFromTheCameraAndCastAwayFromTheLight()
    {
        Shadows(false, false, Vector3.zero);
        EngineHost.Step();
        var quad = GameObject.Find("shadowPlane(Clone)");
        // The cloned quad is expected under the Controller and pushed back to z = 100.
        Assert.Same(GameObject.Find("Controller").transform, quad.transform.parent);
        Assert.Equal(100, quad.transform.position.z);
        var c = quad.renderer.sharedMaterial.color;
        Assert.Equal(new[] { 0.36f, 0.72f, 0.78f, 255 }, new[] { c.r, c.g, c.b, c.a });
        var v = Quad();
        // With the light straight above, the quad starts at the block's top corners, (1,1) and
        // (-1,1). Its far corners lie 150 units out along the direction from the light to each
        // corner, e.g. (1,-9) normalised for the right corner.
        Assert.Equal(XYZ(new Vector3(1, 1, 0)), XYZ(v[0]));
        Assert.Equal(XYZ(new Vector3(-1, 1, 0)), XYZ(v[3]));
        Assert.Equal(XYZ(v[0] + new Vector3(1, -9, 0).normalized * 150), XYZ(v[1]));
        Assert.Equal(XYZ(v[3] + new Vector3(-1, -9, 0).normalized * 150), XYZ(v[2]));
        // Two triangles, 0-1-2 and 0-2-3, cover the four corners.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, quad.GetComponent<shadow>().mesh.triangles);
    }

    [Theory]
    [InlineData(false, false, false)]
    [InlineData(true, false, true)]
    [InlineData(false, true, true)]
    public void ShadowFollowsTheLightUnlessBothAreStatic(bool blockDynamic, bool lightDynamic, bool follows)
    {
        var light = Shadows(blockDynamic, lightDynamic, Vector3.zero);
        // Two steps pass before the light moves, so a static pair has already built its shadow.
        EngineHost.Step(2);
        light.transform.position = new Vector3(10, 0, 0);
        EngineHost.Step();
        // If either the block or the light is dynamic, moving the light to (10,0) moves the first
        // corner to (1,-1). If both are static it stays at (1,1).
        Assert.Equal(XYZ(follows ? new Vector3(1, -1, 0) : new Vector3(1, 1, 0)), XYZ(Quad()[0]));
    }

    [Fact]
    public void LightInsideTheBlockGivesTheFullShadow()
    {
        var light = Shadows(true, false, Vector3.zero);
        // A light inside the block's 2x2 square is expected to give a 200x200 square centred on
        // the origin.
        light.transform.position = new Vector3(0.5f, 0.5f, 0);
        EngineHost.Step();
        Assert.Equal(new[] { new Vector3(-100, -100, 0), new Vector3(-100, 100, 0), new Vector3(100, 100, 0), new Vector3(100, -100, 0) }.Select(XYZ), Quad().Select(XYZ));
    }

    [Fact]
    public void EachCasterKeepsItsOwnShadowMesh()
    {
        // Two blocks 10 apart on x must give different first corners, so each keeps its own mesh.
        Shadows(false, false, Vector3.zero, new Vector3(10, 0, 0));
        EngineHost.Step();
        Assert.NotEqual(XYZ(Quad(0)[0]), XYZ(Quad(1)[0]));
    }

    [Fact]
    public void TriggersChangeColourAndGrowShapesForPlayersOnly()
    {
        GameObject tint = null, grow = null;
        EngineHost.Build(() =>
        {
            tint = Make("tint", new Vector3(0, 20, 0), Vector3.one, typeof(MeshRenderer), typeof(colorChange));
            var cc = tint.GetComponent<colorChange>();
            // The target colour is given on a 0 to 255 scale: red 127.5 and alpha 255 are read as
            // 0.5 and 1.
            cc.targetR = 127.5f; cc.targetA = 255;
            grow = Make("grow", new Vector3(0, 30, 0), new Vector3(2, 3, 1), typeof(growInShape));
            Trig("tintTrigger", A, typeof(colorChangeTrigger)).GetComponent<colorChangeTrigger>().objectsToChange = new[] { tint };
            Trig("growTrigger", A, typeof(growInShapeTrigger)).GetComponent<growInShapeTrigger>().objectsToTurnOn = new[] { grow };
            // Bob starts untagged inside both triggers, so nothing should change yet.
            Body("Bob", A, "Untagged");
        });
        // The growing shape starts with zero x and y scale, hidden until woken.
        Assert.Equal(XYZ(new Vector3(0, 0, 1)), XYZ(grow.transform.localScale));
        EngineHost.Seconds(1.5f);
        Assert.Equal(RGBA(Color.white), RGBA(tint.renderer.material.color));
        Assert.Equal(XYZ(new Vector3(0, 0, 1)), XYZ(grow.transform.localScale));
        // Retagged as Player, Bob must leave and re-enter the triggers, because the earlier
        // contact was already spent while untagged.
        GameObject.Find("Bob").tag = "Player";
        MoveBob(B);
        EngineHost.Step(2);
        MoveBob(A);
        EngineHost.Step(2);
        // The grow trigger removes itself once used.
        Assert.Null(GameObject.Find("growTrigger"));
        EngineHost.Seconds(1.1f);
        var c = tint.renderer.material.color;
        Assert.Equal(new[] { 0.5f, 0, 0, 1 }, new[] { c.r, c.g, c.b, c.a });
        // 1.1 s after the wake the colour is expected at its target and the shape at its full
        // (2,3,1) scale.
        Assert.Equal(XYZ(new Vector3(2, 3, 1)), XYZ(grow.transform.localScale));
    }

    static TextMesh Text(string line, Action<textAppearance> set)
    {
        TextMesh tm = null;
        EngineHost.Build(() =>
        {
            var g = Make("text", new Vector3(0, 20, 0), Vector3.one, typeof(TextMesh), typeof(textAppearance));
            var ta = g.GetComponent<textAppearance>();
            // Each '|'-separated part becomes one line of text.
            ta.linesOfText = line.Split('|');
            ta.killsSelf = false;
            ta.textDuration = 1;
            set(ta);
            tm = g.GetComponent<TextMesh>();
        });
        return tm;
    }

    [Fact]
    public void TextTypesWithTypoAndBreaksThenDeletesAfterTheKillTrigger()
    {
        // The object starts asleep and waits for the appear trigger. The per-letter delay is 0.035
        // s.
        var tm = Text("Hello, world|Bye", ta => { ta.awake = false; ta.triggerDelay = 0.035f; });
        EngineHost.Build(() =>
        {
            Trig("appear", A, typeof(textAppear)).GetComponent<textAppear>().objectsToTurnOn = new[] { tm.gameObject };
            Trig("kill", B, typeof(textKill)).GetComponent<textKill>().objectsToTurnOn = new[] { tm.gameObject };
            Body("Bob", A);
        });
        EngineHost.Step(2);
        // Two steps after the wake the text has begun but is not "Hello, ", which is the typo
        // shown just before the correction.
        Assert.NotEqual("", tm.text);
        Assert.NotEqual("Hello, ", tm.text);
        EngineHost.Step();
        Assert.Equal("Hello, ", tm.text);
        EngineHost.Seconds(2);
        // Each line is written with a trailing space and newline.
        const string full = "Hello, world \nBye \n";
        Assert.Equal(full, tm.text);
        MoveBob(B);
        EngineHost.Step(3);
        // Deletion from the top removes text from the start, so what remains is a shorter ending
        // of the full text.
        Assert.True(tm.text.Length < full.Length && full.EndsWith(tm.text), tm.text);
        EngineHost.Seconds(2);
        // Even with killsSelf off, the kill trigger removes the object once deletion is done.
        Assert.Null(GameObject.Find("text"));
    }

    [Fact]
    public void TypoCanDropTheLastLetterAndUseTheLastTypo()
    {
        // 400 copies are built so that the random typo choices reach both the dropped last letter
        // and the typo asserted below.
        var typos = Enumerable.Range(0, 400).Select(i => Text("abcd", ta => ta.triggerDelay = 0.025f)).ToList();
        EngineHost.Step();
        Assert.Contains(typos, t => !t.text.Contains('d'));
        Assert.Contains(typos, t => t.text.Contains('2'));
    }

    [Theory]
    [InlineData("Hey you", 0.09f)]
    [InlineData("Hey, you", 0.37f)]
    [InlineData("Hey. you", 0.62f)]
    [InlineData("Hey... you", 1.18f)]
    public void PunctuationPausesBeforeTheNextWord(string line, float at)
    {
        var tm = Text(line, ta => { });
        // Polls for up to 100 steps until "you " appears. The time it appears shows the pause
        // after the punctuation: a comma, a full stop and "..." each delay it further than a plain
        // space.
        Assert.True(EngineHost.StepUntil(() => tm.text.Contains("you "), 100));
        Assert.InRange(Time.time, at, at + 0.05f);
    }

    [Fact]
    public void DeletionFromTheBottomKeepsTheStart()
    {
        var tm = Text("Hey there you", ta => { ta.killsSelf = true; ta.deleteFromTop = false; });
        const string full = "Hey there you \n";
        Assert.True(EngineHost.StepUntil(() => tm.text == full, 100));
        Assert.True(EngineHost.StepUntil(() => tm.text.Length < full.Length, 100));
        // Deleting from the bottom keeps the beginning: the full line must start with what
        // remains.
        Assert.StartsWith(tm.text, full);
    }

    [Theory]
    [InlineData("Ann", "Bob", false)]
    [InlineData("Ann", "Ann", true)]
    public void AppearTriggerWaitsForItsCharacter(string who, string entrant, bool shows)
    {
        var tm = Text("Hi", ta => ta.awake = false);
        EngineHost.Build(() =>
        {
            var t = Trig("appear", A, typeof(textAppear)).GetComponent<textAppear>();
            t.objectsToTurnOn = new[] { tm.gameObject };
            // The trigger names a character, and only a body with that name should wake the text.
            t.characterTrigger = who;
            Body(entrant, A);
        });
        EngineHost.Seconds(0.5f);
        Assert.Equal(shows, tm.text == "Hi \n");
    }

    // A Controller with GuiController, music under soundLoop, and a voice clip of 1 s at 0.8.
    static (GuiController, AudioSource music, AudioSource voice) Commentary(string name)
    {
        // The setting is written before the build, so the voice's first volume already uses 0.5.
        PlayerPrefs.SetFloat("CommentVolume", 0.5f);
        GuiController gui = null;
        AudioSource music = null, voice = null;
        EngineHost.Build(() =>
        {
            MainCam(new Vector3(0, 0, -10));
            gui = Make("Controller", Vector3.zero, Vector3.one, typeof(GuiController)).GetComponent<GuiController>();
            gui.fonts = new[] { new GUIStyle(), new GUIStyle() };
            music = Make("music", Vector3.zero, Vector3.one, typeof(AudioSource), typeof(soundLoop)).GetComponent<AudioSource>();
            var v = Make(name, Vector3.zero, Vector3.one, typeof(AudioSource));
            voice = v.audio;
            // A 1 s clip at volume 0.8 is used, so the comment is over well within the later two
            // seconds.
            voice.clip = new AudioClip("line", 1);
            voice.volume = 0.8f;
            v.AddComponent<commentaryScript>();
        });
        return (gui, music, voice);
    }

    [Fact]
    public void MusicDipsAroundTheCommentAndItsVolumeFollowsTheSetting()
    {
        var (gui, music, voice) = Commentary("director");
        EngineHost.Seconds(0.8f);
        Assert.Equal(0.1f, gui.musicVolumeCommentary, 3);
        // While the comment plays, music is dipped to 0.1 and the voice plays at 0.8 * 0.5 = 0.4.
        Assert.Equal(0.1f, music.volume, 3);
        Assert.Equal(0.4f, voice.volume, 3);
        PlayerPrefs.SetFloat("CommentVolume", 0.25f);
        EngineHost.Seconds(2);
        // Changing the setting to 0.25 mid-play gives 0.8 * 0.25 = 0.2. After the clip ends, music
        // returns to 1.
        Assert.Equal(0.2f, voice.volume, 3);
        Assert.Equal(1, gui.musicVolumeCommentary, 3);
        Assert.Equal(1, music.volume, 3);
    }

    [Fact]
    public void ObjectNamedCommentaryDropsTheScript()
    {
        var (gui, music, voice) = Commentary("commentary");
        EngineHost.Seconds(0.8f);
        // An object named "commentary" loses the script, so music is not dipped and the voice
        // keeps its own 0.8.
        Assert.Null(voice.GetComponent<commentaryScript>());
        Assert.Equal(1, gui.musicVolumeCommentary);
        Assert.Equal(0.8f, voice.volume);
    }

    static T Effect<T>(Action<GameObject> set = null, params Type[] more) where T : Component
    {
        GameObject g = null;
        EngineHost.Build(() =>
        {
            // The extra components are added before T, so T finds them when it starts.
            g = Make("effect", Vector3.zero, Vector3.one, more.Append(typeof(T)).ToArray());
            set?.Invoke(g);
        });
        return g.GetComponent<T>();
    }

    [Fact]
    public void LocalizedGravityAddsItsStrengthEachStep()
    {
        var g = Effect<localizedGravity>(o => o.GetComponent<localizedGravity>().gravityStrength = 0.2f, typeof(Rigidbody));
        EngineHost.Seconds(1);
        // The expected -10 is 0.2 taken away 50 times within the second.
        Assert.Equal(-10, g.rigidbody.velocity.y, 3);
    }

    [Fact]
    public void SpringIsHeldInItsLimitsAndSettlesBack()
    {
        var s = Effect<d>(o => o.rigidbody.velocity = new Vector3(100, 0, 0), typeof(Rigidbody));
        EngineHost.Step();
        Assert.Equal(1.4f, s.transform.position.x, 3);
        EngineHost.Step();
        Assert.Equal(0.98f, s.transform.position.x, 3);
        EngineHost.Seconds(5);
        Assert.Equal(0, s.transform.position.x, 2);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void SpinStartsAfterItsDelayWhichWeakDevicesStretch(bool crap, bool spins)
    {
        PerformanceLimiter.CrapDevice = crap;
        // The delay is 0.5 s. By 0.4 s nothing has turned, and by 1 s the spin has passed 140
        // degrees only when CrapDevice is off.
        var s = Effect<delayedSpin>(o => o.GetComponent<delayedSpin>().delay = 0.5f);
        EngineHost.Seconds(0.4f);
        Assert.Equal(Quaternion.identity, s.transform.rotation);
        EngineHost.Seconds(0.6f);
        Assert.Equal(spins, s.transform.eulerAngles.y > 140);
    }

    [Fact]
    public void EmitterStopsAtItsTimeAndGoesSevenSecondsLater()
    {
        // AliveFor 1: emission is on at 0.9 s and off at 1.1 s. The object is still there at 7.9 s
        // and gone by 8.1 s, seven seconds after emission stops.
        var e = Effect<destroyAfterTimer>(o => o.GetComponent<destroyAfterTimer>().AliveFor = 1, typeof(ParticleEmitter));
        EngineHost.Seconds(0.9f);
        Assert.True(e.particleEmitter.emit);
        EngineHost.Seconds(0.2f);
        Assert.False(e.particleEmitter.emit);
        EngineHost.Seconds(6.8f);
        Assert.NotNull(GameObject.Find("effect"));
        EngineHost.Seconds(0.2f);
        Assert.Null(GameObject.Find("effect"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ParticlesArePreRunAndPausedWhenAsked(bool pause)
    {
        var p = Effect<particlePreRun>(o => { o.GetComponent<particlePreRun>().warmupTime = 3; o.GetComponent<particlePreRun>().pauseOnDone = pause; }, typeof(ParticleEmitter));
        EngineHost.Step();
        // The 3 s warm-up is simulated within the first step, and the emitter is left disabled
        // only when pauseOnDone is set.
        Assert.Equal(3, p.particleEmitter.simulated);
        Assert.Equal(!pause, p.particleEmitter.enabled);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RainScrollsDiagonallyAndIsDroppedOnWeakDevices(bool crap)
    {
        PerformanceLimiter.CrapDevice = crap;
        var r = Effect<rainScript>(o => o.GetComponent<rainScript>().scrollSpeed = 2, typeof(MeshRenderer));
        EngineHost.Seconds(1);
        if (crap) { Assert.Null(GameObject.Find("effect")); return; }
        // With scrollSpeed 2 the offset after one second is (1,2): x scrolls at half the speed of
        // y.
        Assert.Equal(1, r.renderer.material.mainTextureOffset.x, 3);
        Assert.Equal(2, r.renderer.material.mainTextureOffset.y, 3);
    }

    [Theory]
    [InlineData(false, 24)]
    [InlineData(true, 12)]
    public void ScreenFillAnimatesAfterItsDelayThenHolds(bool crap, int tiles)
    {
        PerformanceLimiter.CrapDevice = crap;
        var f = Effect<screenFill>(o => o.GetComponent<screenFill>().delay = 1, typeof(MeshRenderer));
        EngineHost.Seconds(1);
        var m = f.renderer.material;
        // The sheet is split into 24 tiles, or 12 when CrapDevice is set, each shown at 1/tiles of
        // the width. After the 1 s delay the offset is still zero.
        Assert.Equal(XY(new Vector2(1f / tiles, 1)), XY(m.mainTextureScale));
        Assert.Equal(XY(Vector2.zero), XY(m.mainTextureOffset));
        EngineHost.Seconds(0.36f);
        // 0.36 s later the offset has moved three tiles. About a second later it holds at
        // 0.833333, which is 20/24 or 10/12.
        Assert.Equal(3f / tiles, m.mainTextureOffset.x, 4);
        Assert.Equal(0, m.mainTextureOffset.y);
        EngineHost.Seconds(0.7f);
        Assert.Equal(XY(new Vector2(0.833333f, 0)), XY(m.mainTextureOffset));
    }

    [Fact]
    public void ScriptedColourTintsOnlyItsOwnObject()
    {
        // Both renderers share one material, so a tint that changed the shared material would also
        // show on "other".
        var shared = new Material("wall");
        MeshRenderer other = null;
        var s = Effect<scriptedColor>(o =>
        {
            o.renderer.sharedMaterial = shared;
            o.GetComponent<scriptedColor>().colorSelection = Color.black;
            other = Make("other", Vector3.zero, Vector3.one, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            other.sharedMaterial = shared;
        }, typeof(MeshRenderer));
        // The black tint lands on this renderer's own material, and the shared one keeps white.
        Assert.Equal(RGBA(Color.black), RGBA(s.renderer.material.color));
        Assert.Equal(RGBA(Color.white), RGBA(other.sharedMaterial.color));
    }

    [Fact]
    public void WallIsRebuiltFromPiecesThenShownAgain()
    {
        var w = Effect<selfBuildWall>(o =>
        {
            // At 0.2 scale the wall is built from four 0.1 pieces. The first piece sits at
            // (-0.05,-0.05), the centre of the lower-left quarter.
            o.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            o.GetComponent<selfBuildWall>().pieceObject = EngineHost.Prefab("piece");
            o.GetComponent<selfBuildWall>().shouldBuild = true;
        }, typeof(MeshRenderer));
        // The wall hides its own renderer while the pieces appear.
        Assert.False(w.renderer.enabled);
        EngineHost.Seconds(0.55f);
        var first = GameObject.Find("piece(Clone)").transform;
        At(first, -0.05f, -0.05f);
        Assert.Equal(XYZ(new Vector3(0.1f, 0.1f, 1)), XYZ(first.localScale));
        EngineHost.Seconds(0.2f);
        Assert.Equal(4, EngineHost.SceneObjects.Count(o => o.name == "piece(Clone)"));
        Assert.False(w.renderer.enabled);
        EngineHost.Seconds(0.6f);
        // Once built, the wall is shown again and every piece is removed.
        Assert.True(w.renderer.enabled);
        Assert.Null(GameObject.Find("piece(Clone)"));
    }

    [Fact]
    public void PickupPulsesAndKeepsLooping()
    {
        var p = Effect<pickup>().transform;
        // Each pair is a wait and the expected x scale: it grows to 1.5 and back to 1 every half
        // second, twice over.
        foreach (var (t, s) in new[] { (0.5f, 1.5f), (0.5f, 1f), (0.5f, 1.5f), (0.5f, 1f) })
        {
            EngineHost.Seconds(t);
            Assert.Equal(s, p.localScale.x, 2);
        }
    }

    [Fact]
    public void DarkMatterRemovesItselfWhenLoaded()
    {
        Effect<darkMatter>();
        // One step is enough for the object to be gone.
        EngineHost.Step();
        Assert.Null(GameObject.Find("effect"));
    }
}
