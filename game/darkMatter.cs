using UnityEngine;

public class darkMatter : MonoBehaviour {

	/// <summary>
	/// Main is not a Unity message, so the object is destroyed only when this is called explicitly.
	/// </summary>
	public void Main () {
		Destroy(gameObject);
	}
}
