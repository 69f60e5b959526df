/*
 * Sizes and positions a target shape for a character, with feedback through the controller's
 * inSlot audio and the outline widths. Awake fills any unassigned references from the scene and
 * from child objects, so scaleSuccessBox, inflate and deflate must run after it. inflate raises
 * the pitch by 0.2, deflate lowers it by 0.2, and each replays the sound, thickening or restoring
 * the lines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class characterTarget : MonoBehaviour
{
	private System.String charName;
	
	public GameObject controllerLoc;
	public gameController gameControllerComp;
	public Transform TempT;
	public targetTrigger targetTriggerComp;
	public System.Object lineFiles;
	
	public characterTarget ()
	{
		charName = System.String.Empty;
	}
	
	public virtual void Awake ()
	{
		if (controllerLoc == null) {
			controllerLoc = GameObject.Find ("Controller");
		}
		if (gameControllerComp == null) {
			gameControllerComp = (gameController)controllerLoc.GetComponent (typeof(gameController));
		}
		if (TempT == null) {
			TempT = transform.Find ("shapeContainer");
		}
		if (targetTriggerComp == null) {
			targetTriggerComp = (targetTrigger)transform.Find ("targetTrigger").GetComponent (typeof(targetTrigger));
		}
		lineFiles = GetComponentsInChildren (typeof(LineRenderer));
	}

	public virtual void scaleSuccessBox (float width, float height, System.Object depth, float gravDirection, System.Object characterName)
	{
		gameControllerComp.inSlot.audio.volume = 0.1f;
		// Resetting the pitch to 1 gives the later inflate and deflate steps a known base.
		gameControllerComp.inSlot.audio.pitch = 1;
		// Shifts y by half the old height plus half the new height, times gravDirection, before
		// resizing. For example, an old height of 2, a new height of 4 and a direction of 1 move
		// the object down by 3.
		transform.position = new Vector3 (transform.position [0], transform.position.y - (TempT.localScale.y / 2 + height / 2) * gravDirection, transform.position.z);
		TempT.localScale = new Vector3 (width, height, System.Convert.ToSingle (depth));
		targetTriggerComp.charName = (System.String)characterName;
		// Collects the LineRenderers again, so the width reset reaches every current child line.
		lineFiles = GetComponentsInChildren (typeof(LineRenderer));

		foreach (LineRenderer line in (System.Collections.IEnumerable)lineFiles) {
			line.SetWidth (0.05f, 0.05f);
		}

	}

	public virtual void inflate ()
	{
		gameControllerComp.inSlot.audio.pitch = gameControllerComp.inSlot.audio.pitch + 0.2f;
		gameControllerComp.inSlot.audio.Play ();

		foreach (LineRenderer line in (System.Collections.IEnumerable)lineFiles) {
			line.SetWidth (0.1f, 0.1f);
		}

	}

	public virtual void deflate ()
	{
		gameControllerComp.inSlot.audio.pitch = gameControllerComp.inSlot.audio.pitch - 0.2f;
		gameControllerComp.inSlot.audio.Play ();

		foreach (LineRenderer line in (System.Collections.IEnumerable)lineFiles) {
			line.SetWidth (0.05f, 0.05f);
		}

	}

	public virtual void Main ()
	{
	}
}
