/*
 * Runs one menu screen per scene, chosen by CurrentMenu: the main menu, level select, options,
 * controls, scrolling credits or an in-game pause panel. Awake reads saved progress and settings
 * from PlayerPrefs and sizes the layout against a 1280x800 base. Each frame, Update polls touch
 * and joypad and turns presses into a chosen row, while OnGUI draws the screen and drives its
 * slide-in and slide-out animation. The two share the flags EntryDone, Exiting and ExitDone, which
 * form one cycle; once ExitDone is set, Update calls the per-menu _Actions method, which writes
 * PlayerPrefs and loads the next scene. ChosenOption is static and uses -1 for nothing selected,
 * and every slide shares the single eased timer t, so only one slide can run at a time.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Provides VERY BASIC menu functionality. If you start a game mechanic from a menu, this is the code to use.
/// No need for bells and whistles here, just a basic, simple-to-work-with structure that gets us from menu to game stuff, and back again.
/// </summary>
public class ColMenu : MonoBehaviour
{
    public static bool HACK_BY_ZENRODOR_CAUSE_THIS_CODE_SUCKS;
    public static bool DEBUG_USE_IPHONE_SIZE;
    public static bool DEBUG_USE_IPHONE_WIDE_SIZE;
    public static bool DEBUG_USE_IPAD_SIZE;
    /// <summary>
    /// Set when the pause menu's restart row runs, and cleared every time an entry slide plays in
    /// OnGUI.
    /// </summary>
    public static bool PauseRestart;
    /// <summary>
    /// When this is true and ExitingLevel is false, the next Update reloads the current scene and
    /// clears the flag; nothing in this class sets it to true.
    /// </summary>
    public static bool FadeDone;
    /// <summary>
    /// Only matters for the pause menu: while it is false OnGUI unpauses audio and draws nothing,
    /// and it is cleared again once the pause panel has slid out.
    /// </summary>
    public static bool IsPaused;
    /// <summary>
    /// Switches the full-screen noise overlay per scene; the overlay is also skipped on devices
    /// PerformanceLimiter flags and when mergedSceneDontDoNoiseOverlay is set.
    /// </summary>
    public bool backgroundtexture = true;
    /// <summary>
    /// The x the chapter grid slides in from. It starts one screen width to the right and becomes
    /// minus one screen width when returning from the level grid, so the chapter grid then enters
    /// from the left.
    /// </summary>
    int NewMenuStartingPosition = Screen.width;
    /// <summary>
    /// Set per scene; it decides layout, input rules, the entry and exit paths, and which _Actions
    /// method handles the final choice.
    /// </summary>
    public CurrentMenuName CurrentMenu;
    /// <summary>
    /// One label per row, in display order. Its length drives the list layout, the scroll clamps,
    /// the joypad step limits and the number of chapter tiles. OptionType is read with the same
    /// index.
    /// </summary>
    public string[] MenuNames;
    public MenuType[] OptionType;
    public MultiOptionState[] ButtonState;
    public Font[] Fonts;
    public Texture2D BackgroundTexture;
    public Texture2D NoiseOverlayTexture;
    public Texture2D ArrowTex;
    public Texture2D SelectionArrow;
    /// <summary>
    /// Rebuilt in Awake with one style per font slot. Slot 0 draws menu rows, 1 draws titles and
    /// credit roles, 3 draws credit names and slider numbers, and 4 draws tile numbers.
    /// </summary>
    public GUIStyle[] GUIStyles;
    /// <summary>
    /// Static, so it survives scene loads. -1 means no row is chosen; Awake resets it, and the
    /// _Actions methods set it back to -1 before leaving.
    /// </summary>
    public static int ChosenOption = -1;
    /// <summary>
    /// Row height in pixels. Awake overwrites it with 45, or 100 on screens wider than 1280, so any
    /// inspector value is replaced.
    /// </summary>
    public int OptionSpacing;
    /// <summary>
    /// GUI-space y (top-left origin) of the first row; every other row sits OptionSpacing further
    /// down.
    /// </summary>
    public int YMenuOffset;
    /// <summary>
    /// Scrolling lists keep the chosen row near the screen centre and take vertical swipes through
    /// MenuNav; fixed lists are centred once in Awake.
    /// </summary>
    public bool CanScroll;
    /// <summary>
    /// Row width before OptionScale; the release hit test in DetectButtonPress uses it unscaled.
    /// </summary>
    public int MainButtonWidth;
    /// <summary>
    /// KeyColorList is the palette; KeyColor is the one entry picked in Awake and tints text,
    /// backdrops, sliders and tiles for the whole scene.
    /// </summary>
    Color[] KeyColorList;
    Color KeyColor;
    bool Correcting;
    public static bool TransitioningPause = false;
    /// <summary>
    /// Either 1 or 2. It multiplies the hard-coded pixel sizes so that layouts tuned for a
    /// 1280-wide screen double on wider ones.
    /// </summary>
    float OptionScale;
    /// <summary>
    /// Absolute level number that LevelSelect_Actions loads as scene "level" + NextLevel. On the
    /// joypad path it briefly holds an in-chapter index from 0 to 9 until the Jump handler in
    /// Update converts it.
    /// </summary>
    int NextLevel = -1;
    /// <summary>
    /// scalerX and scalerY are the ratios of the real screen to the 1280x800 base; for example,
    /// 2560x1600 gives 2 and 2.
    /// </summary>
    float BaseResolutionX, BaseResolutionY, scalerX, scalerY;
    /// <summary>
    /// Copies of the saved progress taken once in Awake, used only for drawing; the hit tests read
    /// PlayerPrefs again.
    /// </summary>
    int unlockedLevel, dlcUnlockedLevel;
    /// <summary>
    /// Chooses the credits renderer in OnGUI: true uses DoCredits, which draws only the rows
    /// currently on screen, and false uses DoCreditsProperly, which draws every row using cached
    /// widths.
    /// </summary>
    bool IsNexus10;

    /// <summary>
    /// Left credit column, read together with creditNames at the same index. Empty strings give
    /// blank cells, so every entry, padding included, takes one CreditSpacing row. Roles are
    /// right-aligned against CreditsCentre.
    /// </summary>
    string[] creditRoles = {
        "FOR",      "",
        "CREATOR",  "",
        "COMPOSER", "",
        "ADDITIONAL MUSIC AND MASTERING", "",
        "NARRATOR", "",
        "MESHES",   "",
        "", "THE IDEA FOR LEVEL 2.4", "",
        "VO RECORDING", "",
        "FOLLOW SAM ON TWITTER", "",
        "KESTREL STUDIOS", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "SPECIAL THANKS", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "INDIEGOGO CONTRIBUTORS", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", "",
        "", "", ""
    };

    /// <summary>
    /// Right credit column, drawn from CreditsCentre on the same row as creditRoles[i]. Both credit
    /// renderers loop over creditRoles.Length and index this array with the same i, so it must be
    /// at least that long.
    /// </summary>
    string[] creditNames = {
        "HOLLY",                "",
        "SAM ORTON",            "",
        "PETER LANGRIDGE",      "",
        "RUPERT LANGRIDGE",     "",
        "GORDON FENWICK",       "",
        "FREDDIE MARLOW", "NIALL PRENDER", "",
        "VICTOR HALBERG",       "",
        "ECHO ROOMS",           "",
        "@SAMORTON",            "",
        "ANTON WESSEL",
        "LUKE ASHDOWN PRYCE",
        "REX DUNMORE", "MARCEL DUVERNAY",
        "LASZLO VARGO", "HUGO PENRITH", "GIULIA FERRANTE",
        "TIAGO MARVELL", "DAISY ALCOTT", "FELIX TRANTER",
        "GARETH WYNNE", "QA FOUNDRY",
        "THE WHOLE KESTREL TEAM" , "",
        "RORY BLAKEMORE",
        "CALLUM DRAKE",
        "ELLIS NORDQVIST",
        "NELL HARDING",
        "TOBY KEATS",
        "GRANT ELLERY",
        "BAZ PENNING",
        "LOUIS FAVRE",
        "EVERYONE AT MOCAP YARD",
        "TIAGO MARVELL",
        "ANGUS REDFERN",
        "RAJ DHILLAM",
        "NORMAN BRECK",
        "MOLLY FINCH",
        "ARCHIE HOLLAND",
        "KATE DUNMORE",
        "DEREK SOWERBY",
        "STAN COLLIER",
        "TO ALL MY SUPPORTERS ON TWITTER",
        "GLEN ASHBY",
        "CLIVE MORTLAKE",
        "DENNIS FARROW",
        "LEO STRAND",
        "RAY TILNEY",
        "GIULIA FERRANTE",
        "DIEGO FALCAO",
        "WES CARLYLE",
        "CORMAC DOYNE",
        "JEREMY HALE",
        "EVERYONE I MISSED OFF THIS LIST", "",
        "BRUCE TALBOT",
        "ROSS ZAMMIT",
        "FRASER MUNRO",
        "HELEN PRIDDY",
        "LYRA WESTCOTT",
        "DUNCAN ELPHICK",
        "STUART LOWRY",
        "ELLIS NORDQVIST",
        "JACK TREMAIN",
        "ALFIE MARLOW",
        "GINO BERTOLA",
        "ROSE-MARIE DAWKINS",
        "ELEANOR PICKARD",
        "ABIGAIL PICKARD",
        "GREG OXLEY",
        "KEVIN MARSH",
        "TREVOR BAINES",
        "BARRY QUINLAN",
        "PAIGE LINDQVIST",
        "ELLIOT COOPERSMITH",
        "MARTIN PRICHARD",
        "KIRK BOYCHENKO",
        "NATHAN GREENBERG",
        "SEAN TIERNAN",
        "TED ROCHA",
        "AMELIE KESSLER",
        "PABLO MEDEIROS",
        "JAVIER MOLINA",
        "COLIN BRADSHAW",
        "KEIRAN MCGOWAN",
        "HAMISH DRUMMOND",
        "ALISTAIR CARNEY",
        "LUCY HOLBROOK",
        "FIONA BRAMWELL",
        "KELVIN TSANG",
        "EWAN BUCHANAN",
        "DOUGLAS REID",
        "GERAINT LLOYD",
        "ARIEL BARZANI",
        "OSCAR WHITBY",
        "RAJ DHILLAM",
        "CARL HENSHAW",
        "DEAN CALLAGHAN",
        "VINCE FENTON",
        "NILS EKBERG",
        "EDWARD PLUMLEY",
        "RHYS MORGAN",
        "PIETER VANDAM",
        "SOFIA CARVALHAES",
        "TRACY BELLAMY",
        "BRAD WILLOW",
        "MARCO BELLINI",
        "PIOTR ZIELKE",
        "GRAEME HOLLIS",
        "ALVIN CHEUNG",
        "TERRY NOAKES",
        "LIN HAO",
        "ELI BERNSTAL",
        "ARNE KNUT HAUGEN",
        "MILES PEMBERTON",
        "NIGEL HAWORTH",
        "BRUNO AZEVEDO",
        "THIAGO MENDES ROSSI",
        "GERALD FOXTON",
        "DIEGO FALCAO",
        "WES CARLYLE",
        "BLAIR KINNAIRD",
        "CHESTER WARD",
        "JULIAN FORSYTH",
        "ROLAND MCNAB",
        "DOT K",
        "CHASE DOLAN",
        "FINN ASHWORTH",
        "HAROLD PENDLEBURY"
    };

    /// <summary>
    /// The x that divides the two credit columns, 32% across the screen, fixed when the component
    /// is created.
    /// </summary>
    int CreditsCentre = (int)(Screen.width * 0.32f);
    /// <summary>
    /// Row pitch at 800 px screen height; the renderers multiply it by the height ratio.
    /// </summary>
    public int CreditSpacing;
    /// <summary>
    /// Starts at 0, so row 0 begins at the bottom edge. It grows more negative on every OnGUI call
    /// while credits show, which lifts all rows together.
    /// </summary>
    int CreditsOffset;
    /// <summary>
    /// FoundOnce records that DoCredits has drawn at least one row, so an empty screen afterwards
    /// means the credits have finished. creditCalcCompleted makes DoCreditCalculations run only
    /// once.
    /// </summary>
    bool FoundOnce, creditCalcCompleted;
    /// <summary>
    /// Rendered width of each role string in style 1, used to right-align roles without measuring
    /// them on every call.
    /// </summary>
    float[] creditsSizeList;
    float creditsHeight;
    bool IsBenjamin;

    /// <summary>
    /// How a row reacts when Update receives it: both button kinds start an exit, Slider opens an
    /// inline volume slider, and MultiOptionButton opens a chapter's level boxes on the list
    /// layout.
    /// </summary>
    public enum MenuType
    {
        StandardButton,
        ReturnButton,
        MultiOptionButton,
        Slider
    }

    public enum MultiOptionState
    {
        Standard,
        SubMenu,
        Option
    }

    /// <summary>
    /// One value per menu scene, each with its own _Actions method; Pause is drawn as a panel over
    /// gameplay instead of a full screen.
    /// </summary>
    public enum CurrentMenuName
    {
        MainMenu,
        LevelSelect,
        Options,
        Controls,
        Credits,
        Pause
    }

    // Use this for initialization
    void Awake()
    {
        // Static flags outlive scene loads, so the ones this screen depends on are reset before
        // anything else runs.
        TransitioningPause = false;
        Debug.Log("Device: " + SystemInfo.deviceModel);
        // Exact match on the reported model string; the flag only selects which credits renderer
        // OnGUI uses.
        IsNexus10 = SystemInfo.deviceModel == "samsung Nexus 10";

        if (CurrentMenu == CurrentMenuName.MainMenu)
        {
            // Row 6 is the row MainMenu_Actions treats as the achievements entry, so its label is
            // replaced at runtime. The main menu's MenuNames therefore needs at least seven
            // entries.
            MenuNames[6] = "GOOGLE PLAY ACHIEVEMENTS";
        }

        // All layout constants in this class are tuned for this size. scalerX and scalerY below
        // are ratios to it, and OptionScale is chosen by comparing the width with it.
        BaseResolutionX = 1280.0f;
        BaseResolutionY = 800.0f;

        DEBUG_USE_IPHONE_SIZE = false;
        DEBUG_USE_IPAD_SIZE = false;

        scalerX = Screen.width / BaseResolutionX;
        scalerY = Screen.height / BaseResolutionY;

        screenSize = new Rect(0, 0, Screen.width, Screen.height);

        // 2000 stands for a missing key: a fresh install gets UnlockedLevel 0, while any stored
        // value, including a real 0, is left alone.
        if (PlayerPrefs.GetInt("UnlockedLevel", 2000) == 2000)
            PlayerPrefs.SetInt("UnlockedLevel", 0);

        // Extra chapters keep their own progress counter, which starts at 0 when no key exists.
        if (!PlayerPrefs.HasKey("DLCUnlockedLevel"))
            PlayerPrefs.SetInt("DLCUnlockedLevel", 0);

        // Cached once per scene. Writes made later in the same scene change the hit tests, which
        // read PlayerPrefs, but not the tile colours, which use these copies.
        unlockedLevel = PlayerPrefs.GetInt("UnlockedLevel");
        dlcUnlockedLevel = PlayerPrefs.GetInt("DLCUnlockedLevel");

        IsPaused = false;

        // Start searching for Joypads
        StartCoroutine(Joypad.DetectJoypad());

        // Opaque colours. Normal menus pick one at random on each scene load, and the pause menu
        // always takes the last entry so its look stays fixed.
        KeyColorList = new Color[] {
            new Color(158 / 255.0f, 51 / 255.0f, 48 / 255.0f,    1f),
            new Color(160 / 255.0f, 98 / 255.0f, 47 / 255.0f,    1f),
            new Color(158 / 255.0f, 51 / 255.0f, 48 / 255.0f,    1f),
            new Color(37 / 255.0f, 63 / 255.0f, 97 / 255.0f,    1f),
            new Color(141 / 255.0f, 39 / 255.0f, 65 / 255.0f,    1f),
            new Color(41 / 255.0f, 120 / 255.0f, 45 / 255.0f,    1f),
            new Color(63 / 255.0f, 30 / 255.0f, 103 / 255.0f,    1f),
            new Color(93 / 255.0f, 93 / 255.0f, 92 / 255.0f,    1f)
        };

        // Screens wider than the base width get double-size rows, 100 px spacing and the large
        // arrow art. The choice is made once, so a later change of resolution is not picked up.
        if (Screen.width > BaseResolutionX)
        {
            OptionScale = 2;
            OptionSpacing = 100;
            levelSelectBackArrow = Resources.Load("arrow_actual_size_left") as Texture2D;
        }
        else
        {
            OptionScale = 1;
            OptionSpacing = 45;
            levelSelectBackArrow = Resources.Load("Arrow_small_left") as Texture2D;
        }

        // One style per font slot, all drawing text in KeyColor. DrawMenu and DrawSlider later
        // change textColor on these shared styles, so each drawing pass sets the colour before it
        // draws.
        GUIStyles = new GUIStyle[Fonts.Length];
        if (CurrentMenu != CurrentMenuName.Pause)
            KeyColor = KeyColorList[UnityEngine.Random.Range(0, KeyColorList.Length)];
        else
            KeyColor = KeyColorList[KeyColorList.Length - 1];

        ButtonState = new MultiOptionState[MenuNames.Length];

        // Large fonts are found by name: a font called X is replaced by Resources/RetinaFonts/X_R.
        // An assigned font with no matching asset leaves its slot null after the cast.
        if (Screen.width > BaseResolutionX)
        {
            Debug.Log("Load Retina Fonts");
            for (int i = 0; i < Fonts.Length; i++)
            {
                if (Fonts[i] != null)
                    Fonts[i] = Resources.Load("RetinaFonts/" + Fonts[i].name + "_R") as Font;
            }
        }

        for (int i = 0; i < Fonts.Length; i++)
        {
            GUIStyles[i] = new GUIStyle();
            GUIStyles[i].font = Fonts[i];
            GUIStyles[i].normal.textColor = KeyColor;
        }

        // A scrolling list starts with row 0 at the screen centre. A fixed list is centred as a
        // block; for example, 800 px high, 9 rows and 45 px spacing give (800 - 405) / 2 = 197.
        if (CanScroll)
        {
            YMenuOffset = Screen.height / 2;
        }
        else
        {
            YMenuOffset = (Screen.height - MenuNames.Length * OptionSpacing) / 2;
        }

        // Scheme 1 is the default; elsewhere 0 is logged as analogue and 1 as digital.
        if (PlayerPrefs.GetInt("TouchControlType", -1) == -1)
        {
            PlayerPrefs.SetInt("TouchControlType", 1);
        }

        ChosenOption = -1;
        // ArrowTex and SelectionArrow point to the same texture, so IndicateControlType's offset
        // matches the size DrawControlSelectionIndicator draws.
        if (Screen.width > BaseResolutionX)
        {
            ArrowTex = SelectionArrow = Resources.Load("arrow_actual_size") as Texture2D;
        }
        else
        {
            ArrowTex = SelectionArrow = Resources.Load("Arrow_Small") as Texture2D;
        }

        // Requests 4-sample multisampling for the rendered scene.
        QualitySettings.antiAliasing = 4;

        // ButtonRects gives one tap rectangle per level of a ten-level chapter. The rest of the
        // input state is reset so that a press from the previous scene cannot carry over.
        ButtonRects = new Rect[10];
        FinalChoice = -1;
        TouchButtonPressed = false;
        JPHasBeenUsed = false;
        HasHadJoypadInput = false;
        JoypadLevelSelectDone = false;

        // Level select always uses the two-screen tile grid instead of the scrolling list.
        if (CurrentMenu == CurrentMenuName.LevelSelect)
        {
            useNewMenu = true;
        }

        // When mergedSceneDontDoNoiseOverlay is set, nothing is drawn or polled until
        // StartDisplaying runs; otherwise both start at once.
        if (!mergedSceneDontDoNoiseOverlay)
        {
            StartRendering = true;
        }
    }

    /// <summary>
    /// Starts the menu after 0.3 s. Invoke finds delayongui by its string name, so renaming that
    /// method means the menu never appears.
    /// </summary>
    public void StartDisplaying()
    {
        Invoke("delayongui", 0.3f);
    }

    /// <summary>
    /// Only reached through StartDisplaying. It enables Update and OnGUI, spawns the optional
    /// prefab if one is assigned, and then initialises AchievementManager.
    /// </summary>
    void delayongui()
    {
        StartRendering = true;

        if (gameCentreAndFlurryPrefab != null)
            Instantiate(gameCentreAndFlurryPrefab);

        AchievementManager.Init();
    }

    /// <summary>
    /// Runs in a fixed order: slider timer, the Controls wait, scene reload, scrolling, slider and
    /// level-box input, row presses, joypad confirm, back button, then the _Actions dispatch. The
    /// order matters: AdjustSlider writes the value to PlayerPrefs before DetectButtonPress can
    /// report the slider row again and re-read it, so the re-read returns what was just written.
    /// </summary>
    void Update()
    {
        if (!StartRendering)
            return;
        
        // Counts frames for a held LEFT or RIGHT button in AdjustSlider; -1 means idle.
        if (SliderTimer > -1) {
            SliderTimer--;
            Debug.Log("--- Timer = " + SliderTimer);
        }

        // Controls menu only. The chosen scheme is saved at once, then half a second passes before
        // the exit starts, so IndicateControlType already shows the new choice during the wait.
        // The rest of Update, the back button included, is skipped while waiting.
        if (PauseBriefly)
        {
            if (PauseSet == false)
            {
                PauseBTimer = Time.time;
                PauseSet = true;

                switch (ChosenOption)
                {
                    case 0:
                        // Back row: moving the start time 0.5 s earlier makes the elapsed-time
                        // test pass on the next frame, so leaving needs no wait.
                        PauseBTimer -= 0.5f;
                        break;

                    case 1:
                        Joypad.TouchControlOption = false;
                        Debug.Log("Control set to Analogue");
                        PlayerPrefs.SetInt("TouchControlType", 0);
                        break;

                    case 2:
                        Joypad.TouchControlOption = true;
                        Debug.Log("Control set to Digital");
                        PlayerPrefs.SetInt("TouchControlType", 1);
                        break;
                }
            }

            // After the wait the exit starts as for any other button: a touch press slides out at
            // once, and a joypad press waits for Jump through JoypadExit.
            if (Time.time - PauseBTimer > 0.5f)
            {
                if (TouchButtonPressed)
                {
                    Exiting = true;
                }
                else if (Joypad.Connected)
                {
                    JoypadExit = true;
                }
                PauseBriefly = false;
                PauseSet = false;

                // Swipe tracking is reset and any open slider or level boxes are closed, so the
                // slide-out shows a plain list.
                LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                CentreNow = true;
                ShowSlider = false;
                YInc = 0;
                ShowSelectionBoxes = false;
            }
            else
            {
                return;
            }
        }

        // ExitingLevel holds this reload back; the pause menu's restart row clears it so that a
        // later FadeDone restarts the level.
        if (FadeDone == true && !ExitingLevel)
        {
            Application.LoadLevel(Application.loadedLevel);
            FadeDone = false;
        }

        // Scrolling is blocked until the slide-in has finished.
        if (EntryDone == true && CanScroll == true)
        {
            MenuNav();
        }

        float SliderHWidth = 30;

        // The slider reacts only when no tap is being resolved and no exit is running. The value
        // (0 to 100) is written to PlayerPrefs every frame, so changes persist without any confirm
        // step. The x and width used here must match the DrawSlider call in OnGUI.
        if ((ShowSlider == true) && (TouchFirstTouch == false) && (Exiting == false))
        {
            if (CurrentMenu != CurrentMenuName.Pause)
            {
                SliderVal = AdjustSlider(new Vector2(Screen.width * 0.1f, YMenuOffset + OptionSpacing * ChosenOption - SliderHWidth * OptionScale), (Screen.width / 2f - Screen.width * 0.2f), 100, SliderVal, KeyColor);
            }
            else
            {
                SliderVal = AdjustSlider(new Vector2(Screen.width * 0.32f, YMenuOffset + OptionSpacing * ChosenOption - SliderHWidth * OptionScale), Screen.width * 0.12f, 100, SliderVal, KeyColor);
            }
            SetOptionValue(ChosenOption, SliderVal);
        }

        if ((ShowSelectionBoxes == true) && (TouchFirstTouch == false) && (Exiting == false))
        {
            // The argument is one past the highest unlocked level, so any level number below it
            // can be played.
            DetectLevelSelectBoxPress(PlayerPrefs.GetInt("UnlockedLevel") + 1);
            // A second tap on the same box sets FinalChoice; while LastChoice is still set, that
            // value becomes the level to load.
            if ((LastChoice != -1) && (FinalChoice != -1))
            {
                NextLevel = FinalChoice;
                Exiting = true;
            }

            // If no touch took over this frame, the joypad moves the box cursor. The result is an
            // index within the chapter, which the Jump handler converts below.
            if (LSBypassJoypad == false)
            {
                NextLevel = JoypadLevelSelect(PlayerPrefs.GetInt("UnlockedLevel") + 1);
            }
        }

        if ((EntryDone == true) && (Exiting == false))
        {
            // DetectButtonPress returns -1 when nothing is chosen. It also keeps returning the
            // current row while a choice is held, so the switch below can run on many frames in a
            // row.
            int ReturnedChoice = DetectButtonPress(ChosenOption);
            if (ReturnedChoice != -1)
            {
                switch (OptionType[ReturnedChoice])
                {
                    case MenuType.StandardButton:
                    case MenuType.ReturnButton:
                        ChosenOption = ReturnedChoice;
                        // On the Controls menu a press only starts the half-second wait; the exit
                        // itself begins when the wait ends.
                        if (CurrentMenu == CurrentMenuName.Controls)
                        {
                            PauseBriefly = true;
                            if (TouchButtonPressed)
                            {
                                // When the press came from touch, the rest of this frame is
                                // skipped once the wait has been armed.
                                return;
                            }
                        }
                        else
                        {
                            // A touch press slides out at once. A joypad press only arms
                            // JoypadExit, so moving the stick over a button does not leave the
                            // menu until Jump is pressed.
                            if (TouchButtonPressed)
                            {
                                Exiting = true;
                            }
                            else if (Joypad.Connected)
                            {
                                JoypadExit = true;
                            }
                            LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                            CentreNow = true;
                            ShowSlider = false;
                            YInc = 0;
                            ShowSelectionBoxes = false;
                        }
                        break;

                    // Opens the slider at (1 - stored) * 100; for example, a stored 0.3 opens at
                    // 70. Because this case can run every frame, the re-read always matches what
                    // AdjustSlider just wrote.
                    case MenuType.Slider:
                        LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                        ChosenOption = ReturnedChoice;
                        YInc = 0;
                        ShowSlider = true;
                        SliderVal = GetOptionValue(ChosenOption) * 100;
                        ShowSelectionBoxes = false;
                        break;

                    // Old list layout: row i stands for chapter i - 1. It opens only when that
                    // chapter's first level is unlocked; for example, with UnlockedLevel 25, row 3
                    // (first level 20) opens and row 4 (first level 30) stays closed. Rows from 11
                    // upward are checked against the extra-chapter progress.
                    case MenuType.MultiOptionButton:
                        LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
                        ChosenOption = ReturnedChoice;
                        CentreNow = true;
                        ShowSlider = false;
                        if ((ChosenOption - 1) * 10 <= PlayerPrefs.GetInt("UnlockedLevel") || ChosenOption >= 11 && (ChosenOption - 11) * 10 <= PlayerPrefs.GetInt("DLCUnlockedLevel"))
                            ShowSelectionBoxes = true;
                        else
                            ShowSelectionBoxes = false;
                        YInc = 0;
                        break;
                }
            }
        }

        //continue button hack - clear Tap Control bug
        if (Input.touchCount == 0 && TouchButtonPressed == true)
        {
            // TouchButtonPressed records that the current press came from touch. Clearing it once
            // no finger is down lets a later joypad press take the JoypadExit route instead of
            // exiting at once.
            TouchButtonPressed = false;
        }

        // An armed joypad choice starts the exit only while the Jump button is held.
        if (JoypadExit == true)
        {
			if (Joypad.Connected == true && Input.GetButton("Jump"))
            {
                if (CurrentMenu == CurrentMenuName.LevelSelect)
                {
                    if (JoypadLevelSelectDone == false)
                    {
                        LastChoice = NextLevel;
                        // Converts the box cursor into an absolute level: (ChosenOption - 1) * 10
                        // + cursor. For example, row 3 with cursor 4 gives 24. From 100 upward one
                        // is added, so row 11 with cursor 2 gives 102 and then 103.
                        if (((ChosenOption - 1) * 10 + NextLevel) >= 100)
                            NextLevel = ((ChosenOption - 1) * 10 + NextLevel) + 1;
                        else
                            NextLevel = ((ChosenOption - 1) * 10 + NextLevel);
						Debug.Log("**** NEXT LEVEL = " + NextLevel + "; ChosenOption = " + ChosenOption);
                        // Any non-zero row stops LevelSelect_Actions from treating this exit as
                        // the back row.
                        ChosenOption = 1; //joypad start acts like tap
                        JoypadLevelSelectDone = true;
                    }
                }
                Exiting = true;
                HasHadJoypadInput = true;
            }
        }

        // Checked every frame after normal input, except during the Controls wait, which returns
        // earlier.
        AndroidBackButtonSupport();

        // ExitDone stays true until the next slide-in clears it, so the chosen _Actions method
        // runs on every frame until the scene changes. The pause actions set ChosenOption to -1 so
        // that the repeated calls do nothing.
        if (ExitDone == true)
        {
            switch (CurrentMenu)
            {
                case CurrentMenuName.MainMenu:
                    MainMenu_Actions();
                    break;
                case CurrentMenuName.Options:
                    Options_Actions();
                    break;
                case CurrentMenuName.LevelSelect:
                    LevelSelect_Actions();
                    break;
                case CurrentMenuName.Controls:
                    Controls_Actions();
                    break;
                case CurrentMenuName.Pause:
                    Pause_Actions();
                    break;
                case CurrentMenuName.Credits:
                    Credits_Action();
                    break;
            }
        }
        LastChosenOption = ChosenOption;
    }

    /// <summary>
    /// Moves a scrolling list with the finger. Each frame's vertical swipe delta is added to
    /// YMenuOffset and then halved; after release no new delta arrives, so the list glides a
    /// little. Integer halving always ends at 0, for example 7, 3, 1, 0.
    /// </summary>
    void MenuNav()
    {
        if (Exiting == true || ExitDone == true)
            return;

        if (Input.touchCount != 0)
        {
            YInc = (int)DetectVSwipe();
        }
        YMenuOffset += YInc;
        if (YInc != 0)
        {
            Scrolling = true;
        }
        else
        {
            Scrolling = false;
        }
        if (Mathf.Abs(YInc) > 0.01f)
            YInc /= 2;
        else
            YInc = 0;

        // The list cannot scroll past either end: row 0 stops at the screen centre and so does the
        // last row. For example, 800 px high, 9 rows and 45 px spacing keep YMenuOffset between 40
        // and 400.
        if (YMenuOffset > Screen.height / 2)
            YMenuOffset = Screen.height / 2;
        if (YMenuOffset < Screen.height / 2 - (MenuNames.Length - 1) * OptionSpacing)
            YMenuOffset = Screen.height / 2 - (MenuNames.Length - 1) * OptionSpacing;
    }

    /// <summary>
    /// Which inline control is open under the chosen row: the volume slider or the old list
    /// layout's level boxes. The Update switch opens at most one of them at a time.
    /// </summary>
    bool ShowSlider;
    bool ShowSelectionBoxes;
    public int YInc;
    bool Scrolling = false;
    float SliderVal;
    /// <summary>
    /// Absolute level set by the second tap on a level box; -1 until then.
    /// </summary>
    int FinalChoice;
    bool HasHadJoypadInput;
    bool JoypadExit;
    /// <summary>
    /// While this is true, Update's FadeDone reload is held back; the pause restart row sets it to
    /// false.
    /// </summary>
    public static bool ExitingLevel;
    /// <summary>
    /// PauseBriefly marks the Controls wait, PauseBTimer is its start time, and PauseSet shows that
    /// the wait's first frame has already saved the scheme.
    /// </summary>
    bool PauseBriefly = false;
    float PauseBTimer;
    bool PauseSet = false;
    /// <summary>
    /// Makes the joypad cursor-to-level conversion in Update run only once per exit.
    /// </summary>
    bool JoypadLevelSelectDone;

    /// <summary>
    /// Loaded in Awake to suit the screen size; its pixel size sets the back-arrow rectangles in
    /// DrawMenu.
    /// </summary>
    public Texture2D levelSelectBackArrow;
    public bool useNewMenu;
    public Vector2 groupPos;
    /// <summary>
    /// Level-grid heading. It is kept between calls, so it still shows on passes where ChosenOption
    /// is below 1.
    /// </summary>
    private string title;
    /// <summary>
    /// Chapter tapped on the chapter grid; the level grid numbers its tiles as selectedChapter * 10
    /// + tile.
    /// </summary>
    private int selectedChapter;
    private Vector2 FPBPos;

    /// <summary>
    /// Update and OnGUI do nothing until this is true.
    /// </summary>
    public bool StartRendering = false;

    /// <summary>
    /// Optional prefab that delayongui instantiates once.
    /// </summary>
    public GameObject gameCentreAndFlurryPrefab;

    /// <summary>
    /// The animation cycle: EntryDone turns true when the slide-in ends, Exiting starts the
    /// slide-out, and ExitDone turns true when that ends, after which Update runs the _Actions
    /// method. Exiting is public and static, so it can be set from outside the class.
    /// </summary>
    bool EntryDone;
    public static bool Exiting;
    bool ExitDone;
    /// <summary>
    /// Current animated position. For the list, x is the rows' left edge; for the grid, x shifts
    /// the whole two-screen-wide group.
    /// </summary>
    Vector2 MenuPos;
    bool CentreNow;
    /// <summary>
    /// Target x for the grid slide: 0 shows the chapter grid, and minus one screen width shows the
    /// level grid, which is drawn one screen to the right.
    /// </summary>
    int NewLevelMenuPosition;
    Rect screenSize;
    float halfScreenSize;
    public bool mergedSceneDontDoNoiseOverlay;
    /// <summary>
    /// Fraction of the screen height where the grid's centre line sits; the top tile row is placed
    /// above it and the bottom row below it.
    /// </summary>
    public float verticalOffset = 0.55f;
    /// <summary>
    /// True while the chapter grid is showing and false while a chapter's levels are showing;
    /// chapter taps, the back tile and the device back button flip it.
    /// </summary>
    bool ChapterSelectScreen = true;

    /// <summary>
    /// Unity can call this several times per frame, and every call steps the shared t, so animation
    /// speed follows OnGUI calls rather than Update frames.
    /// </summary>
    void OnGUI()
    {
        if (!StartRendering)
            return;
        
        // Forces full alpha, so a dimmed tile colour left from the previous pass does not fade the
        // whole menu.
        Color Original = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
        GUI.color = Original;

        halfScreenSize = Screen.width * 0.5f;

        // The pause menu owns the audio pause: audio is paused while IsPaused is set, and when
        // IsPaused is false audio resumes and nothing is drawn.
        if (CurrentMenu == CurrentMenuName.Pause)
        {
            if (IsPaused == false)
            {
                AudioListener.pause = false;
                return;
            }
            else
            {
                AudioListener.pause = true;
            }
        }

        // The pause backdrop is a strip from a quarter across to the right edge, tall enough for
        // every row plus margins. While sliding, it is pushed right by up to half a screen using
        // the text's t; for example, t = 0.5 during exit moves it a quarter screen right.
        GUI.depth = 0;
        if (CurrentMenu == CurrentMenuName.Pause)
        {
            if (Exiting == false && EntryDone == true)
            {
                GUI.DrawTexture(new Rect(Screen.width * 0.25f, YMenuOffset - 70 * OptionScale, Screen.width, MenuNames.Length * OptionSpacing + 108 * OptionScale), BackgroundTexture, ScaleMode.StretchToFill, false, 0);
            }
            else if (Exiting == true && t > 0)
            {
                GUI.DrawTexture(new Rect(Screen.width * 0.25f + t * (Screen.width / 2f), YMenuOffset - 70 * OptionScale, Screen.width, MenuNames.Length * OptionSpacing + 108 * OptionScale), BackgroundTexture, ScaleMode.StretchToFill, false, 0);
            }
            else if (EntryDone == false && t < 1)
            {
                GUI.DrawTexture(new Rect(Screen.width * 0.25f + (1 - t) * (Screen.width / 2f), YMenuOffset - 70 * OptionScale, Screen.width, MenuNames.Length * OptionSpacing + 108 * OptionScale), BackgroundTexture, ScaleMode.StretchToFill, false, 0);
                ShowSlider = false;
                ShowSelectionBoxes = false;
            }
        }
        else
        {
            // Every screen except the pause panel gets the full-screen noise overlay when it is
            // enabled.
            if (backgroundtexture && !PerformanceLimiter.CrapDevice && !mergedSceneDontDoNoiseOverlay)
                GUI.DrawTexture(screenSize, NoiseOverlayTexture, ScaleMode.StretchToFill, true, 0);
        }

        float menuXOppPos = Screen.width * 0.35f;
        float menuXNormal = Screen.width * 0.77f;
        float pauseSliderX = Screen.width * 0.32f;
        float sliderHWidth = Screen.width * 0.12f;
        float sliderBaseX = Screen.width * 0.1f;
        float sliderRange = Screen.width * 0.2f;

        // The credits scroll on their own, independent of the entry and exit slides.
        if (CurrentMenu == CurrentMenuName.Credits)
        {
            if (IsNexus10)
                DoCredits();
            else
                DoCreditsProperly();
        }


        // Each list slides in from the right edge to its resting x: 35% across for the main menu,
        // halfway for other lists and the pause panel, and 77% for credits. The grid instead
        // slides along x from NewMenuStartingPosition, or from 0 when going to the level grid, to
        // NewLevelMenuPosition.
        if (EntryDone == false)
        {
            if ((CurrentMenu != CurrentMenuName.Pause) && (CurrentMenu != CurrentMenuName.Credits))
            {
                if (useNewMenu) 
                {
                    if (ChapterSelectScreen)
                        MenuPos = MoveBetweenPoints(new Vector2(NewMenuStartingPosition, 0), new Vector2(NewLevelMenuPosition, 0), 0.04f, out EntryDone);
                    else
                        MenuPos = MoveBetweenPoints(Vector2.zero, new Vector2(NewLevelMenuPosition, 0), 0.04f, out EntryDone);
                }
                else if (CurrentMenu == CurrentMenuName.MainMenu)
                {
                    MenuPos = MoveBetweenPoints(new Vector2(Screen.width, YMenuOffset), new Vector2(menuXOppPos, YMenuOffset), 0.04f, out EntryDone);
                }
                else
                {
                    MenuPos = MoveBetweenPoints(new Vector2(Screen.width, YMenuOffset), new Vector2(halfScreenSize, YMenuOffset), 0.04f, out EntryDone);
                }
            }
            else if (CurrentMenu == CurrentMenuName.Pause)
            {
                MenuPos = MoveBetweenPoints(new Vector2(Screen.width, YMenuOffset), new Vector2(halfScreenSize, YMenuOffset), 0.04f, out EntryDone);
            }
            else
            {
                MenuPos = MoveBetweenPoints(new Vector2(Screen.width, YMenuOffset), new Vector2(menuXNormal, YMenuOffset), 0.04f, out EntryDone);
            }
            // TransitioningPause is true only while this slide is still running.
            TransitioningPause = !EntryDone;

            // Clearing these on every entry pass means an exit cannot start until the slide-in has
            // finished.
            Exiting = false;
            ExitDone = false;
            PauseRestart = false;
        }
        if (Exiting == true)
        {
            if (ExitDone == false)
            {
                if ((CurrentMenu != CurrentMenuName.Pause) && (CurrentMenu != CurrentMenuName.Credits))
                {
                    if (useNewMenu) 
                    {
                        // The grid leaves from whichever screen is showing, x 0 for chapters or
                        // minus one width for levels, and moves to just past the right edge.
                        MenuPos = MoveBetweenPoints(new Vector2(ChapterSelectScreen ? 0 : -Screen.width, 0), new Vector2(Screen.width + 100, 0), 0.04f, out ExitDone);
                    }
                    else if (CurrentMenu == CurrentMenuName.MainMenu)
                    {
                        MenuPos = MoveBetweenPoints(new Vector2(menuXOppPos, YMenuOffset), new Vector2(Screen.width + 100, YMenuOffset), 0.04f, out ExitDone);
                    }
                    else
                    {
                        MenuPos = MoveBetweenPoints(new Vector2(halfScreenSize, YMenuOffset), new Vector2(Screen.width + 100, YMenuOffset), 0.04f, out ExitDone);
                    }
                }
                else if (CurrentMenu == CurrentMenuName.Pause)
                {
                    MenuPos = MoveBetweenPoints(new Vector2(halfScreenSize, YMenuOffset), new Vector2(Screen.width + 100, YMenuOffset), 0.04f, out ExitDone);
                }
                else
                {
                    MenuPos = MoveBetweenPoints(new Vector2(menuXNormal, YMenuOffset), new Vector2(Screen.width + 100, YMenuOffset), 0.04f, out ExitDone);
                }
                // TransitioningPause stays true until the slide-out completes.
                TransitioningPause = !ExitDone;
            }
            else
            {
                // After the pause panel slides out, IsPaused and EntryDone are reset, so the next
                // pause starts hidden and plays its entry slide again.
                if (IsPaused == true)
                {
                    IsPaused = false;
                    EntryDone = false;
                }
            }
        }

        // Draws the marker for the saved scheme before the rows, so it follows MenuPos during
        // slides.
        if (CurrentMenu == CurrentMenuName.Controls)
        {
            IndicateControlType();
        }

        // Rows are drawn at the animated position every pass, so they move with the slide.
        DrawMenu(MenuPos, MainButtonWidth, 0);
        // Uses the same x and width as the AdjustSlider call in Update, so the drawn handle lines
        // up with the touch area; on a 1280-wide screen outside the pause menu that is x 128 and
        // width 384.
        if ((Exiting == false) && (ShowSlider == true) && (TouchFirstTouch == false))
        {
            if (CurrentMenu != CurrentMenuName.Pause)
            {
                DrawSlider(new Vector2(sliderBaseX, YMenuOffset + OptionSpacing * ChosenOption - (6 * OptionScale) * 2), (halfScreenSize - sliderRange), 100, SliderVal, KeyColor);
            }
            else
            {
                DrawSlider(new Vector2(pauseSliderX, YMenuOffset + OptionSpacing * ChosenOption - (6 * OptionScale) * 2), sliderHWidth, 100, SliderVal, KeyColor);
            }
        }

        // Restores full alpha for any GUI drawn after this component.
        Original = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
        GUI.color = Original;


    }

    /// <summary>
    /// Rows 1, 2 and 3 of the options and pause menus map to the voice, effects and music volume
    /// keys. The method returns one minus the stored value, so a stored 0.25 gives 0.75. Any other
    /// row or menu returns -1. A missing key reads as 0, so the slider then opens at 100.
    /// </summary>
    private float GetOptionValue(int MenIt)
    {
        switch (CurrentMenu)
        {
            case CurrentMenuName.Options:
                if (MenIt == 1)
                {
                    return (1 - PlayerPrefs.GetFloat("VOVolume"));
                }
                else if (MenIt == 2)
                {
                    return (1 - PlayerPrefs.GetFloat("FXVolume"));
                }
                else if (MenIt == 3)
                {
                    return (1 - PlayerPrefs.GetFloat("MusicVolume"));
                }
                break;

            case CurrentMenuName.Pause:
                if (MenIt == 1)
                {
                    return (1 - PlayerPrefs.GetFloat("VOVolume"));
                }
                else if (MenIt == 2)
                {
                    return (1 - PlayerPrefs.GetFloat("FXVolume"));
                }
                else if (MenIt == 3)
                {
                    return (1 - PlayerPrefs.GetFloat("MusicVolume"));
                }
                break; 
        }
        return -1;
    }

    /// <summary>
    /// The inverse of GetOptionValue: a slider value from 0 to 100 is stored as 1 - value / 100, so
    /// 40 becomes 0.6. Rows other than 1 to 3, and menus other than options and pause, are ignored.
    /// </summary>
    private void SetOptionValue(int MenIt, float Val)
    {
        switch (CurrentMenu)
        {
            case CurrentMenuName.Options:

                if (MenIt == 1)
                {
                    PlayerPrefs.SetFloat("VOVolume", 1 - (Val / 100));
                }
                else if (MenIt == 2)
                {
                    PlayerPrefs.SetFloat("FXVolume", 1 - (Val / 100));
                }
                else if (MenIt == 3)
                {
                    PlayerPrefs.SetFloat("MusicVolume", 1 - (Val / 100));
                }

                break;

            case CurrentMenuName.Pause:
                if (MenIt == 1)
                {
                    PlayerPrefs.SetFloat("VOVolume", 1 - (Val / 100));
                }
                else if (MenIt == 2)
                {
                    PlayerPrefs.SetFloat("FXVolume", 1 - (Val / 100));
                }
                else if (MenIt == 3)
                {
                    PlayerPrefs.SetFloat("MusicVolume", 1 - (Val / 100));
                }
                break;
        }

    }

    /// <summary>
    /// Sets its flag first so it runs only once. It caches each role's width in style 1 so
    /// DoCreditsProperly can right-align roles without measuring them, and it adds every row's
    /// height plus scaled spacing into creditsHeight.
    /// </summary>
    private void DoCreditCalculations()
    {
        creditCalcCompleted = true;
        creditsSizeList = new float[creditRoles.Length];

        float scalerY = Screen.height / BaseResolutionY;

        for (int i = 0; i < creditRoles.Length; i++)
        {
            GUIContent content = new GUIContent(creditRoles[i]);
            Vector2 size = GUIStyles[1].CalcSize(content);
            creditsSizeList[i] = size.x;
            creditsHeight += size.y + CreditSpacing * scalerY;
        }
    }

    /// <summary>
    /// Draws only the rows whose y lies between -100 and the bottom edge, and lifts everything 1 px
    /// per call, or 2 px on screens taller than 800. Once a row has been seen and none is visible
    /// on the current call, the credits are over and the main menu loads.
    /// </summary>
    private void DoCredits()
    {
        bool anyRowDrawn = false;
        float scalerX = Screen.width / BaseResolutionX;
        float scalerY = Screen.height / BaseResolutionY;
        for (int i = 0; i < creditRoles.Length; i++)
        {
            // Row i sits at screen height + i * spacing + CreditsOffset. For example, at 800 px
            // high with 40 px spacing, row 5 is drawn while the offset is between -201 and -1099.
            if ((Screen.height + i * (CreditSpacing * scalerY)) + CreditsOffset > -100 && Screen.height + i * CreditSpacing + CreditsOffset < Screen.height)
            {
                GUIContent content = new GUIContent(creditRoles[i]);
                // The role is right-aligned so that it ends 5 scaled pixels before CreditsCentre,
                // and the name starts exactly at CreditsCentre.
                GUI.Label(new Rect(CreditsCentre - GUIStyles[1].CalcSize(content).x - 5f * scalerX, Screen.height + i * (CreditSpacing * scalerY) + CreditsOffset, CreditsCentre, OptionSpacing * scalerY), creditRoles[i], GUIStyles[1]);
                GUI.Label(new Rect(CreditsCentre, Screen.height + i * (CreditSpacing * scalerY) + CreditsOffset, CreditsCentre, OptionSpacing * scalerY), creditNames[i], GUIStyles[3]);
                anyRowDrawn = true;
                FoundOnce = true;
            }
        }

        if (Screen.height > BaseResolutionY)
        {
            CreditsOffset -= 2;
        }
        else
        {
            CreditsOffset -= 1;
        }

        if ((!anyRowDrawn) && (FoundOnce))
        {
            ChosenOption = -1;
            Exiting = true;
            Application.LoadLevel("newMenu");
        }
    }

    /// <summary>
    /// Draws every row on each call, using the same row placement as DoCredits but with the cached
    /// widths. It returns to the main menu once the last row has risen more than 300 px above the
    /// top edge.
    /// </summary>
    private void DoCreditsProperly()
    {
        if (!creditCalcCompleted)
        {
            DoCreditCalculations();
        }

        float scalerX = Screen.width / BaseResolutionX;
        float scalerY = Screen.height / BaseResolutionY;
        float bottomY = 0;

        for (int i = 0; i < creditRoles.Length; i++)
        {
            GUI.Label(new Rect(CreditsCentre-creditsSizeList[i] - 5 * scalerX, Screen.height + i * (CreditSpacing * scalerY) + CreditsOffset, CreditsCentre, OptionSpacing * scalerY), creditRoles[i], GUIStyles[1]);
            GUI.Label(new Rect(CreditsCentre, Screen.height + i * (CreditSpacing * scalerY) + CreditsOffset, CreditsCentre, OptionSpacing * scalerY), creditNames[i], GUIStyles[3]);

            if (i == creditRoles.Length - 1)
                bottomY = Screen.height + i * (CreditSpacing * scalerY) + CreditsOffset;
        }

        if (Screen.height > BaseResolutionY)
        {
            CreditsOffset -= 2;
        }
        else
        {
            CreditsOffset -= 1;
        }

        // For example, 100 rows at 40 px spacing on an 800 px screen put the last row at 800 +
        // 3960 + offset, so the credits end once the offset passes -5060, about 5060 calls at 1 px
        // each.
        if (bottomY < -300)
        {
            ChosenOption = -1;
            Exiting = true;
            Application.LoadLevel("newMenu");
        }
    }

    /// <summary>
    /// GUI-space y span of the list drawn by the last DrawMenu call; DetectButtonPress uses it to
    /// test whether a touch lands on the list.
    /// </summary>
    float MenuTopY, MenuBotY;

    /// <summary>
    /// Draws either the list, with one row per MenuNames entry stacked OptionSpacing apart from
    /// TopLeft, or the grid, which draws the chapter tiles and the tiles of selectedChapter side by
    /// side in one group shifted by TopLeft.x. Fnt selects the list style. GUI.depth and
    /// ChosenOption are restored before returning.
    /// </summary>
    private void DrawMenu(Vector2 TopLeft, float BlockWidth, int Fnt)
    {
        Rect ButtonRect = new Rect();
        int BackUpDepth = GUI.depth;
        GUI.depth = 1;
        int BackUpOption = ChosenOption;
        bool Corrected = false;
        ButtonRect.x = TopLeft.x;
        ButtonRect.y = TopLeft.y;
        ButtonRect.width = BlockWidth * OptionScale;
        ButtonRect.height = OptionSpacing;

        // While a finger is down, the row nearest the touch is highlighted as a preview.
        // ChosenOption is put back at the end, so the real choice is made only on release in
        // DetectButtonPress.
        if (TouchFirstTouch)
        {
            ChosenOption = FindClosestOption(PressFirstTouch);
            Corrected = true;
        }

        MenuTopY = TopLeft.y;

        Rect groupRect;
        float tileSize = 0;
        float groupStart = 0;
        float groupY = 0;
        float columnCount = 0;
        float chapterXOffset = 0;
        float levelSpacing = 0;
        // levelsPerRow is the number of level tiles per row; lockedAlpha is the alpha used for
        // locked tiles.
        float levelsPerRow = 5;
        float lockedAlpha = 0.7f;
        Color lockedColor = KeyColor;
        // x = each "column", y = each row
        int x = 0, y = 0;
        // Small downward nudge, in pixels, for tile numbers and titles.
        int nudge = 5;

        if (useNewMenu)
        {
            // Tiles are squares 10% of the screen width. The column count is half the chapter
            // count rounded up, and the gaps share the leftover width evenly. For example, 1200 px
            // wide with 10 chapters gives 120 px tiles, 5 columns and a gap of (1200 - 600) / 6 =
            // 100, so the columns start at 100, 320, 540, 760 and 980.
            tileSize = Mathf.Round(Screen.width * 0.1f);
            columnCount = Mathf.Ceil(MenuNames.Length * 0.5f); 
            chapterXOffset = Mathf.Round((Screen.width - tileSize * columnCount) / (columnCount + 1));

            // The back arrow sits above the top row, level with the title, at the first column.
            Rect backArrow = new Rect(chapterXOffset, Mathf.Ceil(Screen.height * verticalOffset) - (tileSize + Mathf.Round(chapterXOffset * 0.5f)) - levelSelectBackArrow.height - nudge - Mathf.Round(chapterXOffset * 0.5f), levelSelectBackArrow.width, levelSelectBackArrow.height);
            lockedColor.a = lockedAlpha;
            // The grid is drawn inside a group two screens wide and offset by TopLeft.x, so moving
            // MenuPos slides the chapter and level grids together; the level grid starts at x =
            // Screen.width inside the group.
            GUI.BeginGroup(new Rect(TopLeft.x, 0, Screen.width * 2, Screen.height));
            GUI.depth = 0;
            GUI.color = KeyColor;
            GUI.DrawTexture(backArrow, levelSelectBackArrow, ScaleMode.StretchToFill, true, 0);

            Vector2 sizeOfTitle = GUIStyles[1].CalcSize(new GUIContent("CHAPTER SELECT"));
            // The title is right-aligned to the right edge of the last column, which in the 1200
            // px example is 1100.
            Rect boxOfTitle = new Rect((tileSize + chapterXOffset) * columnCount - sizeOfTitle.x, Mathf.Ceil(Screen.height * verticalOffset) - (tileSize + Mathf.Round(chapterXOffset * 0.5f)) - sizeOfTitle.y - nudge - Mathf.Round(chapterXOffset * 0.5f), sizeOfTitle.x, sizeOfTitle.y);
            GUI.Label(boxOfTitle, "CHAPTER SELECT", GUIStyles[1]);
        }

        for (int i = 0; i < MenuNames.Length; i++)
        {
            if (useNewMenu)
            {

                groupStart = chapterXOffset + (tileSize + chapterXOffset) * x;
                // Row 0 sits above the centre line by half a gap plus one tile, and row 1 starts
                // half a gap below it. At 800 px high with verticalOffset 0.55 and a 100 px gap,
                // the rows start at y 270 and 490.
                groupY = Mathf.Ceil(Screen.height * verticalOffset) + (y == 1 ? Mathf.Round(chapterXOffset * 0.5f) : -Mathf.Round((chapterXOffset * 0.5f) + tileSize));
                groupRect = new Rect(groupStart, groupY, tileSize, tileSize);

                GUI.depth = 1;
                // A main chapter is dimmed when its first level, i * 10, is past unlockedLevel;
                // for example, with unlockedLevel 25 chapter 2 is lit and chapter 3 is dimmed.
                // Chapters above 10 are compared with dlcUnlockedLevel using (i - 10) * 10.
                if ((i * 10 > unlockedLevel && (i * 10 - 100) < 0) || (i > 10 && ((i - 10) * 10) > dlcUnlockedLevel))
                    GUI.color = lockedColor;
                else
                    GUI.color = KeyColor;

                GUI.DrawTexture(groupRect, BackgroundTexture, ScaleMode.StretchToFill, false, 0);

                // Tile labels count from 0, so the first chapter tile reads "0.".
                string str = i.ToString() + ".";

                Vector2 sizeOfNumber = GUIStyles[4].CalcSize(new GUIContent(str));
                Rect boxOfNumber = new Rect(groupRect.x + (tileSize - sizeOfNumber.x) * 0.5f, groupRect.y + nudge + (tileSize - sizeOfNumber.y) * 0.5f, sizeOfNumber.x, sizeOfNumber.y);
                GUI.depth = 0;
                GUI.color = Color.white;
                GUIStyles[4].normal.textColor = Color.white;
                GUI.Label(boxOfNumber, str, GUIStyles[4]);

                x++;

                // After the last tile of the top row, x returns to 0 and drawing moves to the
                // bottom row. With an odd count, the bottom row has one tile fewer; for example, 9
                // chapters split into 5 and 4.
                if (i == columnCount - 1)
                {
                    x = 0;
                    y++;
                }
            }
            else
            {
                // Unselected rows use KeyColor text. On the level-select list, row 0 is the back
                // row and row i stands for chapter i - 1, which reads "-- LOCKED --" while its
                // first level is past the saved progress.
                if (i != ChosenOption)
                {
                    GUIStyles[Fnt].normal.textColor = KeyColor;
                    if (CurrentMenu != CurrentMenuName.LevelSelect)
                        GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                    else if (i > 0)
                    {
                        if ((i - 1) * 10 > unlockedLevel && (i - 1) * 10 - 100 < 0 || i > 11 && ((i - 11) * 10 > dlcUnlockedLevel))
                            GUI.Label(ButtonRect, "-- LOCKED --", GUIStyles[Fnt]);
                        else
                            GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                    }
                    else
                        GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                }
                else if (i == ChosenOption)
                {

                    // The chosen row gets a KeyColor backdrop behind it, nudged up and left, with
                    // white text on top.
                    Rect BackdropRect = ButtonRect;
                    float HSize = 10;
                    switch (OptionType[i])
                    {
                        case MenuType.StandardButton:
                        case MenuType.ReturnButton:
                        case MenuType.Slider:
                            BackdropRect.x -= 5 * OptionScale;
                            BackdropRect.y -= HSize * OptionScale;
                            break;

                        case MenuType.MultiOptionButton:
                            BackdropRect.x -= Screen.width / 2f;
                            BackdropRect.y -= HSize * OptionScale;
                            BackdropRect.width = Screen.width;
                            BackdropRect.x += BackdropRect.x;
                            break;
                    }
                    GUI.depth = 1;
                    GUI.color = KeyColor;
                    GUI.DrawTexture(BackdropRect, BackgroundTexture, ScaleMode.StretchToFill, false, 0);
                    GUI.depth = 0;
                    GUI.color = Color.white;
                    GUIStyles[Fnt].normal.textColor = Color.white;
                    if (CurrentMenu != CurrentMenuName.LevelSelect)
                        GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                    else if (i > 0)
                    {
                        if ((i - 1) * 10 > unlockedLevel && (i - 1) * 10 - 100 < 0 || i > 11 && (i - 11) * 10 > dlcUnlockedLevel)
                            GUI.Label(ButtonRect, "-- LOCKED --", GUIStyles[Fnt]);
                        else
                            GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                    }
                    else
                        GUI.Label(ButtonRect, MenuNames[i], GUIStyles[Fnt]);
                }

                ButtonRect.y += OptionSpacing;
            }
        }

        // Level grid for selectedChapter, drawn one screen to the right with five tiles per row.
        // Its gap is (width - 5 tiles) / 6, which equals the chapter grid's gap when there are ten
        // chapters.
        if (useNewMenu)
        {
            GUI.depth = 0;
            GUI.color = KeyColor;
            x = y = 0;
            columnCount = levelsPerRow;
            groupStart = 0;
            levelSpacing = Mathf.Round((Screen.width - (tileSize * 5)) / 6);
            Rect backArrow = new Rect(Screen.width + levelSpacing, Mathf.Ceil(Screen.height * verticalOffset) - (tileSize + Mathf.Round(chapterXOffset * 0.5f)) - levelSelectBackArrow.height - Mathf.Round(chapterXOffset * 0.5f), levelSelectBackArrow.width, levelSelectBackArrow.height);
            GUI.DrawTexture(backArrow, levelSelectBackArrow, ScaleMode.StretchToFill, true, 0);

            // Only refreshed while ChosenOption is 1 or more; otherwise the last heading is
            // reused.
            if (ChosenOption >= 1)
                title = selectedChapter + ". " + MenuNames[selectedChapter] + " - LEVEL SELECT";
            Vector2 sizeOfTitle = GUIStyles[1].CalcSize(new GUIContent(title));
            Rect boxOfTitle = new Rect(Screen.width + (tileSize + levelSpacing) * columnCount - sizeOfTitle.x, Mathf.Ceil(Screen.height * verticalOffset) - (tileSize + Mathf.Round(chapterXOffset * 0.5f)) - sizeOfTitle.y - nudge - Mathf.Round(chapterXOffset * 0.5f), sizeOfTitle.x, sizeOfTitle.y);
            GUI.Label(boxOfTitle, title, GUIStyles[1]);

            for (int i = 0; i < 10; i++)
            {
                groupStart = Screen.width + levelSpacing + (tileSize + levelSpacing) * x;
                groupY = Mathf.Ceil(Screen.height * verticalOffset) + (y == 1 ? Mathf.Round(chapterXOffset * 0.5f) : -Mathf.Round((chapterXOffset * 0.5f) + tileSize));
                groupRect = new Rect(groupStart, groupY, tileSize, tileSize);

                GUI.depth = 1;
                // A tile is lit when its level is below unlockedLevel + 1. For example, chapter 2
                // with unlockedLevel 25 lights tiles ".1" to ".6" (levels 20 to 25). From chapter
                // 10 up, tiles also light up to dlcUnlockedLevel + 100, so chapter 10 with 3
                // lights tiles ".1" to ".4".
                int firstLockedLevel = unlockedLevel + 1;
                if ((selectedChapter * 10 + i < firstLockedLevel) || (selectedChapter >= 10 && selectedChapter * 10 + i <= dlcUnlockedLevel + 100))
                    GUI.color = KeyColor;
                else
                    GUI.color = lockedColor;

                GUI.DrawTexture(groupRect, BackgroundTexture, ScaleMode.StretchToFill, false, 0);

                string str = "." + (i + 1).ToString();

                Vector2 sizeOfNumber = GUIStyles[4].CalcSize(new GUIContent(str));
                Rect boxOfNumber = new Rect(groupRect.x + (tileSize - sizeOfNumber.x) * 0.5f, groupRect.y + nudge + (tileSize - sizeOfNumber.y) * 0.5f, sizeOfNumber.x, sizeOfNumber.y);
                GUI.depth = 0;
                GUI.color = Color.white;
                GUIStyles[4].normal.textColor = Color.white;
                GUI.Label(boxOfNumber, str, GUIStyles[4]);

                x++;

                if (i == columnCount - 1)
                {
                    x = 0;
                    y++;
                }
            }
        }

        // Closes the group opened for the grid; BeginGroup and EndGroup must stay paired under the
        // same condition.
        if (useNewMenu)
            GUI.EndGroup();
        // The bottom of the list for the touch test; on the grid no rows are stacked, so it equals
        // TopLeft.y.
        MenuBotY = ButtonRect.y;

        // Puts back the real choice after the touch preview described above.
        if (Corrected)
            ChosenOption = BackUpOption;
        GUI.depth = BackUpDepth;
    }

    void DrawBox(Vector2 Pos, bool Highlighted)
    {
        Color Original = GUI.color;
        int OrigDepth = GUI.depth;
        Rect Box = new Rect();
        Box.x = Pos.x;
        Box.y = Pos.y;
        Box.width = 20 * OptionScale;
        Box.height = Box.width;
        GUI.color = Highlighted == true ? Color.white : new Color(1f, 1f, 1f, 0.5f);
        GUI.depth = -2;
        GUI.DrawTexture(Box, BackgroundTexture, ScaleMode.StretchToFill, true, 0);
        GUI.color = Original;
        GUI.depth = OrigDepth;
    }

    void DrawPlayButton(Vector2 Pos)
    {
        Color Original = GUI.color;
        int OrigDepth = GUI.depth;
        Rect Box = new Rect();
        Box.x = Pos.x - 5 * OptionScale;
        Box.y = Pos.y - 5 * OptionScale;
        Box.width = 30 * OptionScale;
        Box.height = Box.width;
        GUI.color = Color.white;
        GUI.depth = -2;
        GUI.DrawTexture(Box, SelectionArrow, ScaleMode.StretchToFill, true, 0);
        GUI.color = Original;
        GUI.depth = OrigDepth;
    }

    /// <summary>
    /// Draws the selection arrow, sized at half its texture width times OptionScale and tinted
    /// KeyColor, next to a Controls row; GUI colour and depth are restored afterwards.
    /// </summary>
    void DrawControlSelectionIndicator(Vector2 Pos)
    {
        Color Original = GUI.color;
        int OrigDepth = GUI.depth;
        Rect Box = new Rect();
        Box.x = Pos.x + 5;
        Box.y = Pos.y - 5 * OptionScale + 7;
        Box.width = (SelectionArrow.width / 2) * OptionScale;
        Box.height = Box.width;
        GUI.color = KeyColor;
        GUI.depth = -2;
        GUI.DrawTexture(Box, SelectionArrow, ScaleMode.StretchToFill, true, 0);
        GUI.color = Original;
        GUI.depth = OrigDepth;
    }

    /// <summary>
    /// Reads the saved scheme on every GUI pass and pushes it into Joypad.TouchControlOption. It
    /// marks row 1 for scheme 0 and row 2 for any other value, placing the marker left of the list
    /// by the arrow's scaled width.
    /// </summary>
    void IndicateControlType()
    {
        float scalerX = Screen.width / BaseResolutionX;
        if (PlayerPrefs.GetInt("TouchControlType") == 0)
        {
            Joypad.TouchControlOption = false;
            DrawControlSelectionIndicator(new Vector2(MenuPos.x - (ArrowTex.width * scalerX + 1 * scalerX), MenuPos.y + OptionSpacing));
        }
        else
        {
            Joypad.TouchControlOption = true;
            DrawControlSelectionIndicator(new Vector2(MenuPos.x - (ArrowTex.width * scalerX + 1 * scalerX), MenuPos.y + OptionSpacing * 2));
        }
    }

    /// <summary>
    /// Tap areas for the ten level boxes of the list layout, read by DetectLevelSelectBoxPress.
    /// </summary>
    Rect[] ButtonRects;
    int LastChosenOption = -1;
    bool LevelSelectDebounce;
    bool LSBDebounce;
    bool LSBypassJoypad;
    bool LevelSelectButtonPressed;
    /// <summary>
    /// Index within the chapter (0 to 9) of the box picked by the first tap or by the joypad; -1
    /// when nothing is picked.
    /// </summary>
    int LastChoice = -1;
    /// <summary>
    /// Joypad cursor over the ten boxes, from 0 to 9.
    /// </summary>
    int BoxCursor;
    /// <summary>
    /// False until the first rightward joypad push after a touch; that push only puts the cursor on
    /// box 0.
    /// </summary>
    bool JPHasBeenUsed;
    /// <summary>
    /// Shared slide progress from 0 to 1 for MoveBetweenPoints and the pause backdrop; it is reset
    /// to 0 whenever a slide completes.
    /// </summary>
    float t;

    void DrawMenuStrip(int FirstLockedLevel)
    {
        Rect Box;
        Rect ClickBox;
        int OrigDepth = GUI.depth;
        GUI.depth = -1;
        int BoxCoreSize = (int)(20 * OptionScale);
        int ButSize = (int)((Screen.width * 0.48f ) / 10);
        Box = new Rect(Screen.width * 0.025f, ChosenOption * OptionSpacing + YMenuOffset, BoxCoreSize / 4, BoxCoreSize / 4);
        ClickBox = new Rect(Screen.width * 0.025f - (ButSize - BoxCoreSize / 4) / 2, ChosenOption * OptionSpacing + YMenuOffset - (ButSize - BoxCoreSize / 4) / 2, ButSize, Screen.width / 2/10 + (OptionScale * 10));
        for (int i = 0; i < 10; i++)
        {
            ButtonRects[i] = ClickBox;
            ButtonRects[i].y -= 20 * OptionScale;
            ButtonRects[i].height += 40 * OptionScale;
            if (((((ChosenOption - 1) * 10 + i) < FirstLockedLevel) || (((ChosenOption * 10) + i) >= (PlayerPrefs.GetInt("DLCUnlockedLevel") + 100))) && i == LastChoice)
            {
                FPBPos = new Vector2(Box.x, Box.y);
                DrawPlayButton(FPBPos);
            }
            else if (((((ChosenOption - 1) * 10 + i) < FirstLockedLevel) || (((ChosenOption * 10) + i) >= 100 && ((((ChosenOption - 1) * 10) + i) <= (PlayerPrefs.GetInt("DLCUnlockedLevel") + 100))))) DrawBox(new Vector2(Box.x, Box.y), true);
                else DrawBox(new Vector2(Box.x, Box.y), false);
            Box.x += ButSize;
            ClickBox.x += ButSize;
        }
        LastChosenOption = ChosenOption;
        GUI.depth = OrigDepth;
    }

    /// <summary>
    /// Tap handling for the list layout's level boxes. The first tap on an allowed box only records
    /// it in LastChoice; a second tap on the same box sets FinalChoice and starts the exit.
    /// LevelSelectDebounce blocks further taps until every finger lifts, and LSBypassJoypad tells
    /// JoypadLevelSelect that touch handled this frame. On the grid, a touch only sets these flags,
    /// because DetectButtonPress handles the tiles.
    /// </summary>
    void DetectLevelSelectBoxPress(int FirstLockedLevel)
    {
        LSBypassJoypad = false;
        if ((Input.touchCount > 0) && (LevelSelectDebounce == false))
        {
            JPHasBeenUsed = false;
            LSBypassJoypad = true;
            Vector2 TPos = Input.touches[0].position;
            TPos.y = Screen.height - TPos.y;
            if (useNewMenu == false)
            {

                for (int i = 0; i < 10; i++)
                {
                    // A box is allowed when its level is below the unlocked limit, or when it
                    // falls within the extra-chapter progress from 100 upward.
                    if ((((ChosenOption - 1) * 10 + i) < FirstLockedLevel) || ((((ChosenOption - 1) * 10) + i) >= 100 && ((((ChosenOption - 1) * 10) + i) <= (PlayerPrefs.GetInt("DLCUnlockedLevel") + 100))))
                    {
                        if ((ButtonRects[i].Contains(TPos)) && (LevelSelectDebounce == false))
                        {
                            if (LastChoice == i)
                            {
                                Exiting = true;
                                // From level 100 upward one is added. For example, row 11 box 2 is
                                // 102 and becomes 103, while row 3 box 4 stays 24.
                                if ((((ChosenOption - 1) * 10) + i) >= 100 && (((ChosenOption - 1) * 10) + i) <= (PlayerPrefs.GetInt("DLCUnlockedLevel") + 100))
                                {
                                    FinalChoice = ((ChosenOption - 1) * 10 + i + 1);
                                    Debug.Log("Final Choice = " + FinalChoice);
                                }
                                else
                                {
                                    FinalChoice = ((ChosenOption - 1) * 10 + i);
                                    Debug.Log("Final Choice (no +1) = " + FinalChoice);
                                }
                                LevelSelectButtonPressed = true;
                                Debug.Log("LevelSelectButtonPressed = " + LevelSelectButtonPressed);
                                LevelSelectDebounce = true;
                            }
                            else
                            {
                                LevelSelectButtonPressed = true;
                                LevelSelectDebounce = true;
                                LastChoice = i;
                            }

                        }
                    }
                }
            }
        }
        else if (Input.touchCount == 0)
        {
            LevelSelectDebounce = false;
            LevelSelectButtonPressed = false;
        }
    }

    /// <summary>
    /// Moves the box cursor with the stick or the LEFT and RIGHT buttons, one step per push,
    /// because LSBDebounce stays set until the input returns to centre. Left steps down to 0. Right
    /// steps up to at most 9, and only while the unlock checks allow it. Returns the cursor, or
    /// NextLevel unchanged when nothing moved.
    /// </summary>
    int JoypadLevelSelect(int FirstLockedLevel)
    {
        if ((LSBypassJoypad == false) && (Joypad.Connected == true))
        {
            float HInput = Input.GetAxis("Horizontal");
            if (HInput == 0)
            {
                if (Input.GetButton("LEFT"))
                {
                    HInput = -1;
                }
                if (Input.GetButton("RIGHT"))
                {
                    HInput = 1;
                }
            }
            if (HInput != 0)
            {
                TouchFirstTouch = false;
            }
            else
            {
                LSBDebounce = false;
            }
            // A joypad user starting with no row chosen begins at row 0.
            if (ChosenOption == -1)
            {
                ChosenOption = 0;
            }
            if (LSBDebounce == false)
            {
                if (HInput < 0)
                {
                    LSBDebounce = true;
                    HasHadJoypadInput = true;
                    if(BoxCursor > 0)
                    {
                        BoxCursor -= 1;
                    }
                    
                    LastChoice = BoxCursor;
                    return BoxCursor;
                }
                else if (HInput > 0)
                {
                    if (JPHasBeenUsed == false)
                    {
                        JPHasBeenUsed = true;
                        BoxCursor = 0;
                        LastChoice = 0;
                        LSBDebounce = true;
                        HasHadJoypadInput = true;
                    }
                    else
                    {
                        LSBDebounce = true;
                        HasHadJoypadInput = true;
                        if(( ((BoxCursor  + (ChosenOption - 1) * 10 + 1) < FirstLockedLevel) || 
                        	( ((BoxCursor  + (ChosenOption - 1) * 10 + 1) <= 100 + PlayerPrefs.GetInt("DLCUnlockedLevel")) && (((BoxCursor  + (ChosenOption - 1) * 10 + 1) >= 100 )))) && (BoxCursor < 9)) 
                        {
                            BoxCursor += 1;
                        }
                        
                        LastChoice = BoxCursor;
                    }
                    return BoxCursor;
                }
            }


        }
        return NextLevel;
    }

    /// <summary>
    /// Returns the point between Pos1 and Pos2 at the eased value of the shared t, then advances t
    /// by Timer. When t passes 1 it sets Done and resets t to 0 for the next slide; at 0.04 per
    /// call this takes about 25 calls. The point returned comes from before the step.
    /// </summary>
    Vector2 MoveBetweenPoints(Vector2 Pos1, Vector2 Pos2, float Timer, out bool Done)
    {
        Vector2 Output;
        float Ease = EaseMaths.EaseInOut(t, EaseMaths.EasingType.Cubic, EaseMaths.EasingType.Cubic);
        Done = false;
        Output = Vector2.Lerp(Pos1, Pos2, Ease);
        t += Timer;
        if (t > 1)
        {
            Done = true;
            t = 0;
        }
        return Output;
    }

    /// <summary>
    /// Last touch position used for swipe tracking. Negative infinity means there is no previous
    /// sample, so the first sample of a touch gives a delta of 0.
    /// </summary>
    Vector2 LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
    Vector2 LastPosH = new Vector2(float.NegativeInfinity, float.NegativeInfinity);

    /// <summary>
    /// Returns how far the first touch moved since the last call (previous y minus current y), but
    /// only when the movement is more vertical than horizontal. Touch y grows upward, so dragging
    /// up 12 px returns -12; MenuNav adds that to YMenuOffset, which moves the list up with the
    /// finger.
    /// </summary>
    float DetectVSwipe()
    {
        if (Input.touchCount > 0)
        {
            float Delta;
            Vector2 MyTouchPos = Input.touches[0].position;

            if (LastPosV.x == float.NegativeInfinity)
            {
                LastPosV = MyTouchPos;
            }

            if (Mathf.Abs(LastPosV.y - MyTouchPos.y) > Mathf.Abs(LastPosV.x - MyTouchPos.x))
            {

                Delta = LastPosV.y - MyTouchPos.y;
                LastPosV = MyTouchPos;
                return Delta;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            LastPosV = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            return 0;
        }
    }

    float DetectHSwipe()
    {
        if (Input.touchCount > 0)
        {
            float Delta;
            Vector2 MyTouchPos = Input.touches[0].position;

            if (LastPosH.x == float.NegativeInfinity)
            {
                LastPosH = MyTouchPos;
            }

            if (Mathf.Abs(LastPosH.x - MyTouchPos.x) > Mathf.Abs(LastPosH.y - MyTouchPos.y))
            {

                Delta = LastPosH.x - MyTouchPos.x;
                LastPosH = MyTouchPos;
                return Delta;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            LastPosH = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            return 0;
        }
    }

    int FindClosestOption()
    {
        float BestValue = float.PositiveInfinity, TestValue;
        int BestIndex = ChosenOption;
        for (int MIt = 0; MIt < MenuNames.Length; MIt++)
        {
            float TestPos = YMenuOffset + MIt * OptionSpacing;
            TestValue = Mathf.Abs(Screen.height / 2f - TestPos);
            if (TestValue < BestValue)
            {
                BestValue = TestValue;
                BestIndex = MIt;
            }
        }
        return BestIndex;
    }

    /// <summary>
    /// Picks the row whose y is nearest the touch y; for example, with YMenuOffset 200 and 45 px
    /// spacing, a touch at 300 picks row 2 at 290. Touches on the left half return the current
    /// choice unless a slider drag is active.
    /// </summary>
    int FindClosestOption(Vector2 Pos)
    {
        float BestValue = float.PositiveInfinity, TestValue;
        int BestIndex = ChosenOption;

        if (Pos.x < Screen.width / 2f && AdjustingSlider == false)
            return ChosenOption;

        for (int MIt = 0; MIt < MenuNames.Length; MIt++)
        {
            float TestPos = YMenuOffset + MIt * OptionSpacing;
            TestValue = Mathf.Abs(Pos.y - TestPos);
            if (TestValue < BestValue)
            {
                BestValue = TestValue;
                BestIndex = MIt;
            }
        }
        return BestIndex;
    }

    /// <summary>
    /// JFirstTouch marks joypad use; JVDebounce blocks further vertical steps until the stick
    /// returns to centre.
    /// </summary>
    bool JFirstTouch;
    bool JVDebounce;
    /// <summary>
    /// Where the current press started, converted to GUI space by flipping y. The release tests use
    /// this point, not the point where the finger lifted.
    /// </summary>
    Vector2 PressFirstTouch;
    /// <summary>
    /// True from press until release; the choice is made on the first call with no finger down.
    /// </summary>
    bool TouchFirstTouch;
    /// <summary>
    /// False only after a touch missed the menu; DetectButtonPress then closes the slider and boxes
    /// and returns -1.
    /// </summary>
    bool WasTouched;
    bool TouchButtonPressed;
    float touchX, touchY;
    bool DisplayBarAnyway;

    /// <summary>
    /// Turns touch and joypad input into a row index for Update, or -1 for none. A touch only
    /// records the press; the choice is made on release by hit-testing the press point against the
    /// grid tiles or the list rows. Joypad input steps the row once per push. While a slider drag
    /// is active, or when nothing new happens, it returns Opt, so a held choice is reported again
    /// every frame.
    /// </summary>
    int DetectButtonPress(int Opt)
    {
        if (AdjustingSlider == true)
        {
            return Opt;
        }
        if (Input.touchCount > 0)
        {
            touchX = Input.touches[0].position.x;
            touchY = Input.touches[0].position.y;

            if (ShowSelectionBoxes == false)
            {
                // On the grid any touch counts. On the list, a touch counts only when it is right
                // of the rows' left edge and between MenuTopY and MenuBotY, after converting the
                // bottom-origin touch y.
                if (useNewMenu || ((touchX > MenuPos.x) && (touchY > Screen.height - MenuBotY) && (touchY < Screen.height - MenuTopY)))
                {
                    PressFirstTouch = Input.touches[0].position;
                    PressFirstTouch.y = Screen.height - PressFirstTouch.y;
                    TouchFirstTouch = true;
                    JFirstTouch = false;
                    JVDebounce = false;
                    WasTouched = true;
                    TouchButtonPressed = true;
                }
                else
                {
                    // A touch off the menu clears the choice and, unless a joypad is connected,
                    // closes the slider and boxes in this same call.
                    JFirstTouch = false;
                    JVDebounce = false;
                    TouchFirstTouch = false;
                    ChosenOption = -1;
                    WasTouched = false;
                }
            }
            else if(LevelSelectButtonPressed == false)
            {
                // With boxes open, a touch on the list starts a new row choice and forgets the box
                // picked so far.
                if ((touchX > MenuPos.x) && (touchY > Screen.height - MenuBotY) && (touchY < Screen.height - MenuTopY))
                {
                    PressFirstTouch = Input.touches[0].position;
                    PressFirstTouch.y = Screen.height - PressFirstTouch.y;
                    TouchFirstTouch = true;
                    JFirstTouch = false;
                    JVDebounce = false;
                    WasTouched = true;
                    TouchButtonPressed = true;
                    LastChoice = -1;
                }
                else if (((touchX < MenuPos.x) && (touchY < Screen.height - (ChosenOption * OptionSpacing + YMenuOffset)) && (touchY > Screen.height - ((ChosenOption + 1) * OptionSpacing + YMenuOffset))))
                {
                    // A touch left of the list within the open row's band keeps the row, so its
                    // level boxes can be tapped.
                    PressFirstTouch = Input.touches[0].position;
                    PressFirstTouch.y = Screen.height - PressFirstTouch.y;
                    TouchFirstTouch = true;
                    JFirstTouch = false;
                    JVDebounce = false;
                    WasTouched = true;
                    TouchButtonPressed = true;
                }
                else
                {
                    JFirstTouch = false;
                    JVDebounce = false;
                    TouchFirstTouch = false;
                    ChosenOption = -1;
                    WasTouched = false;
                }
            }
            // Any fresh touch ends a previous slider drag flag here; AdjustSlider sets it again
            // later in the frame if the touch is on the bar.
            AdjustingSlider = false;
        }
        else
        {
            
            if (TouchFirstTouch == true)
            {
                if (WasTouched == true)
                {
                    if (useNewMenu)
                    {
                        Rect ButtonRect;

                        float tileSize = 0;
                        float groupStart = 0;
                        float groupY = 0;
                        float chapterOffset = 0;

                        int x = 0, y = 0;

                        int tileCount;

                        // The chapter grid has one tile per chapter; the level grid always has
                        // ten.
                        if (ChapterSelectScreen)
                            tileCount = MenuNames.Length;
                        else
                            tileCount = 10; 

                        // Rebuilds the tile rectangles with DrawMenu's formulas but without the
                        // group shift. The level grid is drawn one screen right and then shifted
                        // left by one screen, so while either grid is at rest its tiles sit where
                        // these rectangles are.
                        float columnCount = Mathf.Ceil(tileCount * 0.5f);

                        tileSize = Mathf.Round(Screen.width * 0.1f);
                        chapterOffset = Mathf.Round((Screen.width - tileSize * columnCount) / (columnCount + 1));

                        for (int i = 0; i < tileCount; i++)
                        {
                            groupStart = chapterOffset + (tileSize + chapterOffset) * x;
                            groupY = Mathf.Ceil(Screen.height * verticalOffset) + (y == 1 ? Mathf.Round(chapterOffset * 0.5f) : -Mathf.Round((chapterOffset * 0.5f) + tileSize));
                            ButtonRect = new Rect(groupStart, groupY, tileSize, tileSize);

                            x++;

                            if (i == columnCount - 1)
                            {
                                x = 0;
                                y++;
                            }

                            if (ButtonRect.Contains(PressFirstTouch))
                            {
                                if (ChapterSelectScreen)
                                {
                                    // Tapping a locked chapter does nothing.
                                    if (i * 10 > PlayerPrefs.GetInt("UnlockedLevel") && ((i * 10 - 100) < 0) || ((i > 10 && ((i - 10) * 10) > PlayerPrefs.GetInt("DLCUnlockedLevel"))))
                                    {
                                        return -1;
                                    }
                                    else
                                    {
                                        // Opens the chapter: the grid slides from 0 to minus one
                                        // screen width to show its levels. The returned i + 1
                                        // becomes ChosenOption in Update.
                                        TouchFirstTouch = false;
                                        selectedChapter = i;
                                        ChapterSelectScreen = false;
                                        NewLevelMenuPosition = -Screen.width;
                                        EntryDone = false;
                                        return i + 1;
                                    }
                                }
                                else
                                {
                                    // Allowed levels start the exit directly. For example, chapter
                                    // 2 tile 4 gives level 24, while chapters from 10 up add one,
                                    // so chapter 10 tile 1 gives 102.
                                    int firstLockedLevel = PlayerPrefs.GetInt("UnlockedLevel") + 1;
                                    int lastDlcLevel = PlayerPrefs.GetInt("DLCUnlockedLevel") + 100;
                                    if ((selectedChapter * 10 + i < firstLockedLevel) || (selectedChapter >= 10 && selectedChapter * 10 + i <= lastDlcLevel))
                                    {
                                        Exiting = true;
                                        if (selectedChapter >= 10)
                                            NextLevel = selectedChapter * 10 + i + 1;
                                        else
                                            NextLevel = selectedChapter * 10 + i;
                                    }
                                    // Returning -1 keeps Update's switch from running. The exit is
                                    // already under way, and ChosenOption still holds the non-zero
                                    // value set when the chapter was tapped, so
                                    // LevelSelect_Actions loads NextLevel.
                                    return -1; 
                                }
                            }
                        }
                        // The back tile sits one tile height above the top row in the first
                        // column. From the level grid it slides back to the chapters; from the
                        // chapter grid it returns 0, the back row.
                        groupStart = chapterOffset + (tileSize + chapterOffset) * 0;
                        groupY = Mathf.Ceil(Screen.height * verticalOffset) - Mathf.Round((chapterOffset * 0.5f) + (tileSize * 2));
                        ButtonRect = new Rect(groupStart, groupY, tileSize, tileSize);

                        if (ButtonRect.Contains(PressFirstTouch))
                        {
                            TouchFirstTouch = false;
                            if (!ChapterSelectScreen)
                            {
                                ChapterSelectScreen = true;
                                NewLevelMenuPosition = 0;
                                NewMenuStartingPosition = -Screen.width;
                                EntryDone = false;
                            }
                            else
                            {
                                return 0;
                            }
                        }

                    }
                    else
                    {
                        // List release test: each row's box starts slightly left of and above its
                        // text, and is MainButtonWidth wide and one row high.
                        Rect ButtonRect = new Rect();
                        for (int i = 0; i < MenuNames.Length; i++)
                        {
                            ButtonRect.x = MenuPos.x - 5 * OptionScale;
                            ButtonRect.y = YMenuOffset + i * OptionSpacing - 15 * OptionScale;
                            ButtonRect.width = MainButtonWidth;
                            ButtonRect.height = OptionSpacing;
                            if (ButtonRect.Contains(PressFirstTouch))
                            {
                                TouchFirstTouch = false;
                                return i;
                            }
                        }
                    }
                }
            }

            TouchFirstTouch = false;
        }

        // The joypad uses the Vertical axis, falling back to the DOWN and UP buttons when the axis
        // reads 0.
        if (Joypad.Connected)
        {
            float VInput = Input.GetAxis("Vertical");
            if (VInput == 0)
            {
                if (Input.GetButton("DOWN"))
                    VInput = -1;
                if (Input.GetButton("UP"))
                    VInput = 1;
            }
            // A connected joypad always counts as input, so the -1 close path below never runs
            // while one is attached.
            WasTouched = true;

            if (VInput != 0)
            {
                JFirstTouch = true;
                TouchFirstTouch = false;
                TouchButtonPressed = false;
            }
            else
            {
                JVDebounce = false;
            }

            // The first joypad push with nothing chosen lands on row 0.
            if (JFirstTouch == true && ChosenOption == -1)
            {
                ChosenOption = 0;
            }

            if (JVDebounce == false)
            {
                // Negative input steps to the lower index and positive input to the higher one,
                // clamped to 0 and to the last row. Each step also forgets the picked level box.
                if (VInput < 0)
                {
                    JVDebounce = true;
                    HasHadJoypadInput = true;
                    LastChoice = -1;
                    if (Opt > 0)
                    {
                        return Opt - 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (VInput > 0)
                {
                    Debug.Log ("4");
                    JVDebounce = true;
                    HasHadJoypadInput = true;
                    LastChoice = -1;
                    if (Opt < MenuNames.Length - 1)
                    {
                        return Opt + 1;
                    }
                    else
                    {
                        return MenuNames.Length - 1;
                    }
                }
            }
        }
        // A missed touch closes the inline controls and reports no choice.
        if (WasTouched == false)
        {
            ShowSlider = false;
            ShowSelectionBoxes = false;
            return -1;
        }
        return Opt;
    }

    /// <summary>
    /// Draws a thin track across Width, a handle at Width / Range * CurrentVal from Pos.x, and the
    /// whole-number value above the handle. For example, width 384 and value 50 place the handle
    /// 192 px in. The label position uses 93% of the width, or 85% on the pause menu.
    /// </summary>
    void DrawSlider(Vector2 Pos, float Width, int Range, float CurrentVal, Color Col)
    {
        Rect SliderRect = new Rect();
        int OrigDepth = GUI.depth;
        Color Original = GUI.color;
        GUI.depth = -2;
        GUI.color = Col;
        SliderRect.x = Pos.x;
        SliderRect.y = Pos.y + OptionSpacing / 2f - 1;
        SliderRect.width = Width;
        SliderRect.height = 2 * OptionScale;
        GUI.DrawTexture(SliderRect, BackgroundTexture, ScaleMode.StretchToFill, false, 0);
        SliderRect.x = Pos.x + Width / Range * CurrentVal;
        SliderRect.y = Pos.y;
        SliderRect.width = 10 * OptionScale;
        SliderRect.height = OptionSpacing;
        GUI.DrawTexture(SliderRect, BackgroundTexture, ScaleMode.StretchToFill, false, 0);
        SliderRect.width = GUIStyles[3].CalcSize(new GUIContent(((int)CurrentVal).ToString())).x;
        if (CurrentMenu != CurrentMenuName.Pause)
        {
            SliderRect.x = Pos.x + (Width * 0.93f) / Range * CurrentVal - SliderRect.width / 2 + 5 * OptionScale;
        }
        else
        {
            SliderRect.x = Pos.x + (Width * 0.85f) / Range * CurrentVal - SliderRect.width / 2 + 5 * OptionScale;
        }
        SliderRect.y = Pos.y - 50 * OptionScale;
        SliderRect.height = OptionSpacing;
        GUIStyles[3].normal.textColor = Col;
        GUI.Label(SliderRect, ((int)CurrentVal).ToString(), GUIStyles[3]);
        GUI.color = Original;
        GUI.depth = OrigDepth;
    }

    /// <summary>
    /// -1 means idle. Update lowers it once per frame, and AdjustSlider starts and resets it.
    /// </summary>
    int SliderTimer = -1;

    /// <summary>
    /// AdjustingSlider is true while a finger that touched the slider area is down;
    /// DetectButtonPress and FindClosestOption then leave the current row alone. OnBar marks that
    /// the touch is on the bar this frame, and SliderPassthrough ends the drag when the touch is
    /// off the bar.
    /// </summary>
    bool AdjustingSlider;
    bool OnBar;
    bool SliderPassthrough;
    bool ASBypassJoypad = false;

    /// <summary>
    /// Returns the new slider value. A touch inside the hit area (the left half of the screen, or a
    /// band around the bar on the pause menu) sets the value from the finger's x. A joypad steps it
    /// by one when no finger is down. With neither, CurrentVal is returned unchanged.
    /// </summary>
    float AdjustSlider(Vector2 Pos, float Width, int Range, float CurrentVal, Color Col)
    {

        ASBypassJoypad = false;
        Rect SliderRect = new Rect();
        if (CurrentMenu != CurrentMenuName.Pause)
        {
            SliderRect.x = 0;
            SliderRect.y = Pos.y;
            SliderRect.width = Screen.width / 2f;
            SliderRect.height = OptionSpacing * 2;
        }
        else
        {
            SliderRect.x = Pos.x - 30 * OptionScale;
            SliderRect.y = Pos.y;
            SliderRect.width = (Width + 60) * OptionScale;
            SliderRect.height = OptionSpacing * 2;
        }
        Vector2 TouchPos = new Vector2();
        if (Input.touchCount > 0)
        {
            ASBypassJoypad = true;
            LevelSelectDebounce = true;
            TouchPos = Input.touches[0].position;
            TouchPos.y = Screen.height - TouchPos.y;
            if (SliderRect.Contains(TouchPos))
            {
                AdjustingSlider = true;
                OnBar = true;
            }
        }
        else
        {
            LevelSelectDebounce = false;
            OnBar = false;
            AdjustingSlider = false;
        }
        if (OnBar == true)
        {
            Debug.Log("Touch is on bar");
            float OffsetOnBar = Input.touches[0].position.x - Pos.x;
            if (OffsetOnBar < Width && OffsetOnBar >= 0)
            {
                // Outer 5% snaps to the ends. For example, a bar at x 128 and 384 px wide: a
                // finger at 320 gives 50, one at 140 gives 3.1 and snaps to 0, and one at 500
                // gives 96.9 and snaps to 100.
                float SliderVal = (OffsetOnBar / Width) * Range;
                if(SliderVal < Range * 0.05f){
                    SliderVal  = 0;
                }else if(SliderVal > Range * 0.95f){
                    SliderVal = Range;
                }
                return SliderVal;
            }
            else
            {
                SliderPassthrough = false;
            }
        }
        else
        {
            SliderPassthrough = true;
        }

        // Analogue stick input resets SliderTimer every frame, so the stick steps on every frame.
        // Held LEFT or RIGHT buttons start a five-frame count that Update lowers, and the call
        // that finds it at 0 skips its step, so a held button moves on 5 of every 6 frames.
        if ((ASBypassJoypad == false) && (Joypad.Connected == true))
        {
            float HInput = Input.GetAxis("Horizontal");
            if (HInput == 0)
            {
                if (Input.GetButton("LEFT"))
                {
                    HInput = -1;
                }
                if (Input.GetButton("RIGHT"))
                {
                    HInput = 1;
                }
            }
            else
            {
                SliderTimer = -1;
            }
            SliderPassthrough = false;
            if (HInput != 0)
            {
                if (SliderTimer == -1)
                {
                    Debug.Log("Setting timer to 5");
                    SliderTimer = 5;
                }
                else if (SliderTimer == 0){
                    Debug.Log("+++ Timer = -1");
                    SliderTimer = -1;
                    return CurrentVal;
                }
                if (HInput > 0)
                {
                    HasHadJoypadInput = true;
                    // Joypad steps are clamped to 0 and Range - 1.
                    if (CurrentVal < Range - 1)
                    {
                        return ++CurrentVal;
                    }
                    else
                    {
                        return Range - 1;
                    }
                }
                else if (HInput < 0)
                {
                    HasHadJoypadInput = true;
                    if (CurrentVal > 0)
                    {
                        return --CurrentVal;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
        if (SliderPassthrough == true)
            AdjustingSlider = false;

        return CurrentVal;
    }

    /// <summary>
    /// Runs once the main menu's slide-out has finished; each row index maps to a scene load. Level
    /// scenes are named "level" + number, so resumeLevel 12 loads "level12", and every scene named
    /// here has to be in the build.
    /// </summary>
    void MainMenu_Actions()
    {
        switch(ChosenOption){
            case 0:
                Debug.Log("load level: " + PlayerPrefs.GetInt("resumeLevel") );
                Application.LoadLevel("level" + PlayerPrefs.GetInt("resumeLevel"));
                break;
            // A new game starts at level 0 and saves it as both the resume point and the current
            // level.
            case 1:
                PlayerPrefs.SetInt("resumeLevel", 0);
                PlayerPrefs.SetInt("NextLevel", 0);
                Debug.Log("load level 0");
                Application.LoadLevel("level0");
                break;
            // Starts the extra chapters at level 101 and records that level the same way.
            case 2:
                PlayerPrefs.SetInt("resumeLevel", 101);
                PlayerPrefs.SetInt("NextLevel", 101);
                Debug.Log("load level 101");
                Application.LoadLevel("level101");
                break;
            case 3:
                Application.LoadLevel("newMenuLevelSelect");
                break;

            case 4:
                Application.LoadLevel("newMenuOptions");
                break;

            case 5:
                Application.LoadLevel("newMenuControls");
                break;

            // When not logged in, this tries a login; otherwise it opens the achievements overlay.
            // Either way the main menu scene reloads.
            case 6:
                if (!AchievementManager.SocialLoggedIn)
                {
                    AchievementManager.TrySocialLogin();
                }
                else
                {
                    AchievementManager.ShowOverlay();
                }
                Application.LoadLevel("newMenu");
                break;

            case 7:
                Application.LoadLevel("newMenuCredits");
                break;
            case 8:
                PlayerPrefs.SetInt("UnlockedLevel", 100);
                PlayerPrefs.SetInt("DLCUnlockedLevel", 20);
                Application.LoadLevel("newMenu");
                break;
        }
    }

    /// <summary>
    /// Only row 0 leaves. The slider rows never reach here, because their case in Update does not
    /// start an exit.
    /// </summary>
    void Options_Actions()
    {
        switch (ChosenOption)
        {
            case 0:
                ChosenOption = -1;
                Application.LoadLevel("newMenu");
                break;
        }
    }

    /// <summary>
    /// Row 0 is back. Any other value means a level was chosen: NextLevel is stored as both the
    /// resume point and the current level before its scene loads, so 24 loads "level24".
    /// </summary>
    void LevelSelect_Actions()
    {
        switch (ChosenOption)
        {
            case 0:
                ChosenOption = -1;
                Application.LoadLevel("newMenu");
                return;
        }
        ChosenOption = -1;
        PlayerPrefs.SetInt("resumeLevel", NextLevel);
        PlayerPrefs.SetInt("NextLevel", NextLevel);
        Application.LoadLevel("level" + NextLevel);
    }

    /// <summary>
    /// Rows 1 and 2 save scheme 0 and 1 again, matching what Update already saved during the
    /// half-second wait, and then return to the main menu.
    /// </summary>
    void Controls_Actions()
    {
        switch (ChosenOption)
        {
            case 0:
                ChosenOption = -1;
                Application.LoadLevel("newMenu");
                break;
            case 1:
                ChosenOption = -1;
                Joypad.TouchControlOption = false;
                Debug.Log("Control set to Analogue");
                PlayerPrefs.SetInt("TouchControlType", 0);
                Application.LoadLevel("newMenu");
                break;
            case 2:
                ChosenOption = -1;
                Joypad.TouchControlOption = true;
                Debug.Log("Control set to Digital");
                PlayerPrefs.SetInt("TouchControlType", 1);
                Application.LoadLevel("newMenu");
                break;
        }
    }

    /// <summary>
    /// Every case ends with ChosenOption set to -1 or with a scene load, because Update calls this
    /// on every frame while ExitDone stays set. Rows 1 to 3 are the volume sliders and never reach
    /// here. Every row that closes the menu flips CPauseButtonState.
    /// </summary>
    void Pause_Actions()
    {
        switch (ChosenOption)
        {
            // Resume: restores normal time and plays the slide-out; the entry slide resets state
            // for the next pause.
            case 0:
                Time.timeScale = 1;
                Exiting = true;
                ChosenOption = -1;
			    CPauseButtonState = !CPauseButtonState;
                break;

            // Row 4 switches the scheme between 0 and 1, updates Joypad.TouchControlOption, and
            // resumes.
            case 4:
                if (PlayerPrefs.GetInt("TouchControlType") == 0)
                {
                    PlayerPrefs.SetInt("TouchControlType", 1);
                    Joypad.TouchControlOption = true;
                }
                else
                {
                    PlayerPrefs.SetInt("TouchControlType", 0);
                    Joypad.TouchControlOption = false;
                }
                Time.timeScale = 1;
                Exiting = true;
                ChosenOption = -1;
                ShowSlider = false;
                ShowSelectionBoxes = false;
			    CPauseButtonState = !CPauseButtonState;
                break;

            // Restart: marks PauseRestart and clears ExitingLevel, so Update's FadeDone check
            // reloads the current scene once FadeDone is set.
            case 5:
                ExitingLevel = false;
                PauseRestart = true;
                Exiting = true;
                Time.timeScale = 1;
                ChosenOption = -1;
                ShowSlider = false;
                ShowSelectionBoxes = false;
			    CPauseButtonState = !CPauseButtonState;
                break;

            // Quit to menu: the current level, stored under NextLevel, becomes the resume point,
            // so the main menu's row 0 returns to it.
            case 6:
                Time.timeScale = 1;
                ShowSlider = false;
                ShowSelectionBoxes = false;
			    CPauseButtonState = !CPauseButtonState;
                PlayerPrefs.SetInt("resumeLevel", PlayerPrefs.GetInt("NextLevel"));
                Application.LoadLevel("newMenu");
                break;
        }
    }

    /// <summary>
    /// Row 0 leaves the credits early; otherwise the credits renderers load the main menu when the
    /// scroll ends.
    /// </summary>
    void Credits_Action()
    {
        if (ChosenOption == 0)
        {
			Debug.Log ("Here!");
            Exiting = true;
            ChosenOption = -1;
            Application.LoadLevel("newMenu");
        }
    }

    /// <summary>
    /// Flipped by each pause action that closes the menu; nothing in this class reads it.
    /// </summary>
    public static bool CPauseButtonState;

    /// <summary>
    /// Unity reports the Android back button as Escape. On the main menu it quits, on options,
    /// controls and credits it returns to the main menu, and on level select it goes from the
    /// levels back to the chapters or from the chapters to the main menu. The pause menu has no
    /// case, so back is ignored there.
    /// </summary>
    void AndroidBackButtonSupport()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MonoBehaviour.print("AndroidBackButton pressed in " + CurrentMenu);
            switch (CurrentMenu)
            {
                case CurrentMenuName.MainMenu:
                    // back button quits game
                    Application.Quit();
                    break;

                case CurrentMenuName.Options:
                case CurrentMenuName.Controls:
                case CurrentMenuName.Credits:
                    // back button pressed from menus
                    // go back to the main menu
                    Application.LoadLevel("newMenu");
                    break;

                case CurrentMenuName.LevelSelect:
                    // Same slide as the on-screen back tile: the chapter grid re-enters from minus
                    // one screen width to 0.
                    if (!ChapterSelectScreen)
                    {
                        ChapterSelectScreen = true;
                        NewLevelMenuPosition = 0;
                        NewMenuStartingPosition = -Screen.width;
                        EntryDone = false;
                    }
                    else
                    {
                        Application.LoadLevel("newMenu");
                    }
                    break;
            }
        }
    }
}
