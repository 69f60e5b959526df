/*
 * Awake keeps this object alive across level loads, then immediately loads the splashLogos level.
 */
using UnityEngine;

[System.Serializable]
public class menuBackground : MonoBehaviour {
	public bool useOBB;
	
	public menuBackground() {
	}
	
	public virtual void Awake() {
		DontDestroyOnLoad(transform.gameObject);
		loadNext();
	}
	
	public virtual void loadNext() {
		Application.LoadLevel("splashLogos");
	}
	
	public virtual void Main() {
	}
	
}
