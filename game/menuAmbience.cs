/*
 * Main keeps this object alive across level loads and unpauses audio; DestroyThis removes the
 * object.
 */
using UnityEngine;

[System.Serializable]
public class menuAmbience : MonoBehaviour {
	
	public menuAmbience() {
	}
	
	public virtual void DestroyThis() {
		Destroy(gameObject);
	}
	
	public virtual void Main() {
		DontDestroyOnLoad(transform.gameObject);
		AudioListener.pause = false;
	}
	
}
