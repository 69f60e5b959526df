/*
 * Runs a one-shot switch. The first matching entry plays a sound, flattens switchObject's height
 * to zero and fades it to black over 0.3 s; after that, dead blocks any further triggers.
 * characterTarget names the character that may press the switch, or is All for any player, or
 * Light for objects tagged LightBox.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class switchTrigger : MonoBehaviour {

	public GameObject switchObject;
	public string characterTarget = "All";
	public GameObject switchAudio;
	
	private bool dead;
	
	public virtual void Awake(){
		if((characterTarget == "All")){
			return;
		}
		GameObject targetObject = GameObject.Find(characterTarget);
		if((characterTarget == "Light")){
			return;
		}
		// A named target tints the switch with that character's colour.
		switchObject.renderer.material.color = ((playerScript)targetObject.GetComponent(typeof(playerScript))).characterColor;
	}
	
	public virtual void OnTriggerEnter(Collider other){
		if(dead){
		} else {
			if(!other.CompareTag("Player")){
				if(!(characterTarget == "Light" && other.CompareTag("LightBox"))){
					return;
				}
			}
			if( ((other.name == characterTarget || characterTarget == "All" || (characterTarget == "Light" && other.CompareTag("LightBox"))))){
				switchAudio.audio.Play();
				LeanTween.scale(switchObject, new Vector3(switchObject.transform.localScale[0], 0, switchObject.transform.localScale[2]), 0.3f);
				iTween.ColorTo(switchObject, new System.Collections.Hashtable() {{"r", 0}, {"g", 0}, {"b", 0}, {"time", 0.3f}});
				dead = true;
			}
		}
	}
	
	public virtual void Main(){
	}
	
}
