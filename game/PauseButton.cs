/*
 * Each frame, sets the renderer's shared material texture to the pause icon or the play icon,
 * depending on GuiController.PauseButtonState.
 */
using UnityEngine;

[System.Serializable]
public class PauseButton : MonoBehaviour
{
	public PauseButton ()
	{
	}

	public virtual void Update ()
	{
		if (!GuiController.PauseButtonState) {
			renderer.sharedMaterial.mainTexture = GuiController.PauseIconTex;
		} else {
			renderer.sharedMaterial.mainTexture = GuiController.PlayButton;
		}
	}

	public virtual void Main ()
	{
	}
}
