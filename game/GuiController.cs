/*
 * Draws the level's immediate-mode UI and handles its pause input. It shows timed captions that
 * widen to reveal their text and then narrow away, a grain overlay, the pause and play icon, touch
 * controls, and character buttons on both screen edges. Over everything it draws a full-screen
 * blackout and a centred loading image, which fade in on entry and out through fadeOut. Awake
 * loads textures, builds a separate UI camera and resets font styles and button scales.
 * FixedUpdate advances the fade-in and the subtitle and voice queue, and OnGUI draws everything on
 * each GUI event. Pause state is shared with ColMenu through static flags, and captions live in
 * parallel Arrays that must stay index-aligned.
 */
using UnityEngine;
using System;
using System.IO;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GuiController : MonoBehaviour
{
    // Script Filepath
    public string filePath = "/Users/example-user/Projects/FontLocations-LEVEL";
    /// <summary>
    /// When true, FixedUpdate does nothing and OnGUI returns right after restoring full GUI alpha,
    /// so nothing from this component is drawn.
    /// </summary>
    public bool killThisShit;

    // Text
    public GUIStyle[] fonts = new GUIStyle[2];

    /// <summary>
    /// Caption reveal rate in pixels of width per second, applied only on Repaint events. For
    /// example, a 150-pixel caption at 200 is fully shown after 0.75 s.
    /// </summary>
    public float growSpeed = 200;
    /// <summary>
    /// Caption hide rate in pixels per second. At 600, a 150-pixel caption disappears in 0.25 s
    /// once its lifespan ends.
    /// </summary>
    public float shrinkSpeed = 600;
    public GameObject cameraObject;
    /// <summary>
    /// When true, Awake starts the blackout fully opaque so FixedUpdate can fade it away. When
    /// false, it starts transparent.
    /// </summary>
    public bool shouldFadeIn = true;


    public Texture blackoutTexture;
    private Texture loadingTexture;
    public Texture noiseOverlayTexture;
    public Texture characterTexture;
    public Texture arrowTexture;
    private Texture HorizArrowTex;
    public Texture tutorialTexture;
    /// <summary>
    /// When non-zero, OnGUI draws tutorialTexture this many pixels wide and 20 pixels tall, 10
    /// pixels in from the top-right corner.
    /// </summary>
    public int tutorialWidth;

    /// <summary>
    /// Gates pause handling, the pause icon, the joypad drawing and the character buttons in OnGUI.
    /// </summary>
    public bool isGameplay;

    public Texture blankModeTexture;
    public Texture JumpButtonTex;
    public GameObject PauseIcon;

    // Text arrays for functionality
    public Array GuiTextString = new Array();
    /// <summary>
    /// These Arrays hold one caption per index: Triggered is Time.time at spawn, Delay and LifeSpan
    /// are in seconds, CurrentWidth is the revealed pixel width, and a non-zero Infinite keeps the
    /// caption growing forever. spawnText appends and OnGUI removes at the same index, so their
    /// lengths must match.
    /// </summary>
    public Array GuiTextFont = new Array();
    public Array GuiTextLocation = new Array();
    public Array GuiTextTriggered = new Array();
    public Array GuiTextDelay = new Array();
    public Array GuiTextLifeSpan = new Array();
    public Array GuiTextCurrentWidth = new Array();
    public Array GuiTextInfinite = new Array();
    public Array GuiTextXMove = new Array();
    public Array GuiTextYMove = new Array();
    public Array GuiTextAlign = new Array();

    // for blackouts
    bool shouldBeClear = true;
    /// <summary>
    /// Only the alpha channel is changed after construction: by Awake, by the FixedUpdate fade-in
    /// and by fadeOut's tween. OnGUI uses this colour to tint the full-screen blackout.
    /// </summary>
    Color blackoutColor = new Vector4(1, 1, 1, 1);
    /// <summary>
    /// Static, so these keep their values across scene loads. Awake resets loadColor's alpha from
    /// this flag and shouldFadeIn.
    /// </summary>
    static public bool shouldShowLoadingTexture = true;
    static public Color loadColor = Color.white;

    /// <summary>
    /// One entry per character index, filled with nine zeros by Main. The indices that OnGUI reads
    /// must stay within what Main pushed.
    /// </summary>
    Array IconScales = new Array();

    /// <summary>
    /// Length in seconds of the clip at the head of the voice queue. updateSubtitle uses it to
    /// decide when to pop the head.
    /// </summary>
    public float currentSubtitleDuration;

    //Keeping track of subtitles
    public Array subtitleQueueList = new Array();
    /// <summary>
    /// Paired with subtitleQueueList by index. Each entry must be a GameObject carrying an
    /// AudioSource with a clip.
    /// </summary>
    Array VOQueueList = new Array();

    //Keep reference of gameController scripts
    gameController GC;

    /// <summary>
    /// Zero means the head of the subtitle queue has not started yet. Any other value is the time
    /// elapsed since it started.
    /// </summary>
    public float subtitleTimer;
    public float musicVolume = 1f;
    public float musicVolumeCommentary = 1f;

    // Global Class Vars

	Vector2 DigitalJoypadCentre = new Vector2( 149, 605 );
	/// <summary>
	/// The digital pad centre and distance are in unscaled units and are multiplied by
	/// Globals.ScalerX/ScalerY before use.
	/// </summary>
	float DigitalJoypadDist = 16;
	float DigitalJoypadScale = 100;

    /// <summary>
    /// Static, so other code can reach the orthographic UI camera that Awake creates.
    /// </summary>
    public static Camera UICam;

    /// <summary>
    /// Hit rectangles for the character buttons, rebuilt in OnGUI, indexed by character number.
    /// </summary>
    public static Rect[] CharacterButtons;
    /// <summary>
    /// The fraction of a button's size that is pushed off the screen edge. Each value starts at 0.5
    /// and slides toward 0 or 1 for the selected character; the BASE array keeps the starting
    /// values.
    /// </summary>
    public static float[] CharButtonOffsets;
    public static float[] CharButtonOffsetsBASE;

    public GameObject CamObj;

    // Font Helpers
    public bool WriteFontFiles = false;

    /// <summary>
    /// Awake overwrites these limits, so the initialisers here do not take effect once a scene
    /// starts.
    /// </summary>
    public static float MinScaleJump = 0.7f;
    public static float MaxScaleJump = 1.2f;
    public static float MinScaleLeftRight = 0.7f;
    public static float MaxScaleLeftRight = 0.9f;

    public Texture DirectionArrow,
                   JumpButton,
                   AnalogueControlDiamond,
                   JumpButtonLarge;

    public static Texture PlayButton, PauseIconTex;

    /// <summary>
    /// Draw scales of the digital touch buttons, read by DrawJoypadArrows. At 0.7, a button is
    /// drawn at 70% of half its texture size and kept centred on its unscaled spot.
    /// </summary>
    public static float JumpButtonScale = 0.7f,
                        LeftButtonScale = 0.7f,
                        RightButtonScale = 0.7f;

    /// <summary>
    /// Boxed copies of the starting scales that Awake records.
    /// </summary>
    public object InitialJumpButtonScale,
                  InitialLeftButtonScale,
                  InitialRightButtonScale;

    /// <summary>
    /// A positive-infinity x places anything DrawJoypadArrows draws from this origin off-screen.
    /// </summary>
    public static Vector2 InitialJoypad = new Vector2( Mathf.Infinity, 0 );

    /// <summary>
    /// Set on every pause toggle to block repeats. Only TestPause clears it, and only on a call
    /// where no touches are down.
    /// </summary>
    public static bool PauseDebounce = false;
    /// <summary>
    /// Mirrors ColMenu.CPauseButtonState: false while running, true while paused. FixedUpdate
    /// copies it on every step.
    /// </summary>
    public static bool PauseButtonState = false;
    /// <summary>
    /// Pause-button rectangle in GUI coordinates. TestPause computes it and OnGUI draws the icon
    /// inside it.
    /// </summary>
    public static Rect PButton;

    /// <summary>
    /// True while the FixedUpdate fade-in is still lowering the blackout. OnGUI skips TestPause
    /// during that time.
    /// </summary>
    public bool PikeyFade = false;
    /// <summary>
    /// Draw scale of the analogue jump-press animation, which runs from 1.0 up past 1.1 and back to
    /// 1.0.
    /// </summary>
    public float JumpButtonScaleAnalogue = 0.5f;
    public static bool JumpButtonAnimPlaying = false;
    public static int JumpButtonAnimDirection = 1;
    public static bool JumpButtonAnimDebounce = false;
    public int Steps = 0;

    /// <summary>
    /// False while any caption is inside its display window, and true once a caption is removed or
    /// none remain. OnGUI draws character buttons only when this is true.
    /// </summary>
    public bool CanDisplayCharacterChoice = false;

    public gameController GameCont;

    float alpha = 255f;

    /// <summary>
    /// Boxed bool, true between SetFading and ResetFading.
    /// </summary>
    public static object Fading;

    // Awake is called before any object in the scene is initialised
    public void Awake()
    {
        // A scene can be loaded while timeScale is still 0 from a pause, so it is set back to
        // normal here.
        Time.timeScale = 1;
        HorizArrowTex = Resources.Load("arrowHorizontal") as Texture;
        JumpButtonTex = Resources.Load("JumpButton") as Texture;

        DirectionArrow = Resources.Load("ControlTextures/directional_button") as Texture;
        JumpButton = Resources.Load("ControlTextures/jump_button") as Texture;
        AnalogueControlDiamond = Resources.Load("ControlTextures/analogue_control_dimond") as Texture;
        JumpButtonLarge = Resources.Load("ControlTextures/jump_button_large") as Texture;

        PlayButton = Resources.Load("ControlTextures/play_button") as Texture;
        PauseIconTex = Resources.Load("ControlTextures/pause_button") as Texture;

        // Screens wider than Globals.iPadScreenX get the higher-resolution loading image.
        if( Screen.width > Globals.iPadScreenX )
            loadingTexture = Resources.Load("loading_retina") as Texture;
        else
            loadingTexture = Resources.Load("loading_normal") as Texture;

        // This camera clears only depth, so it draws over the main camera's skybox-cleared image.
        // Its 10-unit orthographic size fixes the scale of UI objects on layer 30.
        CamObj = new GameObject( "UICam" );
        CamObj.transform.position = Vector3.zero;
        UICam = (  Camera  )CamObj.AddComponent( typeof(Camera) );
        UICam.orthographic = true;
        UICam.orthographicSize = 10;
        UICam.clearFlags = CameraClearFlags.Depth;
        Camera.main.clearFlags = CameraClearFlags.Skybox;

        // Layer 30 is split off: the UI camera renders only that layer and the main camera renders
        // every layer except it.
        UICam.cullingMask = 1 << 30;
        Camera.main.cullingMask = ~(1 << 30);

        UICam.rect = new Rect( 0, 0, 1, 1 );

        Vector3 camPos = UICam.transform.position;

        camPos.x = 12.8f;
        camPos.y = 9.4f;
        camPos.z = 10;
        UICam.transform.position = camPos;

        // GC is found anywhere in the scene, while GameCont at the end of Awake is read only from
        // this GameObject, so the two can refer to different objects or be null independently.
        GC = (  gameController  )FindObjectOfType( typeof(gameController) );

        // Reset fonts to default - useful when going back to level where font will be different
        for( int i=0; i<fonts.Length; i++ )
        {
            // Styles are shared assets, so values left over from another level would persist. A
            // size of 0 makes the style use the font's own size.
            fonts[ i ].fontSize = 0;
            fonts[ i ].richText = false;
            fonts[ i ].fontStyle = FontStyle.Normal;
            fonts[ i ].stretchWidth = false;
            fonts[ i ].stretchHeight = false;
        }

        // An opaque start lets FixedUpdate fade the scene in. Without the fade, the blackout
        // starts fully transparent.
        if( shouldFadeIn == true )
            blackoutColor.a = 1;
        else
            blackoutColor.a = 0;
        // The loading image shows only when both the fade-in and the static loading flag are on.
        if( shouldShowLoadingTexture == true && shouldFadeIn == true )
            loadColor.a = 1;
        else
            loadColor.a = 0;

        // Buttons are built only for more than one character. Otherwise the static arrays keep
        // whatever an earlier scene left in them.
        if (GC != null && GC.charList.Length > 1)
        {
            // build array for available char buttons
            CharacterButtons = new Rect[ GC.charList.Length ];
            CharButtonOffsets = new float[GC.charList.Length];
            CharButtonOffsetsBASE = new float[GC.charList.Length];
            for( int u=0; u<GC.charList.Length; u++ )
            {
                // Both branches give 0.5, so every button starts half hidden. For an even index x
                // is -charSize/2, and for an odd index x is Screen.width - charSize/2.
                if( u % 2 == 0 )
                    CharButtonOffsets[ u ] = 0.5f;
                else
                    CharButtonOffsets[ u ] = 0.5f;
                CharButtonOffsetsBASE[u] = CharButtonOffsets[u];
            }
        }

        // Debug
        if( WriteFontFiles == true )
            if( PlayerPrefs.GetInt("SkipSystem", -1) == -1 || PlayerPrefs.GetInt("SkipSystem") > 107 )
            {
                // Debug cycle driven by the SkipSystem PlayerPrefs counter. A missing counter, or
                // one above 107, resets to 0 and loads level 0 without writing anything.
                // Otherwise, with the counter at 5 for example, it writes a file ending in 5.txt,
                // sets the counter to 6 and loads level 6.
                PlayerPrefs.SetInt("SkipSystem", 0);
                Debug.Log( "Loading Level " + PlayerPrefs.GetInt("SkipSystem") );
                Application.LoadLevel( PlayerPrefs.GetInt("SkipSystem") );
            }
            else
            {
                WriteFontNameFile( filePath );
                PlayerPrefs.SetInt("SkipSystem", PlayerPrefs.GetInt("SkipSystem")+1);
                Debug.Log( "Loading Level " + PlayerPrefs.GetInt("SkipSystem") );
                Application.LoadLevel( PlayerPrefs.GetInt("SkipSystem") );
            }

        // Wide screens swap every style's font for its high-resolution variant.
        if( Screen.width > Globals.iPadScreenX )
            RetinaReplaceFonts();

        // Each assignment sets the static scale and its boxed starting copy to the same 0.7.
        InitialJumpButtonScale = JumpButtonScale = 0.7f;
        InitialLeftButtonScale = LeftButtonScale = 0.7f;
        InitialRightButtonScale = RightButtonScale = 0.7f;

        // The joypad scale limits are set to 0.7 to 1 for jump and 0.7 to 1.1 for left and right.
        MinScaleJump = 0.7f;
        MaxScaleJump = 1f;
        MinScaleLeftRight = 0.7f;
        MaxScaleLeftRight = 1.1f;

        GameCont = this.gameObject.GetComponent(typeof(gameController)) as gameController;
    }

    /// <summary>
    /// For each style that has a font, in this component, in any textController and in any
    /// newCredits, loads the resource named "RetinaFonts/" plus the font name plus "_R" and assigns
    /// it. Resources.Load returns null when no such resource exists, and that null is assigned as
    /// the font.
    /// </summary>
    public void RetinaReplaceFonts()
    {
        foreach (GUIStyle font in fonts)
            if( font.font != null ) {
                Font replacement = (  Font  )Resources.Load("RetinaFonts/"+font.font.name+"_R");
                font.font = replacement;
            }

        textController textCont = FindObjectOfType(typeof(textController)) as textController;
        if( textCont != null )
            foreach (GUIStyle font in textCont.fonts)
                if( font.font != null ) {
                    Font replacement = (  Font  )Resources.Load("RetinaFonts/"+font.font.name+"_R");
                    font.font = replacement;
                }

        newCredits newCred = FindObjectOfType(typeof(newCredits)) as newCredits;
        if( newCred != null )
            foreach (GUIStyle font in newCred.fonts)
                if( font.font != null ) {
                    Font replacement = (  Font  )Resources.Load("RetinaFonts/"+font.font.name+"_R");
                    font.font = replacement;
                }
    }

    /// <summary>
    /// Creates or overwrites a text file named filepath plus the SkipSystem counter plus ".txt". It
    /// writes one line per font-bearing style, tagged with its source component, then a dashed
    /// separator.
    /// </summary>
    public void WriteFontNameFile( string filepath )
    {
        StreamWriter outputFile = new StreamWriter( filepath + PlayerPrefs.GetInt("SkipSystem") + ".txt" );

        GUIStyle[] styles = fonts;
        if( styles.Length > 0 )
            for( int i=0; i<styles.Length; i++ )
                if( styles[i].font != null )
                    outputFile.WriteLine("    Font = "+styles[i].font.name+"; Font Size = "+styles[i].fontSize+"; GUIController");

        textController textCont = FindObjectOfType(typeof(textController)) as textController;
        if( textCont != null )
            foreach (GUIStyle font in textCont.fonts)
                if( font.font != null )
                    outputFile.WriteLine("    Font = "+font.font.name+"; Font Size = "+font.fontSize+"; TextController");

        newCredits newCred = FindObjectOfType(typeof(newCredits)) as newCredits;
        if( newCred != null )
            foreach (GUIStyle font in newCred.fonts)
                if( font.font != null )
                    outputFile.WriteLine("    Font = "+font.font.name+"; Font Size = "+font.fontSize+"; newCredits");

        outputFile.WriteLine("---------------------");
        outputFile.Flush();
        outputFile.Close();
    }

    /// <summary>
    /// The Escape key, which is also the Android back button, toggles pause the same way the touch
    /// and pad paths in TestPause do. Pausing stops time and sets ColMenu.IsPaused; resuming
    /// restores time, sets Exiting and clears ChosenOption to -1. Because only TestPause clears
    /// PauseDebounce, a second press takes effect only after TestPause has run with no touches
    /// down.
    /// </summary>
    public void AndroidBackButtonSupport()
    {
        if( Input.GetKeyDown(KeyCode.Escape) && !PauseDebounce )
        {
            if( !PauseButtonState )
            {
                Time.timeScale = 0;
                ColMenu.IsPaused = true;
            } else {
                Time.timeScale = 1;
                ColMenu.Exiting = true;
                ColMenu.ChosenOption = -1;
            }

            PauseDebounce = true;

            ColMenu.CPauseButtonState = !ColMenu.CPauseButtonState;
            PauseButtonState = ColMenu.CPauseButtonState;
        }
    }

    public bool TestPause()
    {
        // Pause input is ignored outside gameplay, while the loading image is still above 0.1
        // alpha, and while ColMenu is in a pause transition.
        if( isGameplay == false || loadColor.a > 0.1f || ColMenu.TransitioningPause == true )
            return false;

        // The rectangle sits near the top-right corner, sized from the pause texture by
        // Globals.PlayPauseButtonScaler and the screen scalers.
        PButton = new Rect( Screen.width - (PauseIconTex.width/4+15)*Globals.ScalerX,
                                  (PauseIconTex.height/4+5)*Globals.ScalerY -
                                  50*Globals.ScalerY,
                                  PauseIconTex.width/Globals.PlayPauseButtonScaler*Globals.ScalerX,
                                  (PauseIconTex.height/Globals.PlayPauseButtonScaler-3)*Globals.ScalerY);

        if( Input.touchCount > 0 )
        {
            for ( int i=0; i<Input.touchCount; i++ )
            {
                Vector3 TouchPos = Input.touches[i].position;
                // Touch positions count y from the bottom of the screen and GUI rectangles count
                // it from the top, so y is flipped before the hit test.
                TouchPos.y = Screen.height - TouchPos.y;

                if( PButton.Contains( TouchPos ) && PauseDebounce == false )
                {
                    if( !PauseButtonState )
                    {
                        Time.timeScale = 0;
                        ColMenu.IsPaused = true;
                    } else {
                        Time.timeScale = 1;
                        ColMenu.Exiting = true;

                        ColMenu.ChosenOption = -1;
                    }

                    PauseDebounce = true;

                    ColMenu.CPauseButtonState = !ColMenu.CPauseButtonState;
                    PauseButtonState = ColMenu.CPauseButtonState;
                    // Returns on the first touch that toggles pause, so several touches on the
                    // button toggle it only once.
                    return true;
                }
            }
        }
        else
            PauseDebounce = false;

        // A joypad's Pause button toggles pause in the same way, still subject to the same
        // debounce.
        if( Joypad.Connected == true )
        {
            if( (Input.GetButtonDown("Pause")) && PauseDebounce == false )
            {
                if( !PauseButtonState )
                {
                    Time.timeScale = 0;
                    ColMenu.IsPaused = true;
                } else {
                    Time.timeScale = 1;
                    ColMenu.Exiting = true;

                    ColMenu.ChosenOption = -1;
                }

                PauseDebounce = true;

                ColMenu.CPauseButtonState = !ColMenu.CPauseButtonState;
                PauseButtonState = ColMenu.CPauseButtonState;
                return true;
            }
        }
		
        return false;
    }

    /// <summary>
    /// Runs at the fixed rate. The blackout loses 0.005 alpha per step, so from 1 it takes 200
    /// steps (4 s at a 0.02 s step). The loading image loses 0.05 per step and is gone after 20
    /// steps. Once fadeOut clears shouldBeClear, this fade stops.
    /// </summary>
    public void FixedUpdate()
    {
        if( killThisShit == true ) return;

        updateSubtitle();

        PauseButtonState = ColMenu.CPauseButtonState;

        if( shouldBeClear == true && blackoutColor.a > 0 ) {
            PikeyFade = true;
            blackoutColor.a -= .005f;
            if( shouldShowLoadingTexture == true && loadColor.a > 0 )
                loadColor.a -= .05f;
        }
        else
            PikeyFade = false;
    }

    /// <summary>
    /// Appends one caption to the parallel Arrays. Its trigger time is Time.time and its width
    /// starts at 0, so nothing shows until OnGUI widens it after the delay. fontNo must index
    /// fonts, textString must be a string, and align is used only here.
    /// </summary>
    public  void spawnText( object textString, object fontNo, float locationX, object locationY, object delayTime, object lifeSpan, object infinite, object xMove, object yMove, object align )
    {
        GuiTextString.Push( textString );
        GuiTextFont.Push( fontNo );
        GuiTextTriggered.Push( Time.time );
        GuiTextDelay.Push( delayTime );
        GuiTextLifeSpan.Push( lifeSpan );
        GuiTextCurrentWidth.Push( 0 );
        GuiTextInfinite.Push( infinite );
        GuiTextXMove.Push( xMove );
        GuiTextYMove.Push( yMove );

        // need to set width and height as zero if aligning right as otherwise width and height is unedeterminlabe at spawn time and for right aligned cant move it once you do know them:
        string guiTextString = (  string  )textString;
        GUIContent textContent = new GUIContent( guiTextString );
        GUIStyle currentStyle = fonts[ Convert.ToInt32( fontNo ) ];
        Vector2 textSize = currentStyle.CalcSize( textContent );
        // A right-aligned caption's x is moved left by its full text width, measured now, because
        // the width is unknown later when the caption is drawn clipped. For example, x 800 with a
        // text 120 pixels wide gives 680.
        if( "right".Equals( align ) )
            GuiTextLocation.Push( new Vector2(locationX - textSize[0],Convert.ToSingle(locationY)));
        else
            GuiTextLocation.Push( new Vector2(locationX,Convert.ToSingle(locationY)));

    }

    /// <summary>
    /// Replaces every caption Array, GuiTextAlign included, with an empty one, so all captions
    /// vanish at once.
    /// </summary>
    public  void clearText( object delayTime )
    {
        GuiTextString = new Array();
        GuiTextFont = new Array();
        GuiTextLocation = new Array();
        GuiTextTriggered = new Array();
        GuiTextDelay = new Array();
        GuiTextLifeSpan = new Array();
        GuiTextCurrentWidth = new Array();
        GuiTextInfinite = new Array();
        GuiTextXMove = new Array();
        GuiTextYMove = new Array();
        GuiTextAlign = new Array();
    }

    public void DrawJoypadArrows()
    {
        // Digital mode draws left and right arrows around a fixed pad centre plus a jump button,
        // and sets the Joypad hit regions. The GUI depth and colour are restored afterwards.
        if( Joypad.TouchControlOption == true )
        {
            int lastDepth = GUI.depth;
            Color lastColor = GUI.color;
            GUI.color = Color.white;

            GUI.depth = -10;

            // if dpad onscreen - draw arrows
            Vector2 TempPos = DigitalJoypadCentre;
            Rect positionR;
            Rect positionL;
            Rect positionJ;
            TempPos.x *= Globals.ScalerX;
            TempPos.y *= Globals.ScalerY;
            float w = (DirectionArrow.width/2)*Globals.ScalerX;
            float h = (DirectionArrow.height/2)*Globals.ScalerX;
            // The term ((w*scale)-w)/2 keeps a scaled button centred on its unscaled spot. With w
            // 100 and scale 0.7 it is -15, shifting the narrower button 15 pixels inward.
            float guiScalerX = Screen.width/1024.0f;
            // The left arrow has a negative width, which draws the same arrow texture mirrored.
            // That is why its centring term is added instead of subtracted.
            positionL = new Rect( TempPos.x + (((w*LeftButtonScale)-w)/2) + DigitalJoypadDist*Globals.ScalerX - 2*Globals.ScalerX,
                            TempPos.y - (((h*LeftButtonScale)-h)/2) + Globals.ScalerY,
                            -(w*LeftButtonScale),
                            (h*LeftButtonScale)-2*Globals.ScalerX );
            positionR = new Rect( TempPos.x - ((w*RightButtonScale)-w)/2 - DigitalJoypadDist*Globals.ScalerX + 3*Globals.ScalerX,
                            TempPos.y - (((h*RightButtonScale)-h)/2) + Globals.ScalerY,
                             w*RightButtonScale,
                            (h*RightButtonScale)-2*Globals.ScalerX );

            // Touch regions span the full height: left covers x from 0 to the scaled pad centre,
            // and right starts at that centre with the same width.
            Joypad.LeftButton = new Rect( 0,0,DigitalJoypadCentre.x*Globals.ScalerX,Screen.height );

            GUI.DrawTexture(positionL, DirectionArrow, ScaleMode.StretchToFill, true, 0);

            TempPos.x = DigitalJoypadCentre.x*Globals.ScalerX;

            Joypad.RightButton = new Rect( TempPos.x,0,TempPos.x,Screen.height );

            GUI.DrawTexture(positionR, DirectionArrow, ScaleMode.StretchToFill, true, 0);

            w = (JumpButton.width/2)*Globals.ScalerX;
            h = (JumpButton.height/2)*Globals.ScalerX;
            TempPos.x = Screen.width - (JumpButton.width/2*Globals.ScalerX);
            float offset = 0;
            float JumpButton_y = Screen.height - offset - JumpButton.height;

            positionJ = new Rect( TempPos.x - ((w*JumpButtonScale)-w)/2 - (21*Globals.ScalerX),
                        TempPos.y - (JumpButton.height/2)*Globals.ScalerY/Globals.JoypadScaleOffset - (((h*JumpButtonScale)-h)/2),
                        (JumpButton.width/2)*Globals.JoypadScale*JumpButtonScale,
                        (JumpButton.height/2)*Globals.JoypadScale*JumpButtonScale );

            GUI.DrawTexture(positionJ, JumpButton, ScaleMode.StretchToFill, true, 0);

            // The jump hit region starts 80 scaled pixels down and is twice the half-texture width
            // wide, centred on the jump button's x.
            Joypad.JumpButton = new Rect( TempPos.x - (JumpButton.width/2*Globals.ScalerX)/2,80*Globals.ScalerY,(JumpButton.width/2*Globals.ScalerX)*2,Screen.height );

            GUI.color = lastColor;
            GUI.depth = lastDepth;
        }
        else
        {
            // Analogue mode draws a diamond at the touch origin, one more diamond on a single
            // side, and the jump button to the right.
            if( playerScript.JoypadStarted == true )
            {
                Vector2 joy = InitialJoypad;

                // InitialJoypad is converted from bottom-up screen y to GUI y and lifted a further
                // 50 scaled pixels.
                joy.y = Screen.height - (joy.y + 50*Globals.ScalerY);

                // for left or right button - numbers 1 and -1 cause this
                float jumpButtonCentreX = joy.x + playerScript.JoypadDist*playerScript.JoypadWidth*Globals.ScalerX*2 - 10*Globals.ScalerX + JumpButton.width/20*Globals.ScalerX;
                int Direction;
                // The third diamond is drawn only on the side opposite to where the touch began,
                // relative to the jump button's centre.
                if( playerScript.JoypadOrigin.x < jumpButtonCentreX )
                    Direction = 1;
                else
                    Direction = -1;

                // LEFT BUTTON
                if( Direction == -1 )
                    GUI.DrawTexture( new Rect( joy.x - playerScript.JoypadWidth*2*Globals.ScalerX,
                                          joy.y - AnalogueControlDiamond.height/8*Globals.ScalerY,
                                          AnalogueControlDiamond.width/4*Globals.ScalerX,
                                          AnalogueControlDiamond.height/4*Globals.ScalerY ),
                                           AnalogueControlDiamond );

                // MIDDLE (INITIAL) BUTTON
                GUI.DrawTexture( new Rect( joy.x,
                                      joy.y - AnalogueControlDiamond.height/8*Globals.ScalerY,
                                      AnalogueControlDiamond.width/4*Globals.ScalerX,
                                      AnalogueControlDiamond.height/4*Globals.ScalerY ),
                                       AnalogueControlDiamond );

                // RIGHT BUTTON
                if( Direction == 1 )
                    GUI.DrawTexture( new Rect( joy.x + playerScript.JoypadWidth*2*Globals.ScalerX,
                                          joy.y - AnalogueControlDiamond.height/8*Globals.ScalerY,
                                          AnalogueControlDiamond.width/4*Globals.ScalerX,
                                          AnalogueControlDiamond.height/4*Globals.ScalerY ),
                                           AnalogueControlDiamond );

                // DRAW JUMP BUTTON
                GUI.DrawTexture( new Rect( joy.x + playerScript.JoypadDist*playerScript.JoypadWidth*Globals.ScalerX*2 - 10*Globals.ScalerX,
                                      joy.y - JumpButton.height/10*Globals.ScalerY + 26*Globals.ScalerY - Globals.ScalerY,
                                      JumpButton.width/10*Globals.ScalerX + 1,
                                      JumpButton.height/10*Globals.ScalerY + 1 ),
                                       JumpButton );

            }

            // Only the first call after DoJumpAnim is set initialises the animation; later calls
            // draw it. The scale steps 0.01 per OnGUI call, not per frame, about ten calls up past
            // 1.1 and about ten back. At 1.0 the flags clear.
            if( playerScript.DoJumpAnim == true )
            {
                if( !JumpButtonAnimPlaying )
                {
                    JumpButtonAnimPlaying = true;
                    JumpButtonScaleAnalogue = 1.0f;
                    JumpButtonAnimDirection = 1;
                    JumpButtonAnimDebounce = true;
                }
                else
                {
                    if( JumpButtonAnimDirection == 1 )
                    {
                        JumpButtonScaleAnalogue += 0.01f;
                        if( JumpButtonScaleAnalogue > 1.1f )
                            JumpButtonAnimDirection = 2;
                    }
                    else if( JumpButtonAnimDirection == 2 )
                    {
                        JumpButtonScaleAnalogue -= 0.01f;
                        if( JumpButtonScaleAnalogue < 1.0f )
                        {
                            JumpButtonScaleAnalogue = 1.0f;
                            playerScript.DoJumpAnim = false;
                            JumpButtonAnimPlaying = false;
                        }
                    }

                    float w = (JumpButton.width/2)*Globals.ScalerX;
                    float h = (JumpButton.height/2)*Globals.ScalerY;
                    // The jump-press image is centred on playerScript.JumpButtonPress and grows
                    // around that centre.
                    Rect positionJ = new Rect( playerScript.JumpButtonPress.x - w/2 - ((w*JumpButtonScaleAnalogue)-w)/2,
                                playerScript.JumpButtonPress.y - h/2 - ((h*JumpButtonScaleAnalogue)-h)/2,
                                (JumpButton.width/2)*Globals.ScalerX*JumpButtonScaleAnalogue,
                                (JumpButton.height/2)*Globals.ScalerY*JumpButtonScaleAnalogue );

                    GUI.DrawTexture( positionJ, JumpButton );

                }
            }
        }
    }

    /// <summary>
    /// Called once per GUI event. It restores full alpha, handles pause input, updates and draws
    /// captions, the grain and the gameplay controls, then draws the blackout and the loading image
    /// last so they cover everything else.
    /// </summary>
    public void OnGUI()
    {
        Color lastColor = GUI.color;
        lastColor.a = 1;
        GUI.color = lastColor;

        if( killThisShit == true ) return;

        if( isGameplay==true && PikeyFade == false )
            TestPause();


        AndroidBackButtonSupport();

        if( tutorialWidth != 0 ) {
            GUI.DrawTexture( new Rect(Screen.width - tutorialWidth - 10, 10,
                                      tutorialWidth, 20), tutorialTexture );
        }

        int i;
        // OnGUI runs once per GUI event; captions move, grow and shrink on the Repaint event only,
        // once per frame.
        float frameTime = Event.current.type == EventType.Repaint ? Time.deltaTime : 0;
        // Caption lifecycle, traced with delay 1, lifespan 3 and trigger time 10: before 11 the
        // width stays 0, from 11 to 14 it grows, and after 14 it shrinks. Once the width reaches 0
        // or below, the entry is removed from every Array except GuiTextAlign.
        for( i=0; i<GuiTextString.length; i++ )
        {
            // LOCATION
            Vector2 location =  (  Vector2  )GuiTextLocation[ i ];
            float moveX = Convert.ToSingle(GuiTextXMove[ i ]);
            float moveY = Convert.ToSingle(GuiTextYMove[ i ]);   // xMove and yMove are both defined per second
            // The moved position is stored for the next event, but this label is still drawn at
            // the position read before the move.
            GuiTextLocation[ i ]= new Vector2(location[0]+moveX*frameTime , location.y + moveY*frameTime);

            // GUI STYLE
            string guiTextString = (  string  )GuiTextString[ i ];
            GUIContent textContent = new GUIContent( guiTextString );
            GUIStyle currentStyle = fonts[ Convert.ToInt32( GuiTextFont[ i ] ) ];
            Vector2 textSize = currentStyle.CalcSize( textContent );
            float currentWidth = Convert.ToSingle(GuiTextCurrentWidth[ i ]);

            string guiText = (  string  )GuiTextString[ i ];
            Color col = GUI.color;
            GUI.color = new Color(col.r,col.g,col.b,alpha);
            // The label rectangle uses the revealed width, so the style clips the text and that
            // clipping produces the reveal effect.
            GUI.Label( new Rect(location.x, location.y, currentWidth, textSize.y), guiText, currentStyle );
            GUI.color = col;

            // CHECK TEXT string SHOULD BE DRAWN - IF NOT DELETE IT
            float delay = Convert.ToSingle(GuiTextDelay[ i ]);
            float triggerTime = Convert.ToSingle(GuiTextTriggered[ i ]);
            float lifeSpan = Convert.ToSingle(GuiTextLifeSpan[ i ]);
            float infinite = Convert.ToSingle(GuiTextInfinite[ i ]);
            float width = Convert.ToSingle(GuiTextCurrentWidth[ i ]);

            if( Time.time >= delay + triggerTime ) {
                if( Time.time < (lifeSpan+delay+triggerTime) || infinite != 0 ) {
                    // GROW TEXT
                    // text growing
                    CanDisplayCharacterChoice = false;

                    // Once the width passes the text width it is pinned to the text width plus 1.
                    // That stops further growth while keeping the comparison true on later events.
                    if( width > textSize[0] ) {
                        GuiTextCurrentWidth[ i ] = textSize[0] + 1;
                    } else {
                        width += growSpeed*frameTime;
                        GuiTextCurrentWidth[ i ] = width;
                    }
                } else if( width > 0 ) {
                    // SHRINK TEXT
                    width -= shrinkSpeed*frameTime;
                    GuiTextCurrentWidth[ i ] = width;
                } else {
                    // REMOVE TEXT
                    CanDisplayCharacterChoice = true;

                    GuiTextString.RemoveAt( i );
                    GuiTextFont.RemoveAt( i );
                    GuiTextLocation.RemoveAt( i );
                    GuiTextTriggered.RemoveAt( i );
                    GuiTextDelay.RemoveAt( i ); 
                    GuiTextLifeSpan.RemoveAt( i );
                    GuiTextCurrentWidth.RemoveAt( i );
                    GuiTextInfinite.RemoveAt( i );
                    GuiTextXMove.RemoveAt( i );
                    GuiTextYMove.RemoveAt( i );
                }
            }
        }

        // With no captions left, the character buttons may be shown.
        if( GuiTextString.length == 0 )
            CanDisplayCharacterChoice = true;

        // Grain Effect
        GUI.color = Color.white;
        // The grain overlay is skipped on devices that PerformanceLimiter marks as low-end.
        if( PerformanceLimiter.CrapDevice == false )
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), noiseOverlayTexture);
            
        // EXPERIMENTAL : Character Button Surround
        if( isGameplay == true )
        {
            // A paused game shows the play icon in the pause button's rectangle; a running game
            // shows the pause icon.
            if( ColMenu.CPauseButtonState == false)
                GUI.DrawTexture(PButton,PauseIconTex);
            else
                GUI.DrawTexture(PButton,PlayButton);

            DrawJoypadArrows();

            // Each character's icon scale is read from IconScales at its own index below.
            float iconScale = 0;   // CHARACTER BUTTON LOCATION AND SIZE
            int gcLength = GC.charList.Length;
            // Button size scales with screen width from 50 pixels at 1280, so a 1024-wide screen
            // gives 40.
            float charSize = 50*(Screen.width/1280f);
            // The column starts half its height above centre, using integer division on the count.
            // Four characters on a 768-high, 1024-wide screen give 384 - 2*40 = 304.
            float yLocation = (Screen.height/2) - (gcLength/2)*charSize;

            int yLeft = (int)yLocation;
            int yRight = (int)yLocation;

            bool left = true;
            if( CanDisplayCharacterChoice )
            {
                if( gcLength > 1 )
                {
                    for (i=0; i<gcLength; i++)
                    {
                        // Empty entries in charList get no button.
                        if( string.IsNullOrEmpty( GC.charList[i] ) == false )
                        {
                            int x;
                            float minDiamondY = Screen.height * 0.5f;
                            float halfDiamondWidth = charSize * 0.75f;
                            // Even indices go on the left edge and move yLeft down one size each.
                            // Odd indices go on the right edge at the current yLeft, so they share
                            // a row with the even button just before them.
                            if( i % 2 == 0 )
                            {
                                x = (int)-(charSize*CharButtonOffsets[ i ]);

                                if( left == true )
                                {
                                    yLeft = (int)(yLeft + charSize);
                                    // When AchievementManager's build flag is set, a row whose top
                                    // or bottom falls within 0.75 sizes of the vertical centre is
                                    // pushed down two more sizes.
                                    if( AchievementManager.AmazonBuild == true )
                                    {
                                        if( yLeft >= minDiamondY-halfDiamondWidth && yLeft <= minDiamondY+halfDiamondWidth )
                                            yLeft = (int)(yLeft + charSize*2);
                                        else if( yLeft+charSize >= minDiamondY-halfDiamondWidth && yLeft+charSize <= minDiamondY+halfDiamondWidth )
                                            yLeft = (int)(yLeft + charSize*2);
                                    }
                                } else {
                                    yLeft = (int)(yLeft + charSize*1.5f);
                                    if( AchievementManager.AmazonBuild == true )
                                    {
                                        if( yLeft >= minDiamondY-halfDiamondWidth && yLeft <= minDiamondY+halfDiamondWidth )
                                            yLeft = (int)(yLeft + charSize*3);
                                        else if( yLeft+charSize >= minDiamondY-halfDiamondWidth && yLeft+charSize <= minDiamondY+halfDiamondWidth )
                                            yLeft = (int)(yLeft + charSize*3);
                                    }
                                }
                            } else {
                                x = (int)(Screen.width-(charSize*CharButtonOffsets[ i ]));
                            }

                            GameObject CurrCharObj = GC.Characters[i];

                            // Characters whose transform has zero x scale get no button.
                            if( CurrCharObj.transform.localScale[0] != 0 )
                            {
                                // Each stored scale grows by 0.5 per call and is capped at
                                // charSize, or 1.5 times charSize on the other layout branch.
                                iconScale = Convert.ToSingle(IconScales[ i ]) + 0.5f;
                                IconScales[i] = iconScale;
                                if( left == true )
                                {
                                    if( iconScale > charSize )
                                        IconScales[ i ] = charSize;
                                } else {
                                    if( iconScale > charSize*1.5f )
                                        IconScales[ i ] = charSize*1.5f;
                                }

                                GUI.color = GC.CharactersPS[ i ].characterColor;

                                // Button Hit Regions
                                if( left == true )
                                    if( i % 2 == 0 )
                                        CharacterButtons[ i ] = new Rect(0,yLeft,charSize*2,charSize);
                                    else
                                        CharacterButtons[ i ] = new Rect(Screen.width - charSize*2,yLeft,charSize*2,charSize);
                                else
                                    if( i % 2 == 0 )
                                        CharacterButtons[ i ] = new Rect(0,yLeft,(charSize*1.5f)*2,charSize*1.5f);
                                    else
                                        CharacterButtons[ i ] = new Rect(Screen.width - charSize,yLeft,(charSize*1.5f)*2,charSize*1.5f);


                                // Background Colour Circle
                                GUI.DrawTexture(new Rect(x,yLeft,charSize,charSize), characterTexture);

                                // Blank Screen Circle
                                GUI.color = CurrCharObj.GetComponent<playerScript>().characterBlankColor;
                                // The blank-mode circle uses the character's playerScript blank
                                // colour and is drawn over the coloured background circle.
                                GUI.DrawTexture(new Rect(x,yLeft,charSize,charSize), blankModeTexture);
                            }
                        }
                    }
                }

                // How many characters on screen
                if( CharButtonOffsets != null )
                {
                    // charCurrentNo is 1-based, hence the -1. The selected even button slides to
                    // offset 0 and the selected odd button to 1, which shows each one fully. All
                    // others return to 0.5, moving 0.05 per call, so 10 calls take a button from
                    // 0.5 to 0.
                    for( int u=0; u<CharButtonOffsets.Length; u++ )
                        if( u == gameController.charCurrentNo-1 )
                        {
                            if( u % 2 == 0 )
                            {
                                if( CharButtonOffsets[ u ] > 0 )
                                    CharButtonOffsets[ u ] -= 0.05f;
                            } else {
                                if( CharButtonOffsets[ u ] < 1 )
                                    CharButtonOffsets[ u ] += 0.05f;
                            }
                        } else {
                            if( u % 2 == 0 )
                            {
                                if( CharButtonOffsets[ u ] < 0.5f )
                                    CharButtonOffsets[ u ] += 0.05f;
                            } else {
                                if( CharButtonOffsets[ u ] > 0.5f )
                                    CharButtonOffsets[ u ] -= 0.05f;
                            }
                        }
                }
            }
        }

        // The blackout and loading image are drawn after everything else so that, when opaque,
        // they hide the whole UI.
        GUI.color = blackoutColor;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackoutTexture);

        // Loading Texture Always on top
        GUI.color = loadColor;
        // The loading image is drawn at its own size, centred on the screen.
        GUI.DrawTexture(new Rect((Screen.width-loadingTexture.width)/2,
                                 (Screen.height-loadingTexture.height)/2,
                                 loadingTexture.width,
                                 loadingTexture.height), loadingTexture, ScaleMode.ScaleToFit);


        // Leaves full alpha on GUI.color, so the next GUI event does not start with the loading
        // image's faded alpha.
        lastColor = GUI.color;
        lastColor.a = 1;
        GUI.color = lastColor;
    }

    public void fadeOut()
    {
        // Stops the FixedUpdate fade-in so it cannot work against the fade-out tweens.
        shouldBeClear = false;
        Debug.Log("Fadeout");

        SetFading();

        // The blackout reaches full over 0.3 seconds. The loading image waits 0.15 seconds, then
        // also reaches full at the 0.3-second mark. Estimated time keeps both running while
        // timeScale is zero during pause. FadeDone is set once, when the blackout has reached full.
        LeanTween.value( gameObject, (float v) => changeBlackoutBox( v ), 0, 1, 0.3f ).setUseEstimatedTime( true ).setEase( LeanTweenType.easeInOutQuad ).setOnComplete( () => { ResetFading(); ColMenu.FadeDone = true; } );
        LeanTween.value( gameObject, (float v) => changeBlackoutText( v ), 0, 1, 0.15f ).setUseEstimatedTime( true ).setEase( LeanTweenType.easeInOutQuad ).setOnComplete( ResetFading ).setDelay( 0.15f );
    }

    public void SetFading()
    {
        Debug.Log("Fading. Time = "+Time.time);

        Fading = true;
    }

    public void ResetFading()
    {
        Debug.Log("Fade Done. Time = "+Time.time);

        Fading = false;
    }

    /// <summary>
    /// Queues a subtitle together with the object that plays its voice line. Both queues are popped
    /// together in updateSubtitle.
    /// </summary>
    public void addSubtitle( object subtitleText, object VOobject )
    {
        subtitleQueueList.Push( subtitleText );
        VOQueueList.Push( VOobject );
    }

    /// <summary>
    /// Called from FixedUpdate, where Time.deltaTime is the fixed step. A zero timer starts the
    /// head entry: it plays the clip, drops music to 0.2 over 0.2 s, and after the clip length
    /// restores it to 1 over 1.5 s. The head is popped 2 s after the clip ends, so a 3 s clip is
    /// removed once the timer passes 5 s.
    /// </summary>
    public void updateSubtitle()
    {
        if( subtitleQueueList.length != 0 )
        {
            if( subtitleTimer == 0 )
            {
                // if here, then this is a new voice order to play - so play the VO

                AudioSource VOsource = ( VOQueueList[0] as GameObject ).GetComponent( typeof( AudioSource ) ) as AudioSource;

                currentSubtitleDuration = VOsource.clip.length;

                // increment the timer by deltaTime

                subtitleTimer +=  Time.deltaTime;

                VOsource.Play();

                LeanTween.value( gameObject, (float v) => changeMusicVolume( v ), 1, 0.2f, 0.2f ).setEase( LeanTweenType.easeInOutQuad );
                LeanTween.value( gameObject, (float v) => changeMusicVolume( v ), 0.2f, 1.0f, 1.5f ).setEase( LeanTweenType.easeInOutQuad ).setDelay( currentSubtitleDuration );

            }
            else
            {
                subtitleTimer +=  Time.deltaTime;

                if( subtitleTimer > currentSubtitleDuration+2 )
                {
                    subtitleTimer = 0;
                    subtitleQueueList.RemoveAt(0);
                    VOQueueList.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// LeanTween callback that stores the tweened value as the music volume.
    /// </summary>
    public void changeMusicVolume( object volume )
    {
        musicVolume = Convert.ToSingle( volume );
    }

    /// <summary>
    /// LeanTween callback that sets the blackout alpha.
    /// </summary>
    public void changeBlackoutBox( object newAlpha )
    {
        blackoutColor.a = Convert.ToSingle( newAlpha );
    }

    /// <summary>
    /// LeanTween callback that sets the loading image's alpha.
    /// </summary>
    public void changeBlackoutText( object newAlpha )
    {
        loadColor.a = Convert.ToSingle( newAlpha );
    }

    /// <summary>
    /// Pushes nine zeros, giving character indices 0 to 8 a starting icon scale for OnGUI to grow.
    /// </summary>
    public void Main()
    {
        // INIT LIST OF CHARACTER RADIUS
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
        IconScales.Push( (  float  )0 );
    }
}
