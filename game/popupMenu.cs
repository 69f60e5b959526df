/*
 * launchPopUp pauses the game by setting Time.timeScale to 0 and raising pauseGUIon. exitPopUp
 * restores a scale of 1 and clears the flag. OnGUI draws nothing.
 */
using UnityEngine;

public class popupMenu : MonoBehaviour {

	// Used to display the pause menu.
	private int pauseMenuWidth = 400;
	public Texture backgroundImage;
	public Texture pauseMenuImage;
	public GameObject cameraObject;
	private bool pauseGUIon = false;
	private bool exitDown =false;
	private bool popupShown =false;
    private GameObject controllerObject;

	public void Awake () {
        controllerObject = GameObject.Find("Controller");
	}
	public void Update () {
        Debug.Log("Pop up Menu called");
	}
    public void launchPopUp()
    {
        pauseGUIon = true;
        // A scale of 0 halts FixedUpdate and scaled Time.deltaTime until exitPopUp runs.
        Time.timeScale = 0;
    }
    public void exitPopUp()
    {
        Time.timeScale = 1;
        pauseGUIon = false;
    }
	public void OnGUI() {
	}
}
