/*
 * Builds a coloured zone that changes a player's abilities. Awake tiles the trigger's area with
 * 4-unit planes tinted by effectType, and Update scrolls their texture. OnTriggerEnter pulses the
 * planes and plays a sound; for a player in blank mode, it also sets gravity, double jump,
 * swimming or bounce to match the zone.
 */
using UnityEngine;

[System.Serializable]
public class stateChangeTrigger : MonoBehaviour {

	public GameObject TriggerPlane;
	public GameObject TriggerCornerPlane;
	public string effectType;
	
	private Color doubleJumpColor = new Color(0.318f,0.180f,0.475f,0.5f);
	private Color invertGravityColor = new Color(0.176f,0.537f,0.239f,0.5f);
	private Color blankOutColor = new Color(0.5f,0.5f,0.5f,0.5f);
	private Color waterColor = new Color(0.173f,0.318f,0.455f,0.5f);
	private Color bouncyColor = new Color(0.639f,0.212f,0.318f,0.5f);
	private Color transparentColor = new Color(1f,1f,1f,0f);
	
	private Color planeColor;
	private Color charColor;
	
	private GameObject changeSound;
	
	private object TriggerArt;
	
	private UnityScript.Lang.Array planeArray = new UnityScript.Lang.Array();
	
	public virtual void Awake(){
		changeSound = GameObject.Find("change");
		// A scale that is not a multiple of 4 rounds up: an x scale of 6 gives i = 0 and 1, since
		// 1 < 1.5. An x scale of 8 centres the tiles at position.x - 2 and position.x + 2.
		for(int i = 0; (i < (transform.localScale.x / 4)); i++){
			for(int j = 0; (j < (transform.localScale.y / 4)); j++){
				for(int x = 0; (x < 2); x++){
					for(int y = 0; (y < 2); y++){
						// (x * 2 - 1) is -1 or 1, which places the four corner planes 2 units
						// either side of the tile centre, at depth 9 behind the base plane.
						GameObject cornerPlane = (GameObject) Instantiate(TriggerCornerPlane, new Vector3((((transform.position.x - (transform.localScale.x / 2)) + 2) + (i * 4)) + (2 * ((x * 2) - 1)), (((transform.position.y - (transform.localScale.y / 2)) + 2) + (j * 4)) + (2 * ((y * 2) - 1)), 9f), Quaternion.identity);
						cornerPlane.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
						cornerPlane.transform.parent = transform;
					}
				}
				GameObject basePlane = (GameObject) Instantiate(TriggerPlane, new Vector3(((transform.position.x - (transform.localScale.x / 2)) + 2) + (i * 4), ((transform.position.y - (transform.localScale.y / 2)) + 2) + (j * 4), 5.5f), Quaternion.identity);
				basePlane.transform.localScale = new Vector3(4f, 4f, 1f);
				basePlane.transform.parent = transform;
				planeArray.Push(basePlane);
			}
		}
		if((effectType == "doubleJump")){
			planeColor = doubleJumpColor;
		} else if ((effectType == "invertGravity")){
			planeColor = invertGravityColor;
		} else if ((effectType == "blank")){
			planeColor = blankOutColor;
		} else if ((effectType == "water")){
			planeColor = waterColor;
		} else if ((effectType == "bouncy")){
			planeColor = bouncyColor;
		}
		// An unrecognised effectType leaves planeColor at all zeros, so charColor becomes opaque
		// black.
		charColor = new Color(planeColor.r, planeColor.g, planeColor.b, 1f);
		int k = 0;
		while((k < planeArray.length)){
			Transform plane = ((GameObject)planeArray[k]).transform;
			plane.renderer.material.color = planeColor;
			k++;
		}
	}
	
	public virtual void Update(){
		float speed = (Time.time * 0.4f);
		int k = 0;
		while((k < planeArray.length)){
			Transform plane = ((GameObject)planeArray[k]).transform;
			plane.renderer.material.SetTextureOffset("_MainTex", new Vector2(speed, (-(speed))));
			k++;
		}
	}
	
	public virtual void OnTriggerEnter(Collider other){
		if(!other.CompareTag("Player")){
			return;
		}
		playerScript otherScript = other.GetComponent(typeof(playerScript)) as playerScript;
		int k = 0;
		GameObject plane;
		while((k < planeArray.length)){
			plane = ((GameObject)planeArray[k]);
			// Cancelling first lets a repeated entry restart the pulse. Parenting kept each
			// plane's 4-unit world size, so its resting local scale is 1 / (scale / 4). With a
			// scale of 8 that is 0.5; the pulse grows it to 1 over 0.2 s, then returns it after a
			// 0.25 s delay.
			LeanTween.cancel(plane);
			LeanTween.scale(plane, new Vector3(2 / (transform.localScale[0] / 4), 2 / (transform.localScale[1] / 4), transform.localScale.z), 0.2f).setEase(LeanTweenType.easeInOutQuad);
			LeanTween.scale(plane, new Vector3(1 / (transform.localScale[0] / 4), 1 / (transform.localScale[1] / 4), transform.localScale.z), 0.2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.25f);
			k++;
		}
		// The pulse and sound happen on every player entry; the changes below need the blank flag
		// and a blankState that differs from this zone.
		changeSound.audio.Play();
		if(otherScript.blank){
			if((otherScript.blankState == effectType)){
				return;
			}
			otherScript.characterBlankColor = charColor;
			// The colour zone first reverts to the character colour at half alpha; invertGravity,
			// doubleJump, water and bouncy then each override it with the opaque charColor.
			otherScript.colorZone.renderer.material.color = otherScript.characterColor;
			float alpha = 0.5f;
			Color newColor = otherScript.colorZone.renderer.material.color;
			newColor.a = alpha;
			otherScript.colorZone.renderer.material.color = newColor;
			otherScript.blankState = effectType;
			if((effectType == "invertGravity")){
				otherScript.unParentable = true;
				otherScript.gravityDirection = 1;
				otherScript.colorZone.renderer.material.color = charColor;
			} else {
				otherScript.unParentable = false;
				if((otherScript.startsAntigrav == false)){
					otherScript.gravityDirection = -1;
				} else {
					otherScript.gravityDirection = 1;
				}
			}
			// The sensors flip with gravity: at -1 the footprint sits at y -0.5 and headSense at
			// 0.5.
			otherScript.footprint.transform.localPosition = new Vector3(0f, (((0.5f * otherScript.gravityDirection))), 0f);
			otherScript.headSense.transform.localPosition = new Vector3(0f, (((-0.5f * otherScript.gravityDirection))), 0f);
			// Each ability flag is set only by its own zone and cleared by every other, so
			// entering a new zone drops the previous ability.
			if((effectType == "doubleJump")){
				otherScript.doubleJump = true;
				otherScript.colorZone.renderer.material.color = charColor;
			} else {
				otherScript.doubleJump = false;
			}
			if((effectType == "water")){
				otherScript.canSwim = true;
				otherScript.colorZone.renderer.material.color = charColor;
			} else {
				otherScript.canSwim = false;
			}
			if((effectType == "bouncy")){
				otherScript.isBouncePad = true;
				otherScript.colorZone.renderer.material.color = charColor;
			} else {
				otherScript.isBouncePad = false;
			}
		}
	}
	
	public virtual void Main(){
		renderer.enabled = false;
	}
	
}
