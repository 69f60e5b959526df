/*
 * Works as a trigger on a child of a player and records what that player stands on in the parent's
 * playerScript. Entering plays a landing sound, flags a bounce off a bounce-pad player and records
 * sticky moving platforms. Staying on another player makes that player currentParent, or blocks
 * jumping if it is a bounce pad. Exiting clears these links, so the parent needs a playerScript,
 * and so does every Player-tagged object it touches.
 */
using UnityEngine;

[System.Serializable]
public class footprintCollider : MonoBehaviour
{
	/// <summary>
	/// Each toggle lets its sound play once per contact; the matching exit resets it.
	/// </summary>
	private bool landSoundToggle;
	private bool bounceSoundToggle;
	
	public footprintCollider ()
	{
		landSoundToggle = true;
		bounceSoundToggle = true;
	}
	
	public virtual void Awake ()
	{
	}

	public virtual void OnTriggerStay (Collider other)
	{
		if (other.CompareTag ("Player")) {
			GameObject otherObject = other.gameObject;
			playerScript PS = (playerScript)transform.parent.GetComponent (typeof(playerScript));
			// Only one parent is held at a time; other players are ignored until OnTriggerExit
			// clears it.
			if (PS.currentParent == null) {
				if (otherObject == transform.parent.gameObject) {
					return;
				}
				// A bounce pad never becomes the parent; it blocks normal jumps and allows another
				// jump when doubleJump is set.
				if (((playerScript)otherObject.GetComponent (typeof(playerScript))).isBouncePad) {
					PS.canJump = false;
					if (bounceSoundToggle) {
						bounceSoundToggle = false;
						PS.jumpSound.audio.pitch = PS.soundPitch;
						PS.jumpSound.audio.Play ();
					}
					if (PS.doubleJump) {
						PS.canJumpAgain = true;
					}
					return;
				} else {
					PS.currentParent = otherObject;
					PS.currentParentPS = (playerScript)otherObject.GetComponent (typeof(playerScript));
				}
			}
		}
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		playerScript PS = null;
		// The toggle clears even when the tag doesn't match, so no landing sound plays until the
		// next exit.
		if (landSoundToggle) {
			landSoundToggle = false;
			if ((other.CompareTag ("MovingPlatform") || other.CompareTag ("Player")) || other.CompareTag ("Environment")) {
				PS = (playerScript)transform.parent.GetComponent (typeof(playerScript));
				PS.landSound.audio.pitch = PS.soundPitch;
				PS.landSound.Play ();
			}
		}
		GameObject otherObject;
		if (other.CompareTag ("Player")) {
			otherObject = other.gameObject;
			if (otherObject != transform.parent.gameObject) {
				if (((playerScript)otherObject.GetComponent (typeof(playerScript))).isBouncePad) {
					PS = (playerScript)transform.parent.GetComponent (typeof(playerScript));
					PS.shouldBounce = true;
				}
			}
		}
		if (other.CompareTag ("MovingPlatform") && ((movingObject)other.GetComponent (typeof(movingObject))).isSticky) {
			Debug.Log ("on moving platform...");
			otherObject = other.gameObject;
			PS = (playerScript)transform.parent.GetComponent (typeof(playerScript));
			PS.currentPlatform = otherObject;
		}
	}

	public virtual void OnTriggerExit (Collider other)
	{
		playerScript PS = (playerScript)transform.parent.GetComponent (typeof(playerScript));
		landSoundToggle = true;
		GameObject otherObject = other.gameObject;
		if (other.CompareTag ("Player")) {
			if (((playerScript)otherObject.GetComponent (typeof(playerScript))).isBouncePad) {
				bounceSoundToggle = true;
			}
			if (otherObject == PS.currentParent) {
				PS.currentParent = null;
			}
		}
		if (other.CompareTag ("MovingPlatform")) {
			Debug.Log ("left moving platform...");
			// If the platform is also currentParent, currentPlatform stays set.
			if (otherObject == PS.currentParent) {
				return ;
			}
			PS.currentPlatform = null;
		}	
	}

	public virtual void Main ()
	{
	}
}
