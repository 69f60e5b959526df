/*
 * Drives ColMenu and the in-level pause through EngineHost. Each test builds a scene, either a
 * menu screen through Menu or a level through PlayLevel and Paused, and steps frames. It taps
 * screen points computed from the row layout or from the fixed tile grids, then checks the
 * level-load requests, PlayerPrefs, Time.timeScale and what was drawn. Press and Escape hold an
 * input for one step and release it for the next, so the code sees both a down and an up. Tests
 * store the PlayerPrefs they depend on before building, because the assertions expect those values
 * when the menu opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;
using static ColMenu.CurrentMenuName;
using Sc = com.amazon.device.gamecircle.AGSClient;

// ColMenu screens and the in-level pause, on a 1280x800 screen.
public class MenuTests : EngineTest
{
    /// <summary>
    /// B and S let the options tests give one type per row: the BACK row is a standard button and
    /// the three volume rows are sliders.
    /// </summary>
    const ColMenu.MenuType B = ColMenu.MenuType.StandardButton, S = ColMenu.MenuType.Slider;
    /// <summary>
    /// Tests tap these rows by index (1 is NEW GAME, 6 ACHIEVEMENTS, 8 UNLOCK ALL), so reordering
    /// them breaks the theory data.
    /// </summary>
    static readonly string[] MainRows = { "CONTINUE", "NEW GAME", "EXTRA CHAPTERS", "LEVEL SELECT", "OPTIONS", "CONTROLS", "ACHIEVEMENTS", "CREDITS", "UNLOCK ALL" };
    /// <summary>
    /// Twelve entries fill the two rows of six tiles that TapChapter and Tile assume.
    /// </summary>
    static readonly string[] Chapters = Enumerable.Range(0, 12).Select(i => "CHAPTER" + i).ToArray();
    /// <summary>
    /// Same order as the types B, S, S, S: row 0 goes back and rows 1 to 3 are volumes.
    /// </summary>
    static readonly string[] OptionRows = { "BACK", "VOICE", "EFFECTS", "MUSIC" };

    /// <summary>
    /// Null when nothing was requested, which is what the escape theory expects for the main menu
    /// and the pause menu.
    /// </summary>
    static string Last => EngineHost.LevelRequests.LastOrDefault();
    /// <summary>
    /// Null when no label with exactly this text was drawn, so Assert.Null(Label(...)) shows that a
    /// menu is hidden.
    /// </summary>
    static GUIDrawn Label(string text) => EngineHost.Drawn.FirstOrDefault(d => d.Kind == "Label" && d.Text == text);
    /// <summary>
    /// Each press costs two steps, so a run of presses also advances the frame count.
    /// </summary>
    static void Press(string button) { EngineHost.SetButton(button, true); EngineHost.Step(); EngineHost.SetButton(button, false); EngineHost.Step(); }
    static void Escape() { EngineHost.SetKey(KeyCode.Escape, true); EngineHost.Step(); EngineHost.SetKey(KeyCode.Escape, false); EngineHost.Step(); }

    // The menu scenes' ColMenu (the example's scene data), with the credits' row spacing.
    static ColMenu AddMenu(GameObject go, ColMenu.CurrentMenuName kind, string[] rows, params ColMenu.MenuType[] types)
    {
        // With no types passed, a fresh array of rows.Length default enum values is used, so every
        // row gets the enum's zero member.
        var m = Scenes.Menu(go, kind, rows, types.Length > 0 ? types : new ColMenu.MenuType[rows.Length]);
        m.CreditSpacing = 40;
        return m;
    }

    // Builds the menu and lets its rows slide in.
    static ColMenu Menu(ColMenu.CurrentMenuName kind, string[] rows, params ColMenu.MenuType[] types)
    {
        ColMenu m = null;
        // m is set inside the Build callback, so it is only non-null after Build has run it.
        EngineHost.Build(() => m = AddMenu(new GameObject("HUD"), kind, rows, types));
        // Thirty steps is enough for the slide-in; the main-menu test shows NEW GAME reaching x
        // 448 in that time.
        EngineHost.Step(30);
        return m;
    }

    /// <summary>
    /// Rows are 45 px apart from YMenuOffset, and the tap goes 10 px into the row; with an offset
    /// of 200, row 2 is tapped at y 300.
    /// </summary>
    static float RowY(ColMenu m, int row) => m.YMenuOffset + row * 45 + 10;
    /// <summary>
    /// The default x of 700 lies right of where the rows rest at x 448, so the tap lands on the
    /// row; the credits back row is tapped further right.
    /// </summary>
    static void TapRow(ColMenu m, int row, float x = 700) => Tap(x, RowY(m, row));

    // Grid tiles at rest (12 chapters: six 128 px tiles a row; level grid: five a row).
    static void TapChapter(int i) { Tap(73 + 201 * (i % 6) + 64, i < 6 ? 340 : 540); EngineHost.Step(30); }
    /// <summary>
    /// Level tile centres: column i % 5 gives x 171 + 235·column, tiles 0 to 4 sit at y 330 and 5
    /// to 9 at y 550; tile 6 is tapped at (406, 550). The steps let the grid slide.
    /// </summary>
    static void TapLevel(int i) { Tap(171 + 235 * (i % 5), i < 5 ? 330 : 550); EngineHost.Step(30); }
    /// <summary>
    /// Uses the last match because later draws lie on top; a null result shows the grid holding
    /// that tile is gone.
    /// </summary>
    static GUIDrawn Tile(float x, float y) => EngineHost.Drawn.LastOrDefault(d => d.Kind == "Texture" && d.Rect.width == 128 && d.Rect.Contains(new Vector2(x, y)));

    [Fact]
    public void MainMenuRowsSlideInThenTapOnNewGameSlidesOutAndStartsLevel0()
    {
        // Both start at 5, so reading 0 afterwards proves New Game overwrote them.
        PlayerPrefs.SetInt("resumeLevel", 5);
        PlayerPrefs.SetInt("NextLevel", 5);
        ColMenu m = null;
        EngineHost.Build(() => m = AddMenu(new GameObject("HUD"), MainMenu, MainRows));
        EngineHost.Step();
        // One step in, the row is still off the right of the 1280 px screen.
        Assert.True(Label("NEW GAME").Rect.x > 1200);
        EngineHost.Step(30);
        Assert.Equal(448f, Label("NEW GAME").Rect.x, 0);
        // The achievements row is drawn under this label, not under the row string passed in.
        Assert.NotNull(Label("GOOGLE PLAY ACHIEVEMENTS"));
        TapRow(m, 1);
        // Five steps after the tap, nothing has loaded and the row is moving right again: the load
        // waits for the slide-out.
        EngineHost.Step(5);
        Assert.Empty(EngineHost.LevelRequests);
        Assert.True(Label("NEW GAME").Rect.x > 448);
        EngineHost.Step(30);
        Assert.Equal(new[] { "level0" }, EngineHost.LevelRequests);
        Assert.Equal(0, PlayerPrefs.GetInt("resumeLevel", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("NextLevel", -1));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, "level7", "resumeLevel", 7)]
    [InlineData(2, "level101", "NextLevel", 101)]
    [InlineData(3, "newMenuLevelSelect", null, 0)]
    [InlineData(4, "newMenuOptions", null, 0)]
    [InlineData(5, "newMenuControls", null, 0)]
    [InlineData(7, "newMenuCredits", null, 0)]
    [InlineData(8, "newMenu", "DLCUnlockedLevel", 20)]
    public void EachMainMenuRowRunsItsAction(int row, string scene, string key, int value)
    {
        // resumeLevel 7 is what the CONTINUE row (row 0) loads, as level7.
        PlayerPrefs.SetInt("resumeLevel", 7);
        var m = Menu(MainMenu, MainRows);
        TapRow(m, row);
        EngineHost.Step(30);
        Assert.Equal(new[] { scene }, EngineHost.LevelRequests);
        if (key != null) Assert.Equal(value, PlayerPrefs.GetInt(key));
        // Only UNLOCK ALL also raises UnlockedLevel, to 100, besides setting DLCUnlockedLevel to
        // 20 and reloading newMenu.
        if (row == 8) Assert.Equal(100, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void PressLeftOfTheRowsPicksNothing()
    {
        var m = Menu(MainMenu, MainRows);
        // x 300 lies left of the rows at rest, so the tap picks nothing and the menu stays.
        Tap(300, RowY(m, 1));
        EngineHost.Step(30);
        Assert.Empty(EngineHost.LevelRequests);
        Assert.NotNull(Label("NEW GAME"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AchievementsRowTriesALoginThenReloadsTheMenu(bool amazon)
    {
        // AmazonBuild selects the login path: when false there is one Social authentication try;
        // when true there is none and Sc.Calls records the Init call. Neither path shows an
        // overlay, and both reload newMenu.
        AchievementManager.AmazonBuild = amazon;
        var m = Menu(MainMenu, MainRows);
        TapRow(m, 6);
        EngineHost.Step(30);
        Assert.Equal("newMenu", Last);
        Assert.Equal(amazon ? 0 : 1, Social.authenticationTries);
        Assert.Equal(amazon, Sc.Calls.Contains("Init(False, True, False)"));
        Assert.Equal(0, Social.overlaysShown);
    }

    [Fact]
    public void JoypadUpAndDownStepTheRowAndOnlyJumpPicksIt()
    {
        EngineHost.SetJoysticks("pad");
        var m = Menu(MainMenu, MainRows);
        // Moving alone loads nothing; the four moves leave the selection on the row whose action
        // loads level0.
        Press("UP"); Press("UP"); Press("UP"); Press("DOWN");
        EngineHost.Step(30);
        Assert.Empty(EngineHost.LevelRequests);
        // Jump is held and not released, and the held press still yields a single load request.
        EngineHost.SetButton("Jump", true);
        EngineHost.Step(30);
        Assert.Equal(new[] { "level0" }, EngineHost.LevelRequests);
    }

    [Theory]
    [InlineData(MainMenu, null)]
    [InlineData(Options, "newMenu")]
    [InlineData(LevelSelect, "newMenu")]
    [InlineData(Pause, null)]
    public void Menu_EscapeQuitsTheMainMenuLeavesOtherMenusAndIsIgnoredWhenPaused(ColMenu.CurrentMenuName kind, string scene)
    {
        // LevelSelect needs the chapter rows and types; the other kinds reuse MainRows only as
        // text.
        if (kind == LevelSelect) Menu(kind, Chapters, ChapterTypes); else Menu(kind, MainRows);
        Escape();
        // Escape quits from MainMenu and loads nothing, leaves Options and LevelSelect for
        // newMenu, and is ignored by the Pause kind.
        Assert.Equal(scene, Last);
        Assert.Equal(kind == MainMenu, Application.isQuitting);
    }

    // Row 0 is the back row; a chapter tap reports chapter + 1, so one type more than chapters.
    static readonly ColMenu.MenuType[] ChapterTypes = Enumerable.Range(0, 13).Select(i => i == 0 ? ColMenu.MenuType.ReturnButton : ColMenu.MenuType.MultiOptionButton).ToArray();
    /// <summary>
    /// Traced cases: with UnlockedLevel 25, chapter 2 tile 4 loads level24 and tile 6 is locked;
    /// with DLCUnlockedLevel 3, chapter 10 tile 3 loads level104 and tile 4 is locked.
    /// </summary>
    [Theory]
    [InlineData(25, 0, 2, 6, 4, 24)]
    [InlineData(0, 3, 10, 4, 3, 104)]
    public void UnlockedLevelTileIsSavedAndLoadedWhileALockedOneDoesNothing(int unlocked, int dlc, int chapter, int locked, int tile, int level)
    {
        PlayerPrefs.SetInt("UnlockedLevel", unlocked);
        PlayerPrefs.SetInt("DLCUnlockedLevel", dlc);
        Menu(LevelSelect, Chapters, ChapterTypes);
        TapChapter(chapter);
        TapLevel(locked);
        Assert.Empty(EngineHost.LevelRequests);
        TapLevel(tile);
        Assert.Equal(new[] { "level" + level }, EngineHost.LevelRequests);
        // A tile pick stores the same level as both resumeLevel and NextLevel.
        Assert.Equal(level, PlayerPrefs.GetInt("resumeLevel"));
        Assert.Equal(level, PlayerPrefs.GetInt("NextLevel"));
    }

    /// <summary>
    /// Twelve RIGHT presses exceed a row, so the selection stops at the last unlocked tile: 34
    /// unlocked in chapter 2 ends at level29, while 92 unlocked in chapter 9 stops at level92.
    /// </summary>
    [Theory]
    [InlineData(5, 0, 0, "level5")]
    [InlineData(34, 0, 2, "level29")]
    [InlineData(92, 7, 9, "level92")]
    [InlineData(0, 3, 10, "level104")]
    public void PadRightStopsAtTheLastUnlockedTileAndJumpLoadsIt(int unlocked, int dlc, int chapter, string level)
    {
        PlayerPrefs.SetInt("UnlockedLevel", unlocked);
        PlayerPrefs.SetInt("DLCUnlockedLevel", dlc);
        EngineHost.SetJoysticks("pad");
        Menu(LevelSelect, Chapters, ChapterTypes);
        // The number of UP presses grows with the chapter index; the expected level depends on
        // landing on that chapter.
        for (int i = 0; i < chapter + 2; i++) Press("UP");
        for (int i = 0; i < 12; i++) Press("RIGHT");
        EngineHost.SetButton("Jump", true);
        EngineHost.Step(30);
        Assert.Equal(new[] { level }, EngineHost.LevelRequests);
    }

    [Fact]
    public void ChapterTilesFollowProgressLockedTapsDoNothingAndUnlockedChapterOpensItsLevels()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 25);
        PlayerPrefs.SetInt("DLCUnlockedLevel", 9);
        Menu(LevelSelect, Chapters, ChapterTypes);
        // Chapter tile centres are 73 + 201·(i % 6) + 64, so x 539 and 740 at y 340 are chapters 2
        // and 3, and x 941 and 1142 at y 540 are chapters 10 and 11. Alpha 1 marks unlocked and
        // 0.7 locked: UnlockedLevel 25 opens chapter 2 and DLCUnlockedLevel 9 opens chapter 10.
        Assert.Equal(1f, Tile(539, 340).Color.a);
        Assert.Equal(0.7f, Tile(740, 340).Color.a, 3);
        Assert.Equal(1f, Tile(941, 540).Color.a);
        Assert.Equal(0.7f, Tile(1142, 540).Color.a, 3);
        // Taps on locked chapters 3 and 11 leave the chapter grid in place.
        TapChapter(3);
        TapChapter(11);
        Assert.NotNull(Tile(539, 340));
        TapChapter(2);
        Assert.Null(Tile(539, 340));
        // Title format: index, dot, chapter name, then " - LEVEL SELECT".
        Assert.NotNull(Label("2. CHAPTER2 - LEVEL SELECT"));
        // Tile 4 (level 24) is fully opaque and tile 6 (level 26) is dimmed, matching
        // UnlockedLevel 25.
        Assert.Equal(1f, Tile(171 + 235 * 4, 330).Color.a);
        Assert.Equal(0.7f, Tile(171 + 235, 550).Color.a, 3);
        Assert.Empty(EngineHost.LevelRequests);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OddChapterCountTapsTheBottomRowWhereItIsDrawn()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 75);
        Menu(LevelSelect, Chapters.Take(11).ToArray(), ChapterTypes);
        // With 11 chapters, chapter 7 is still drawn in the bottom row at column 1 (x 338), where
        // TapChapter taps it; its tile 4 is level74.
        Assert.NotNull(Tile(73 + 201 + 64, 540));
        TapChapter(7);
        TapLevel(4);
        Assert.Equal(new[] { "level74" }, EngineHost.LevelRequests);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void EscapeOrTheBackTileOnTheLevelGridSlidesBackToTheChapters(bool escape)
    {
        PlayerPrefs.SetInt("UnlockedLevel", 25);
        Menu(LevelSelect, Chapters, ChapterTypes);
        TapChapter(2);
        // (150, 200) is where the back tile sits on both grids.
        if (escape) Escape(); else Tap(150, 200);
        EngineHost.Step(30);
        Assert.NotNull(Tile(539, 340));
        Assert.Empty(EngineHost.LevelRequests);
    }

    [Fact]
    public void BackTileOnTheChapterGridReturnsToTheMainMenu()
    {
        Menu(LevelSelect, Chapters, ChapterTypes);
        Tap(150, 200);
        EngineHost.Step(30);
        // On the chapter grid, the back tile loads the main menu instead of sliding.
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
    }

    [Fact]
    public void OptionsSliderOpensAtStoredVolumeStoresTouchAndBackRowReturns()
    {
        PlayerPrefs.SetFloat("FXVolume", 0.3f);
        var m = Menu(Options, OptionRows, B, S, S, S);
        TapRow(m, 2);
        // The label shows 100 minus the stored percent: 0.3 is shown as "70", and the tap that
        // stores 0.5 shows "50".
        Assert.NotNull(Label("70"));
        // Taps land 10 px below the row position that opened the slider.
        Tap(320, RowY(m, 2) + 10);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("FXVolume"), 3);
        Assert.NotNull(Label("50"));
        TapRow(m, 0);
        EngineHost.Step(30);
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
        // The value stays stored after the menu is left.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("FXVolume"), 3);
    }

    [Theory]
    [InlineData(1, 140, "VOVolume", 1f)]
    [InlineData(3, 500, "MusicVolume", 0f)]
    public void SliderSnapsItsOuterFivePercentToTheEnds(int row, float x, string key, float stored)
    {
        PlayerPrefs.SetFloat(key, 0.5f);
        var m = Menu(Options, OptionRows, B, S, S, S);
        TapRow(m, row);
        Tap(x, RowY(m, row) + 10);
        Assert.Equal(stored, PlayerPrefs.GetFloat(key), 3);
    }

    [Fact]
    public void JoypadOpensTheSliderAndRightStepsItUpToNinetyNine()
    {
        EngineHost.SetJoysticks("pad");
        PlayerPrefs.SetFloat("VOVolume", 0.5f);
        Menu(Options, OptionRows, B, S, S, S);
        // Two UPs reach VOICE and open its slider, shown as "50".
        Press("UP"); Press("UP");
        Assert.NotNull(Label("50"));
        EngineHost.SetButton("RIGHT", true);
        // Holding RIGHT lowers the stored value by about 0.01 a step, from 0.5 to 0.45 in six
        // steps. It stops at 0.01, shown as 99.
        EngineHost.Step(6);
        Assert.Equal(0.45f, PlayerPrefs.GetFloat("VOVolume"), 3);
        EngineHost.Step(100);
        Assert.Equal(0.01f, PlayerPrefs.GetFloat("VOVolume"), 3);
    }

    static float MarkerY() => EngineHost.Drawn.Single(d => d.Texture?.name == "Arrow_Small").Rect.y;

    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(2, 0, 1)]
    public void ControlsRowStoresSchemeAtOnceMovesMarkerAndReturnsAfterHalfASecond(int row, int before, int after)
    {
        PlayerPrefs.SetInt("TouchControlType", before);
        var m = Menu(Controls, new[] { "BACK", "ANALOGUE", "DIGITAL" });
        // TouchControlType 1 puts the marker on DIGITAL (row 2) and 0 puts it on ANALOGUE (row 1);
        // 3 - row picks the row other than the one about to be tapped.
        Assert.Equal(m.YMenuOffset + 45 * (3 - row) + 2, MarkerY(), 1);
        TapRow(m, row);
        EngineHost.Step(20);
        // The scheme is stored within 20 steps, and Joypad.TouchControlOption follows it (true for
        // 1).
        Assert.Equal(after, PlayerPrefs.GetInt("TouchControlType"));
        Assert.Equal(after == 1, Joypad.TouchControlOption);
        Assert.Equal(m.YMenuOffset + 45 * row + 2, MarkerY(), 1);
        // BACK still rests at 640, so the rows have not started leaving; the load comes only after
        // the further 40 steps.
        Assert.Equal(640f, Label("BACK").Rect.x, 0);
        EngineHost.Step(40);
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
    }

    [Theory]
    [InlineData("PC")]
    [InlineData("samsung Nexus 10")]
    public void CreditsRiseEachGuiPassAndTheirEndLoadsTheMainMenu(string device)
    {
        EngineHost.SetDeviceModel(device);
        Menu(Credits, new[] { "BACK" });
        float y = Label("HOLLY").Rect.y;
        EngineHost.Step(10);
        // The credits label rises one unit per step on both device models.
        Assert.Equal(y - 10, Label("HOLLY").Rect.y);
        // StepUntil allows up to 20000 steps for the credits to end on their own.
        Assert.True(EngineHost.StepUntil(() => EngineHost.LevelRequests.Count > 0, 20000));
        Assert.Equal("newMenu", Last);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CreditsBackRowLeavesBeforeTheEnd()
    {
        var m = Menu(Credits, new[] { "BACK" });
        TapRow(m, 0, 1050);
        EngineHost.Step(30);
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
    }

    // The example's level 0 with the pause button's icon.
    static void Level()
    {
        Scenes.Level0();
        // Only PauseIcon's material texture is read later, by Icon, to check the pause and play
        // swap.
        var icon = Make("PauseIcon", Vector3.zero, Vector3.one, typeof(MeshRenderer), typeof(PauseButton));
        icon.renderer.sharedMaterial = new Material("icon");
    }

    // Loads "level3" (NextLevel 3) and waits out its fade-in.
    static ColMenu PlayLevel()
    {
        PlayerPrefs.SetInt("NextLevel", 3);
        EngineHost.Register("level3", Level);
        EngineHost.Load("level3");
        // 4.2 seconds covers the fade-in; at 1 second a pause tap is still ignored.
        EngineHost.Seconds(4.2f);
        // The level's ColMenu is the pause menu whose rows the pause tests tap.
        return (ColMenu)Object.FindObjectOfType(typeof(ColMenu));
    }

    /// <summary>
    /// Taps the centre of GuiController.PButton as computed by Mid.
    /// </summary>
    static void TapPauseButton() => Tap(Mid(GuiController.PButton).x, Mid(GuiController.PButton).y);
    static Texture Icon => GameObject.Find("PauseIcon").renderer.sharedMaterial.mainTexture;

    [Fact]
    public void PauseMenuIsHiddenUntilPausedSlidesInAndResumeHidesIt()
    {
        var m = PlayLevel();
        Assert.Null(Label("RESUME"));
        TapPauseButton();
        // Time stops on the tap itself, before the menu slides in.
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Step(30);
        Assert.Equal(640f, Label("RESUME").Rect.x, 0);
        Assert.True(AudioListener.pause);
        // Row 0 resumes: time scale, hidden rows and audio are all restored within 30 steps.
        TapRow(m, 0);
        EngineHost.Step(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Label("RESUME"));
        Assert.False(AudioListener.pause);
        Assert.Empty(EngineHost.LevelRequests);
        Assert.Empty(EngineHost.Errors);
    }

    static ColMenu Paused()
    {
        var m = PlayLevel();
        TapPauseButton();
        EngineHost.Step(30);
        return m;
    }

    [Fact]
    public void SwitchControlsRowTogglesTheSchemeAndResumes()
    {
        PlayerPrefs.SetInt("TouchControlType", 1);
        var m = Paused();
        // Row 4 toggles TouchControlType from 1 to 0 and also resumes.
        TapRow(m, 4);
        EngineHost.Step(30);
        Assert.Equal(0, PlayerPrefs.GetInt("TouchControlType"));
        Assert.False(Joypad.TouchControlOption);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Label("RESUME"));
    }

    [Fact]
    public void RestartRowFadesOutThenReloadsTheLevelOnce()
    {
        var m = Paused();
        TapRow(m, 5);
        // "Fadeout" must be logged within 60 steps, and ten steps later nothing is loaded yet; the
        // reload waits for the fade.
        Assert.True(EngineHost.StepUntil(() => Debug.messages.Contains("Fadeout"), 60));
        EngineHost.Step(10);
        Assert.Empty(EngineHost.LevelRequests);
        EngineHost.Step(30);
        Assert.Equal(new[] { "level3" }, EngineHost.LevelRequests);
        // After the reload a different ColMenu instance is found, so the level was rebuilt.
        Assert.NotSame(m, (ColMenu)Object.FindObjectOfType(typeof(ColMenu)));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void QuitRowSavesTheLevelAsResumePointAndLoadsTheMenu()
    {
        var m = Paused();
        // resumeLevel is cleared after pausing, so the 3 read afterwards can only come from the
        // quit row.
        PlayerPrefs.SetInt("resumeLevel", 0);
        TapRow(m, 6);
        EngineHost.Step(30);
        Assert.Equal(new[] { "newMenu" }, EngineHost.LevelRequests);
        Assert.Equal(3, PlayerPrefs.GetInt("resumeLevel"));
        // Quitting restores the time scale to 1 before the menu loads.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseSliderStoresItsVolume()
    {
        var m = Paused();
        TapRow(m, 3);
        Tap(409.6f + 76.8f, RowY(m, 3) + 10);
        // Row 3 of the pause menu is the MusicVolume slider.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"), 2);
    }

    [Fact]
    public void PauseButtonTogglesPauseAndItsIcon()
    {
        PlayLevel();
        Assert.Same(GuiController.PauseIconTex, Icon);
        Assert.Contains(EngineHost.Drawn, d => d.Texture == GuiController.PauseIconTex);
        TapPauseButton();
        Assert.True(ColMenu.IsPaused);
        // While paused, the icon material and the drawn button both switch to
        // GuiController.PlayButton.
        Assert.Same(GuiController.PlayButton, Icon);
        Assert.Contains(EngineHost.Drawn, d => d.Texture == GuiController.PlayButton);
        EngineHost.Step(30);
        TapPauseButton();
        EngineHost.Step(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(GuiController.PauseIconTex, Icon);
        Assert.Null(Label("RESUME"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void JoypadPauseButtonOrEscapePausesAndResumes(bool escape)
    {
        EngineHost.SetJoysticks("pad");
        PlayLevel();
        // The joypad Pause button and Escape each toggle pause the same way.
        if (escape) Escape(); else Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Step(30);
        Assert.NotNull(Label("RESUME"));
        if (escape) Escape(); else Press("Pause");
        EngineHost.Step(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Label("RESUME"));
        Assert.Empty(EngineHost.LevelRequests);
    }

    [Fact]
    public void PauseButtonIsIgnoredWhileTheLevelFadesIn()
    {
        EngineHost.Register("level3", Level);
        EngineHost.Load("level3");
        EngineHost.Seconds(1);
        TapPauseButton();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ColMenu.IsPaused);
    }

    [Fact]
    public void PopupMenuLaunchStopsTimeAndExitRestartsIt()
    {
        popupMenu popup = null;
        EngineHost.Build(() => popup = Make("Popup", Vector3.zero, Vector3.one, typeof(popupMenu)).GetComponent<popupMenu>());
        // launchPopUp and exitPopUp are called directly; five steps are allowed before each
        // time-scale check.
        popup.launchPopUp();
        EngineHost.Step(5);
        Assert.Equal(0f, Time.timeScale);
        popup.exitPopUp();
        EngineHost.Step(5);
        Assert.Equal(1f, Time.timeScale);
    }
}
