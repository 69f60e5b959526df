/*
 * Plays a splash sequence of logos. FixedUpdate fades each logo in, holds it for its logoDuration,
 * fades it out and moves to the next one, while OnGUI draws the current logo at that alpha. After
 * the last logo, complete stops and clears three particle emitters. Then, depending on newSetup,
 * it either starts the HUD's ColMenu and removes this component, or it loads newMenu. When an
 * UnlockedLevel key is stored, a touch shortens the current logo.
 */
using UnityEngine;

[System.Serializable]
public class LogoProgression : MonoBehaviour {

    public Texture[] logos = new Texture[2];
	public float[] logoDuration = new float[2];
	public float[] logoSize = new float[2];
	public GameObject cameraObject;
	public float growSpeed = 10;
	private int currentLogo;
	private Color color = Color.white;
	private float timeDelay = -2;
	
	private bool showingLogo;
	private bool SkipAllowed;
	
	//my resolution fixing doodat
	public float Adj;
	
	public float BaseResolutionX;
	public float BaseResolutionY;
	
	//particle
	public ParticleEmitter particles1;
	public ParticleEmitter particles2;
	public ParticleEmitter particles3;
	public bool ColSet;
	public bool newSetup;
	
	public virtual void Awake(){
		BaseResolutionX  = 1280;
		BaseResolutionY  = 800;
		Globals.iPadScreenX = (int) BaseResolutionX;
		Globals.iPadScreenY = (int) BaseResolutionY;
		Adj = 1;
		// Adj doubles drawn sizes on screens wider than 1280, so a 256 logo becomes 512.
		if(!(Screen.width <= BaseResolutionX))
			Adj = 2;
		particles1 = (ParticleEmitter)GameObject.Find("bg_detail_3").GetComponent(typeof(ParticleEmitter));
		particles2 = (ParticleEmitter)GameObject.Find("slow particles1").GetComponent(typeof(ParticleEmitter));
		particles3 = (ParticleEmitter)GameObject.Find("slow particles2").GetComponent(typeof(ParticleEmitter));
	}

	public virtual void Start(){
		if((((PlayerPrefs.HasKey("UnlockedLevel")))))
			SkipAllowed = true;
	}
	
	public virtual void FixedUpdate(){
		timeDelay += Time.deltaTime;
		
		if((currentLogo == 0)){
			if(!ColSet){
				color.a = 1;
				showingLogo = true;
				ColSet = true;
			}
		} else {
			if((timeDelay > 0)){
				showingLogo = true;
			}
		}
		if(SkipAllowed){
			// Only the first touch is checked; any phase except Began cuts the current hold to
			// 0.5.
			foreach(Touch t in Input.touches){
				if((t.phase != TouchPhase.Began)){
					logoDuration[currentLogo] = 0.5f;
				}
				break;
			}
		}
		
		if((showingLogo == true)){
			// While a logo shows, timeDelay gains deltaTime twice per step, so a duration of 2
			// lasts about one second when counting from zero.
			timeDelay += Time.deltaTime;
			color.a += (Time.deltaTime * 2);
			if((color.a > 1)){
				color.a = 1;
			}
			if((timeDelay > logoDuration[currentLogo])){
				// After the hold, the fade-in line above still adds 2 x deltaTime, so alpha nets
				// -2 x deltaTime per step and falls from 1 to 0 in about half a second.
				color.a -= (Time.deltaTime * 4);
				if((color.a < 0)){
					color.a = 0;
					timeDelay = 0;
					currentLogo++;
					if(currentLogo > (logos.Length - 1)){
						complete();
					}
				}
			}
		}
	}
	
	public virtual void complete(){
		particles1.emit = (particles2.emit = (particles3.emit = false));
		particles1.ClearParticles();
		particles2.ClearParticles();
		particles3.ClearParticles();
		showingLogo = false;
		// Steps back to the last valid index so that later reads of the logo arrays stay in range.
		currentLogo--;
		if((newSetup == true)){
			((ColMenu)GameObject.Find("HUD").GetComponent(typeof(ColMenu))).StartDisplaying();
			UnityEngine.Object.Destroy(this);
		} else {
			Application.LoadLevel("newMenu");
		}
	}
	
	public virtual void OnGUI(){
		GUI.color = color;
		if((showingLogo == true)){
			Rect position = default(Rect);
			if((currentLogo < 4)){
				position.x = Globals.iPadScreenCX - ((logoSize[currentLogo] * Adj)/2);
				position.y = Globals.iPadScreenCY - ((logoSize[currentLogo] * Adj)/2);
				position.width = (logoSize[currentLogo] * Adj);
				position.height = (logoSize[currentLogo] * Adj);
			} else {
				position.x = Globals.iPadScreenCX - (Screen.height / 2);
				position.y = Globals.iPadScreenCY - (Screen.height / 2);
				position.width = Screen.height;
				position.height = Screen.height;
			}
			GUI.DrawTexture(position, logos[currentLogo], ScaleMode.ScaleToFit, true, 0);
		}
	}
	
	public virtual void Main(){
		color.a = 0;
		AudioListener.volume = 1-PlayerPrefs.GetFloat("masterVolume");
	}
	
}
