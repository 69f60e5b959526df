/*
 * Counts characters resting on a goal. An entry during Gameplay claims the target for a matching
 * character, inflates the parent characterTarget, lights up the character and adds one to the
 * controller's charsLocated. Leaving during Gameplay undoes all three. charName picks a character
 * by object name, or is Match for any player whose match flag is set.
 */
using UnityEngine;

[System.Serializable]
public class targetTrigger : MonoBehaviour {

	public string charName = string.Empty;
	
	private GameObject targetCharacter;
	private characterTarget CTarg;
	private playerScript PScr;
	private gameController GC;
	
	public virtual void Start(){
		// Start expects a characterTarget on the parent and an object named Controller that
		// carries a gameController.
		CTarg = (characterTarget)transform.parent.GetComponent(typeof(characterTarget));
		GC = (gameController)GameObject.Find("Controller").GetComponent(typeof(gameController));
	}
	
	public virtual void OnTriggerEnter(Collider other){
		Debug.Log(("Target Hit "+Application.loadedLevelName));
		if(!other.CompareTag("Player")){
			return;
		}
		playerScript otherScript = (playerScript)other.GetComponent(typeof(playerScript));
		// The located count only changes during Gameplay, so entries in any other state do not
		// count; a target counts one character at a time.
		if((other.name == charName || (charName == "Match" && otherScript.match))){
			if((gameController.playState == "Gameplay") && targetCharacter == null){
				targetCharacter = other.gameObject;
				PScr = otherScript;
				CTarg.inflate();
				PScr.lightUp();
				GC.charsLocated = (GC.charsLocated + 1);
			}
		}
	}
	
	public virtual void OnTriggerStay(Collider other){
		if(!other.CompareTag("Player")){
			return;
		}
		// Only the counted character is kept lit; PScr is that character's script.
		if(other.gameObject == targetCharacter && (other.name == charName || (charName == "Match" && ((playerScript)other.GetComponent(typeof(playerScript))).match))){
			PScr.lightUp();
		}
	}
	
	public virtual void OnTriggerExit(Collider other){
		if(!other.CompareTag("Player")){
			return;
		}
		playerScript otherScript = (playerScript)other.GetComponent(typeof(playerScript));
		if((other.gameObject == targetCharacter)){
			if((other.name == charName || (charName == "Match" && otherScript.match))){
				// A counted character that leaves outside Gameplay keeps its claim, and
				// charsLocated is not reduced.
				if((gameController.playState == "Gameplay")){
					targetCharacter = null;
					CTarg.deflate();
					otherScript.darkDown();
					GC.charsLocated = (GC.charsLocated - 1);
				}
			}
		}
	}
	
	public virtual void Main(){
	}
	
}
