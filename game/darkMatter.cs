using UnityEngine;

public class darkMatter : MonoBehaviour {

	/// <summary>
	/// Main runs as the scene loads (UnityScript's load-time body), so the object removes itself.
	/// </summary>
	public void Main () {
		Destroy(gameObject);
	}
}
