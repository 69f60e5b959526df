/*
 * Runs a level's lifecycle from FixedUpdate as a string state machine in playState: Start shrinks
 * the characters listed in charList, Starting grows each back after its spawn delay during the
 * opening camera, Gameplay hands control to the selected character, End records progress, and
 * Ending fades out and loads a scene. Awake must run first, because it resolves charList into the
 * parallel Characters and CharactersPS arrays that every later step indexes with charCurrentNo -
 * 1. The static flags, such as playState, playerControl and dying, are shared with other scripts
 * and outlive scene loads, so Awake resets the ones it owns.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class gameController : MonoBehaviour
{
	//Public Variables:
	public Material lineMaterial;
	public Material dottedLineMaterial;
	public string[] charList = (new string[1]);
	public GameObject[] Characters = (new GameObject[1]);
	public float gravityStrength = 1f;
	public GameObject arrowPrefab;
	public GameObject lightSource;
	public float winFade = 1f;
	public AudioSource winSound;
	public AudioSource inSlot;
	public string titleText = "";
	public string quoteText = "";
	public string quoteAuthor = "";
	public string helpText = "";
	public bool isCloudSteal;
	public GameObject cloudObject;
	public GameObject characterClouded;
	public float characterDeathDelay;
	public bool charactersDontHaveRigids;
	public GameObject inGamePauseMenu;
	public bool allowRestarts = true;

	//Static Variables:
	public static float deathFade = 3f;
	/// <summary>
	/// One-based number of the controlled character; 1 means Characters[0].
	/// </summary>
	public static int charCurrentNo = 1;
	public static string playState = "Start";
	[System.NonSerialized]
	public static bool DLClevel;

	//Private Variables:
	private GameObject pauseMenu;
	
	/// <summary>
	/// Index-parallel to Characters, filled once in the Start state: spawn delay plus the original
	/// X and Y scales that the opening grow and the skip restore.
	/// </summary>
	private Array charSpawnTimes = new Array();
	private Array charScaleX = new Array();
	private Array charScaleY = new Array();
	
	private int openingTime;
	private int charSwitchReleased;
	private GameObject selectionArrow;
	
	public static bool playerControl = false;
	private float openingCounter = 0;
	/// <summary>
	/// When this equals charList.Length during gameplay, the level switches to End.
	/// </summary>
	public int charsLocated;
	public static bool dying;
	
	private int Switch1Released;
	private int Switch2Released;
	private int Switch3Released;
	private int Switch4Released;
	private int Switch5Released;
	private int Switch6Released;
	private int Switch7Released;
	private int Switch8Released;
	
	//Change charc shortcut:
	private int shortcutChange;
	private string skipText = "press SPACE to skip";
	
	private bool cloudHasKilled;
	private bool fadeStarted;
	
	[System.NonSerialized]
	public static Material ShadowMat;

	
	//Other Scripts:
	public textController textCont;
	public playerScript[] CharactersPS;

	[System.NonSerialized]
	public static bool CDetDebounce = false;
	[System.NonSerialized]
	public static bool DbounceSelect = false;
	
	public GuiController guiCont;

	public GameObject[] selectedCharacterArray;
	public gameCamera gameCam;
	public GameObject standardGameCam;
	
	public patroller cloudObjectPatroller;
	public playerScript characterCloudedPS;
	
	/// <summary>
	/// Horizontal arrow offset in [-1, 1], measured in half-widths of the selected character's
	/// renderer bounds.
	/// </summary>
	public float ArrowPosInc;
	
	public virtual void  Awake (){
		StartCoroutine(Joypad.DetectJoypad ());
		ColMenu.ExitingLevel = false;
		
		if (ShadowMat == null)
			ShadowMat = Resources.Load ("ShadowMat") as Material;

		GameObject MenuBackground = GameObject.Find ("MenuBackground");
		Destroy (MenuBackground);
		
		GameObject firstCharacter = GameObject.Find (charList[0]);
		
		standardGameCam = GameObject.Find ("standardGameCamera");
		gameCam = standardGameCam.GetComponent (typeof(gameCamera)) as gameCamera;
		
		pauseMenu = Instantiate (inGamePauseMenu, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		
		gameCam.currentTarget = new Vector2 (firstCharacter.transform.position[0], firstCharacter.transform.position[1] + gameCam.camVertOffset);
		gameCam.currentTargetObject = firstCharacter;
		
		// Truncated to whole seconds: durations of 2.5, 1 and 0.8 give 4, so gameplay begins once
		// more than 4 seconds have been counted.
		openingTime = (int)(gameCam.openingCamDuration + gameCam.openingCamDelay + gameCam.openingCamWait);
		guiCont = GetComponent (typeof(GuiController)) as GuiController;
		
		if (cloudObject != null)
			cloudObjectPatroller = cloudObject.GetComponent (typeof(patroller)) as patroller;
		
		if (characterClouded != null)
			characterCloudedPS = characterClouded.GetComponent (typeof(playerScript)) as playerScript;
		// Centres the quote vertically on Globals.iPadScreenCY and puts the author just below it,
		// starting at an x equal to the quote's measured width.
		if (quoteText != ""){
			GUIContent quoteContent = new GUIContent(quoteText);
			GUIStyle fontType = guiCont.fonts[1];
			Vector2 boxSize = fontType.CalcSize(quoteContent);
			guiCont.spawnText(quoteText, 1, 0, (Globals.iPadScreenCY - (boxSize[1])/2), 4, 12, false, 0, 0, "left");
			if (quoteAuthor != "")
				guiCont.spawnText(quoteAuthor, 3, boxSize[0], (Globals.iPadScreenCY + (boxSize[1])/2), 5, 11, false, 0, 0, "right");
		}
		
		playState = "Start";
		
		playerControl = false;
		openingCounter = 0;
		Characters = (new GameObject[charList .Length]);
		for(int i = 0; i < charList.Length; i ++)
		{
			Characters[i] = GameObject.Find (charList[i]);
		}
		
		CharactersPS = new playerScript[charList .Length];
		for(int i = 0; i < charList.Length; i ++)
		{
			CharactersPS[i] = Characters[i].GetComponent (typeof(playerScript)) as playerScript;
		}
		
		ArrowPosInc = 0;
		
		textCont = GetComponent (typeof(textController)) as textController;
		
		// Makes a restart or resume return to the level stored in NextLevel.
		PlayerPrefs.SetInt ("resumeLevel", PlayerPrefs.GetInt ("NextLevel"));
	}
	
	/// <summary>
	/// Casts a ray from every touch and returns the one-based position in charList of the first
	/// character hit, or the current number when nothing matches.
	/// </summary>
	public virtual int DetectCharacterPress (){
		Ray ray;
		RaycastHit hit;

		for(int i = 0; i < Input.touchCount; i ++){
			
			ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity)){
				
				for(int charListIndex =0; charListIndex < charList.Length; charListIndex ++){
					if (hit.transform.gameObject.name == charList[charListIndex])
						return charListIndex + 1;
					}
			}
		}
		
			return charCurrentNo;
	}
	
	public virtual int DetectCharacterButtonPress (){
		// Switching needs at least two character buttons.
		if(GuiController.CharacterButtons == null ||GuiController.CharacterButtons.Length <2) return charCurrentNo;
		if (Input.touchCount > 0) {
			// DbounceSelect holds while any touch stays down, so one press switches only once; it
			// clears when no touches remain, or with a pad once its select buttons are released.
			if (DbounceSelect) return charCurrentNo;

			for(int i =0; i < Input.touchCount; i ++){
				Vector3 touchPosition = Input.touches[i].position;
				// Touch positions count y from the bottom of the screen, while the button
				// rectangles count it from the top.
				touchPosition.y = Screen.height - touchPosition.y;
				for(int charIndex=0;charIndex < GuiController.CharacterButtons.Length;charIndex ++){
					if (GuiController.CharacterButtons[charIndex].Contains (touchPosition)) {
						DbounceSelect = true;
						return charIndex + 1;
					}
				}
			}
		} else if (!Joypad.Connected) DbounceSelect = false;		
		
		if (Joypad.Connected) {
			if (Input.GetButton ("Select Character UP") && !DbounceSelect) {
				DbounceSelect = true;
				// Wraps around: with three buttons, UP from character 1 gives 3 and DOWN from 3
				// gives 1.
				return charCurrentNo - 1 < 1 ? GuiController.CharacterButtons.Length : charCurrentNo - 1;
			} else if (Input.GetButton ("Select Character DOWN") && !DbounceSelect) {
				DbounceSelect = true;
				return charCurrentNo + 1 > GuiController.CharacterButtons.Length ? 1 : charCurrentNo + 1;
			} else if (!Input.GetButton ("Select Character UP") && !Input.GetButton ("Select Character DOWN"))
				DbounceSelect = false;
		}
		
		return charCurrentNo;
	}
	
	public virtual void  FixedUpdate (){
	
		// A restart from the pause menu takes control away and starts the fade once, then clears
		// its request.
		if(ColMenu.PauseRestart){
			playerControl = false;
			Debug.Log ("Fadeout 2");
			guiCont.fadeOut();//starts the fade
			ColMenu.PauseRestart = false;
		}


		// While playerControl is true, no playState branch runs; the End state is only reached on
		// the next step, after this block clears playerControl.
		if (playerControl == true){
				
				if (charsLocated == charList.Length){
					playerControl = false;
					playState = "End";
				}
				
				GameObject player = Characters[charCurrentNo - 1];
				// Control is enabled for the current character and removed from the rest before
				// the selection is read, so a new choice takes effect on the next step.
				CharactersPS[charCurrentNo - 1].PlayerControl (true);
				gameCam.currentTarget = new Vector2 (player.transform.position[0], player.transform.position[1] + gameCam.camVertOffset);
				
				for(int i = 0; i < charList.Length; i ++)
				if (!(i == charCurrentNo - 1))
					CharactersPS[i].PlayerControl (false);
				
				charCurrentNo = DetectCharacterButtonPress ();

				player = Characters[charCurrentNo - 1];
				textCont.PO = player;


				// Steps 0.1 per fixed step toward the pad direction and otherwise eases back: 0.35
				// becomes 0.25, 0.15, 0.05, then snaps to 0 once within 0.1.
				if(playerScript.JoypadDirection == -1){
					ArrowPosInc -= 0.1f;
					if(ArrowPosInc < -1) ArrowPosInc = -1;
				} else if(playerScript.JoypadDirection == 1){
					ArrowPosInc += 0.1f;
					if(ArrowPosInc > 1) ArrowPosInc = 1;
				} else if(Mathf.Abs(ArrowPosInc) > 0.1f){
					if(ArrowPosInc >0)
						ArrowPosInc -= 0.1f;
					else if(ArrowPosInc <0)
						ArrowPosInc += 0.1f;
				} else
					ArrowPosInc = 0;
				
					
				selectionArrow.transform.position = new Vector3 (player.rigidbody.position.x + ArrowPosInc * player.renderer.bounds.extents.x, player.rigidbody.position.y + 0.5f + (player.transform.localScale[1] /2), -15);
				// The scale is applied while parented to this object, then the arrow is moved
				// under the player, which keeps its world scale.
				selectionArrow.transform.parent = transform;
				selectionArrow.transform.localScale = new Vector3 (0.5435109f, 0.5435109f, 0.2717555f);
				selectionArrow.transform.parent = player.transform;
				
				gameCam.currentTargetObject = player;
				
				} else if (playState == "Start"){
					for(int i = 0; i < charList.Length; i ++){
						GameObject player = Characters[i];
						
						// Each character's X and Y scale is zeroed here, and the original scale is
						// kept for the grow-in.
						charSpawnTimes.Push (UnityBuiltins.parseFloat(CharactersPS[i].spawnDelaySecs));
						charScaleX.Push (player.transform.localScale[0]);
						charScaleY.Push (player.transform.localScale[1]);
						player.transform.localScale = new Vector3 (0, 0, player.transform.localScale[2]);
					}
				playState = "Starting";
				
			} else if (playState == "Starting"){
				openingCounter += Time.deltaTime;//counts the seconds since the start

				// After the first second, a touch or Jump restores every scale, snaps the camera
				// to its target and pushes the counter past openingTime, so gameplay starts on
				// this same step.
				if ((openingCounter > 1) && (Input.touchCount >0 || Input.GetButton ("Jump"))) {
					//if we are pressing space then skip out of the cutscene
					for(int i = 0; i < charList.Length; i ++){
						GameObject player = Characters[i];
						player.transform.localScale = new Vector3 ((float)charScaleX[i], (float)charScaleY[i], player.transform.localScale[2]);
						gameCam.StopTween ();
						standardGameCam.transform.position = new Vector3 (gameCam.currentTarget[0],gameCam.currentTarget[1], standardGameCam.transform.position[2]);
						gameCam.camState = "Game";
						guiCont.clearText (0);
					}
						openingCounter = 1000000000;
				}
				for(int i = 0; i < charList.Length; i ++){
				
					float charSpawnTime = (float)charSpawnTimes[i];
				
					GameObject player = Characters[i];
					// Once the counter passes a character's spawn delay, it grows back to its
					// stored scale in half a second, unless a tween is already running on it.
					if (!(LeanTween.isTweening (player)))
					if (!(openingCounter <= charSpawnTime))
						LeanTween.scale (player, new Vector3 ((float)charScaleX[i], (float)charScaleY[i], player.transform.localScale.z), 0.5f).setEase (LeanTweenType.easeInOutBounce);
					}
					if ((openingCounter > openingTime)) {

							playState = "Gameplay";
							
							playerControl = true;
							GameObject firstPlayer = Characters[0];
				
							// The arrow starts one unit right of the first character, above its
							// top.
							selectionArrow = Instantiate(arrowPrefab, new Vector3 (firstPlayer.rigidbody.position[0] + 1,firstPlayer.rigidbody.position[1] + 0.5f + (firstPlayer.transform.localScale[1] /2), -15), Quaternion.identity) as GameObject;
							selectionArrow.transform.parent = firstPlayer.transform;
					}
			} else if (playState == "End"){


					ColMenu.ExitingLevel = true; //hex color settings are supressed
					for(int i = 0; i < charList.Length; i ++){
							GameObject player = Characters[i];
							
							if(!charactersDontHaveRigids)
								player.rigidbody.velocity = new Vector3 (0, 0, 0);
					}
					// Sound, cloud and progress are handled only for a win; a death goes straight
					// to Ending.
					if (!dying){
					if (isCloudSteal){
						gameCam.currentTarget = new Vector2 (characterClouded.transform.position[0], characterClouded.transform.position[1]);
						
						if (cloudObjectPatroller == null)
							cloudObjectPatroller = cloudObject.GetComponent (typeof(patroller)) as patroller;
						
						cloudObjectPatroller.awake = true;
					}

						winSound.audio.volume = 0.5f;
						winSound.audio.Play ();
					
						Debug.Log ("**** SETTING NEW LEVEL ****");
						// Example: finishing with NextLevel 12 sets resumeLevel to 12, NextLevel
						// to 13, and UnlockedLevel to at least 13; with resumeLevel 105,
						// DLCUnlockedLevel becomes at least 5.
						PlayerPrefs.SetInt ("resumeLevel", PlayerPrefs.GetInt ("NextLevel"));
						PlayerPrefs.SetInt ("NextLevel", PlayerPrefs.GetInt ("NextLevel") + 1);
						
						if(PlayerPrefs.GetInt ("resumeLevel") >100){
							//We're in a DLC level
							if(PlayerPrefs.GetInt ("DLCUnlockedLevel") < PlayerPrefs.GetInt ("resumeLevel") - 100)
								PlayerPrefs.SetInt ("DLCUnlockedLevel", PlayerPrefs.GetInt ("resumeLevel") - 100);
						}
						else if(PlayerPrefs.GetInt ("UnlockedLevel") < PlayerPrefs.GetInt ("resumeLevel") + 1)
							PlayerPrefs.SetInt ("UnlockedLevel", PlayerPrefs.GetInt ("resumeLevel") + 1);
					}

					
					Destroy (selectionArrow);
					openingCounter = 0;
					
					playState = "Ending";
			} else if (playState == "Ending"){
				float endTime = 0;

				// Ending timeline, in seconds after End: characters shrink at endTime - 1, fade
				// starts at endTime - 0.3, scene loads at endTime.
				if(dying)endTime = deathFade;
				 else endTime = winFade;
				
				openingCounter += Time.deltaTime;
				// In cloud-steal levels, once characterDeathDelay passes after a win, the clouded
				// character is shrunk instantly and its death sound plays, only once because of
				// cloudHasKilled.
				if (openingCounter > characterDeathDelay){
					if (isCloudSteal){//spring the cloud to life!
						if (cloudHasKilled == false){
							if (dying == false){
					
								iTween.ScaleTo (characterClouded, iTween.Hash (
								"x",0,
								"y",0,
								"time", 0,
								"delay",0,
								"easeType", "easeInOutBounce"
								));
								
								characterCloudedPS.dieSound.audio.volume = 0.3f;
								characterCloudedPS.dieSound.audio.Play ();
								cloudHasKilled = true;
							}
						}
					}
				}
				

				
				// The shrink is skipped on death; with winFade of 1 it starts at once.
				if (openingCounter > endTime-1f){
					if (dying == false){	
					for(int i = 0; i < charList.Length; i ++){
						
						GameObject player = Characters[i];
						
						if (!(LeanTween.isTweening (player)))
							LeanTween.scale (player, new Vector3 (0, 0, player.transform.localScale.z), 0.5f).setEase (LeanTweenType.easeInOutBounce);
					}
					
					}
				}

				if(openingCounter > endTime-0.3f){
					if(!fadeStarted){
						Debug.Log ("Fadeout 2");
						guiCont.fadeOut();
						fadeStarted = true;
					}
				}
				//Load the next level after the anim has finished
				if(openingCounter > endTime){
					
					// Already incremented in End when the level was won, so this is the following
					// level.
					int nextLevel = PlayerPrefs.GetInt ("NextLevel");
					
					Debug.LogWarning("load level "+nextLevel);

					// Only for 10, 20 up to 90; the loop unlocks the achievement for every
					// multiple of ten up to nextLevel, so reaching 30 unlocks three.
					if (nextLevel %10 == 0 && nextLevel >= 10 && nextLevel<100) {//ask for rating every 10 levels
						UniRate.Instance.LogEvent (true);//hands off mode
						Debug.Log ("UniRate event");
						
						for (int i = 10; i <= nextLevel; i = i + 10) {//achievements
						
							if (i == 10)
								AchievementManager.UnlockAchievement (AchievementManager.BE_THERE_OR_BE);
							else if (i == 20)
								AchievementManager.UnlockAchievement (AchievementManager.THE_HERO_THOMAS_NEEDS);
							else if (i == 30)
								AchievementManager.UnlockAchievement (AchievementManager.IM_RUBBER_YOURE_GLUE);
							else if (i == 40)
								AchievementManager.UnlockAchievement (AchievementManager.DEREZZED);
							else if (i == 50)
								AchievementManager.UnlockAchievement (AchievementManager.VIRIDIAN);
							else if (i == 60)
								AchievementManager.UnlockAchievement (AchievementManager.WINTER_IS_COMING);
							else if (i == 70)
								AchievementManager.UnlockAchievement (AchievementManager.TIGHTEN_UP_THE_GRAPHICS);
							else if (i == 80)
								AchievementManager.UnlockAchievement (AchievementManager.ELECTRIC_BOOGALOO);
							else if (i == 90)
								AchievementManager.UnlockAchievement (AchievementManager.UP_AND_TO_THE_RIGHT);
						}
					}
					
					// On death NextLevel was left unchanged, so the current scene reloads and
					// resumeLevel still points at this level.
					if (dying) {
						dying = false;
						Debug.Log ("Reload Current Level called");
						PlayerPrefs.SetInt("resumeLevel", PlayerPrefs.GetInt("NextLevel"));
						Application.LoadLevel (Application.loadedLevel);
					}
					else {
						dying = false; //added this because we could feasibly die after winning the level
						// Scenes are loaded by name, for example "level13".
						Application.LoadLevel ("level"+nextLevel);
					}
				}
			} 

	}
		
		/// <summary>
		/// For each character, sizes its matching "Target" object's success box to the character's
		/// scale and gravity direction, passing "Match" for characters flagged match, and moves the
		/// target to the character's depth.
		/// </summary>
		public virtual void Main (){
			for(int i = 0; i < charList.Length; i ++){//for each character in the level
				GameObject character = GameObject.Find (charList[i]);
				GameObject target = GameObject.Find (charList[i] + "Target");
				string charName = "";
				if (((playerScript)character.GetComponent (typeof(playerScript))).match)
					charName = "Match";
				else
					charName = charList[i];
				
					
				playerScript usePS = character.GetComponent (typeof(playerScript)) as playerScript;
				((characterTarget)target.GetComponent (typeof(characterTarget))).scaleSuccessBox(character.transform.localScale[0],character.transform.localScale[1],character.transform.localScale[2],usePS.gravityDirection, charName);
				
				float charDist = character.transform.position.z;
				
				Vector3 targetPos = target.transform.position; 
				targetPos.z = charDist; 
				
				target.transform.position = targetPos;
			}
	}
}
