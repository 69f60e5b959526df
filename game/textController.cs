/*
 * Draws the level title, help text and the current subtitle, anchored to the current character's
 * lower-right corner in screen space. The title shows while playState is "Starting", then fades
 * out. Help text sits 38 px below the anchor. The subtitle at the front of GuiController's queue
 * is drawn to the left of the anchor, with a 2 px white bar beside it. Its width fits the room to
 * the screen edge and its alpha follows subtitleTimer. Awake resets the fonts and the character
 * number before Start resolves PO from it.
 */
using UnityEngine;

public class textController : MonoBehaviour {
	
	public GUIStyle[] fonts = new GUIStyle[2];
	private float optimalSubtitleWidth = 750;
	private float optimalSubtitleTop = 30;
	private float minimumSubtitleWidth = 300;
	public Texture whiteFill;
	private GameObject cameraObject;
	private float subtitleWidth = 750;
	private float currentSubtitleTop = 30;
	public GameObject PO;
	private float levelNumberFade = 1;
	private Vector2 viewPos;
	private gameController GC;
	private GuiController GuiCont;
	
	public void Awake () {
		cameraObject = GameObject.Find("standardGameCamera");
		for (int i =0; i < fonts.Length; i++) {
			// A fontSize of 0 makes each style use its font's default size.
			fonts[i].fontSize = 0;
			fonts[i].richText = false;
			fonts[i].fontStyle = FontStyle.Normal;
			fonts[i].stretchWidth = false;
			fonts[i].stretchHeight = false;
		}
		GC = GetComponent<gameController>();
		GuiCont = this.gameObject.GetComponent<GuiController>();
        // Awake sets this static before Start reads it, so Start picks charList[0].
        gameController.charCurrentNo = 1;
    }
    public void Start () {
		// charCurrentNo counts from 1, hence the -1.
		PO = GameObject.Find(GC.charList[gameController.charCurrentNo -1]);
	}
	public void OnGUI () {
		GUI.depth = 10;
		// Viewport y runs upward from 0 to 1, while GUI y runs downward, so draws use
		// Screen.height - viewPos.y * Screen.height. If cameraObject was not found, the previous
		// viewPos is kept.
		if (cameraObject) viewPos = Camera.main.WorldToViewportPoint (new Vector3(PO.transform.position.x+ 0.5f * PO.transform.localScale.x ,PO.transform.position.y - 0.5f *PO.transform.localScale.y,0));
		if (gameController.playState == "Starting"){
			GUI.Label(new Rect( viewPos.x * Screen.width,Screen.height - viewPos.y * Screen.height ,0,0),GC.titleText,fonts[0]);
		} else {
			if(levelNumberFade > 0) {
				// Alpha falls from 1 to 0 over 5 seconds once play leaves "Starting"; it never
				// rises again.
				// Stepped on the Repaint event only, once per frame.
				if(Event.current.type == EventType.Repaint) levelNumberFade -= Time.deltaTime / 5;
				Color fadeColor = GUI.color;
				fadeColor.a = levelNumberFade;
				GUI.color = fadeColor;
				GUI.Label(new Rect( viewPos.x * Screen.width,Screen.height - viewPos.y * Screen.height,0,0),GC.titleText,fonts[0]);
			}
		}
		
		Color guiColor = GUI.color;
		guiColor.a = 1;
		GUI.color = guiColor;
		if(GC.helpText != string.Empty) {
			GUIContent fontContents = new GUIContent(GC.helpText);
			GUIStyle smallFont = fonts[2];
			Vector2 subtitlesize = fonts[2].CalcSize(fontContents);
			GUI.Label(new Rect( viewPos.x * Screen.width,Screen.height - viewPos.y * Screen.height+38,subtitlesize.x,subtitlesize.y),GC.helpText,fonts[2]);
		}
		if(GuiCont.subtitleQueueList.length > 0) { // do we have any lines to draw
			// Worked example on a 1000 px wide screen: viewPos.x = 0.5 leaves 450 px, which is
			// between 300 and 750, so the width is 450. viewPos.x = 0.3 leaves 250 px, so the
			// width becomes the 300 minimum.
			if(Screen.width * viewPos.x - 50 < optimalSubtitleWidth){ // are we closer to the edge than the width of the optimal line width
				if(Screen.width * viewPos.x - 50 < minimumSubtitleWidth) {
					subtitleWidth = minimumSubtitleWidth;
				} else { // are we closer to the edge than minimum line width
					subtitleWidth = Screen.width * viewPos.x - 50;
				}
			} else {
				subtitleWidth = optimalSubtitleWidth;  // we are away from the screen edge so use the optimal width
			}
			GUIContent subtitleContent = new GUIContent((string)GuiCont.subtitleQueueList[0]); // get the subtitle string at the front of the queue
			float textHeight = fonts[1].CalcHeight(subtitleContent,subtitleWidth);
		
			currentSubtitleTop = optimalSubtitleTop;
			// Screen.height * viewPos.y is the anchor's height above the screen bottom. If the
			// text would end less than 15 px above the bottom, the top offset shrinks by the
			// shortfall, down to a floor of 20. Example: 600 * 0.1 - 30 - 40 = -10, giving 15 - 10
			// = 5, which is raised to 20.
			if(Screen.height * viewPos[1] - currentSubtitleTop - textHeight < optimalSubtitleTop/2) {
				currentSubtitleTop = optimalSubtitleTop/2 + (Screen.height * viewPos[1] - currentSubtitleTop - textHeight);
				if (currentSubtitleTop < 20) currentSubtitleTop = 20;
			}
			guiColor = GUI.color;
			// Alpha follows the timer, so it rises over the first second. In the last second it
			// becomes duration - timer, which gives 0.5 at 3.5 s of a 4 s line. Otherwise it is
			// capped at 1.
			guiColor.a = GuiCont.subtitleTimer;
			GUI.color = guiColor;
			if(GuiCont.subtitleTimer > GuiCont.currentSubtitleDuration-1) {
				guiColor = GUI.color;
				guiColor.a = GuiCont.currentSubtitleDuration - GuiCont.subtitleTimer;
				GUI.color = guiColor;
			} else if(GUI.color.a >1) {
				guiColor = GUI.color;
				guiColor.a = 1;
				GUI.color = guiColor;
			}
			GUI.DrawTexture(new Rect(viewPos.x * Screen.width,Screen.height - viewPos.y * Screen.height+currentSubtitleTop, 2 , textHeight),whiteFill, ScaleMode.StretchToFill, false, 0);
			string subtitle = (string)GuiCont.subtitleQueueList[0];
			int labelLeft = (int)(viewPos.x * Screen.width - subtitleWidth-10);
			// When the label would start left of the screen, it is pinned at x = 0 and narrowed by
			// the overhang. Its right edge still stays 10 px left of the anchor.
			if( labelLeft < 0 &&  (subtitleWidth - labelLeft > minimumSubtitleWidth)){ 
				GUI.Label(new Rect(0,Screen.height - viewPos.y * Screen.height+currentSubtitleTop, subtitleWidth + labelLeft,textHeight/2),subtitle,fonts[1]);
			} else {
				GUI.Label(new Rect(viewPos.x * Screen.width - subtitleWidth -10 ,Screen.height - viewPos.y * Screen.height+currentSubtitleTop, subtitleWidth ,textHeight/2),subtitle,fonts[1]);
			}
		}
	}		
}
