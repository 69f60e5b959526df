// The scene data that the engine's scene files would hold: a main menu and one small level,
// built in code for the engine stand-in.
using UnityEngine;
using UnityEngine.Host;

public static class Scenes
{
    static readonly string[] mainMenuRows = { "CONTINUE", "NEW GAME", "EXTRA CHAPTERS", "LEVEL SELECT", "OPTIONS", "CONTROLS", "ACHIEVEMENTS", "CREDITS", "UNLOCK ALL" };
    static readonly string[] pauseRows = { "RESUME", "VOICE", "EFFECTS", "MUSIC", "SWITCH CONTROLS", "RESTART", "QUIT" };

    static Texture2D Blank() => new Texture2D(256, 256) { name = "blank" };

    static GUIStyle[] Styles(int count)
    {
        var styles = new GUIStyle[count];
        for (int i = 0; i < count; i++) styles[i] = new GUIStyle { font = new Font("font" + i), fontSize = 24 };
        return styles;
    }

    // A menu as the menu scenes hold it: one ColMenu with its rows, fonts and textures.
    public static ColMenu Menu(GameObject owner, ColMenu.CurrentMenuName kind, string[] rows, ColMenu.MenuType[] types)
    {
        var menu = owner.AddComponent<ColMenu>();
        menu.CurrentMenu = kind;
        menu.MenuNames = (string[])rows.Clone();
        menu.OptionType = types;
        menu.Fonts = new[] { new Font("menu0"), new Font("menu1"), new Font("menu2"), new Font("menu3"), new Font("menu4") };
        menu.BackgroundTexture = Blank();
        menu.NoiseOverlayTexture = Blank();
        menu.MainButtonWidth = 400;
        return menu;
    }

    public static void MainMenu()
    {
        var types = new ColMenu.MenuType[mainMenuRows.Length];
        Menu(new GameObject("HUD"), ColMenu.CurrentMenuName.MainMenu, mainMenuRows, types);
    }

    static AudioSource Sound(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        var source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(name, 1);
        source.playOnAwake = false;
        return source;
    }

    static GameObject Box(string name, Vector3 position, Vector3 scale, bool trigger)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = scale;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    // Level 0: one character, "Cube", walks right along the ground to its target.
    public static void Level0()
    {
        var controller = new GameObject("Controller");
        var game = controller.AddComponent<gameController>();
        var gui = controller.AddComponent<GuiController>();
        var text = controller.AddComponent<textController>();
        controller.AddComponent<achievements>();
        gui.fonts = Styles(4);
        gui.isGameplay = true;
        gui.blackoutTexture = gui.noiseOverlayTexture = gui.characterTexture = gui.blankModeTexture = Blank();
        text.fonts = Styles(3);
        text.whiteFill = Blank();

        var cameraObject = new GameObject("standardGameCamera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 2, -10);
        cameraObject.AddComponent<Camera>().orthographicSize = 6;
        var cam = cameraObject.AddComponent<gameCamera>();
        cam.leftLock = 0; cam.rightLock = 30; cam.bottomLock = 0; cam.topLock = 10;
        cam.openingCamDelay = 0.5f; cam.openingCamDuration = 1; cam.openingCamWait = 0.5f;
        cam.usesBackground = false;

        var light = new GameObject("lightSource");
        light.transform.position = new Vector3(0, 10, 0);
        light.AddComponent<lightSource>();
        var change = new GameObject("change").AddComponent<AudioSource>();

        var marker = EngineHost.Prefab("PlayerMarker");
        marker.AddComponent<MeshRenderer>();
        var pause = EngineHost.Prefab("PauseMenu");
        var pauseTypes = new[] { ColMenu.MenuType.StandardButton, ColMenu.MenuType.Slider, ColMenu.MenuType.Slider, ColMenu.MenuType.Slider,
            ColMenu.MenuType.StandardButton, ColMenu.MenuType.StandardButton, ColMenu.MenuType.StandardButton };
        Menu(pause, ColMenu.CurrentMenuName.Pause, pauseRows, pauseTypes);

        game.charList = new[] { "Cube" };
        game.arrowPrefab = marker;
        game.lightSource = light;
        game.inGamePauseMenu = pause;
        game.winSound = change;
        game.inSlot = change;
        game.titleText = "level zero";

        var footprint = EngineHost.Prefab("footprint");
        footprint.transform.localScale = new Vector3(1, 0.2f, 1);
        footprint.AddComponent<BoxCollider>().isTrigger = true;
        footprint.AddComponent<footprintCollider>();
        var head = EngineHost.Prefab("headSense");
        head.transform.localScale = new Vector3(1, 0.2f, 1);
        head.AddComponent<BoxCollider>().isTrigger = true;
        head.AddComponent<headSenseCollider>();
        var art = EngineHost.Prefab("cubeArt");
        art.AddComponent<MeshRenderer>();
        art.AddComponent<squashStretch>();

        var cube = Box("Cube", new Vector3(2, 0.5f, 0), Vector3.one, false);
        cube.tag = "Player";
        cube.AddComponent<Rigidbody>();
        cube.AddComponent<MeshRenderer>();
        var player = cube.AddComponent<playerScript>();
        player.footprintPrefab = footprint;
        player.headSensePrefab = head;
        player.charArt = art;
        player.characterColor = new Color(0.9f, 0.3f, 0.2f, 1);
        player.jumpSound = Sound("jump", cube.transform);
        player.landSound = Sound("land", cube.transform);
        player.dieSound = Sound("die", cube.transform);

        var target = new GameObject("CubeTarget");
        target.transform.position = new Vector3(28, -0.5f, 0);
        target.AddComponent<characterTarget>();
        var shape = new GameObject("shapeContainer");
        shape.transform.parent = target.transform;
        shape.AddComponent<LineRenderer>();
        var trigger = Box("targetTrigger", new Vector3(28, -0.5f, 0), new Vector3(0.5f, 0.5f, 1), true);
        trigger.transform.parent = target.transform;
        trigger.AddComponent<targetTrigger>();

        Box("Ground", new Vector3(15, -0.5f, 0), new Vector3(40, 1, 1), false).tag = "Environment";
    }
}
