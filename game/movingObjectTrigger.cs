/*
 * On the first trigger entry that qualifies, wakes every object in objectsToTurnOn once and then
 * stays dead. Only colliders tagged Player or LightBox count. In switch mode, the sibling
 * switchTrigger's characterTarget must equal the collider's name, be "All", or be "Light" for a
 * LightBox; otherwise the trigger stays armed. Patroller mode wakes patroller components in place
 * of movingObject.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class movingObjectTrigger : MonoBehaviour {
	public GameObject[] objectsToTurnOn;

	public bool isSwitch;

	public bool isPatroller;

	private bool dead;

	public movingObjectTrigger()
	{
		this.objectsToTurnOn = new GameObject[1];
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!this.dead)
		{
			// The method returns only when the collider has neither tag, so all other colliders
			// are ignored.
			if ((!other.CompareTag("Player")))
				if ((!other.CompareTag("LightBox"))) return;
			if (this.isSwitch)
			{
				switchTrigger switchScript = (switchTrigger)this.gameObject.GetComponent(typeof(switchTrigger));
				if (((switchScript.characterTarget == other.name) || (switchScript.characterTarget == "All")))
				{
					for (int i = 0; i < this.objectsToTurnOn.Length; i++) ((movingObject)this.objectsToTurnOn[i].GetComponent(typeof(movingObject))).WakeMeUp();
					this.dead = true;
				}
				else if (((switchScript.characterTarget == "Light") && other.CompareTag("LightBox")))
				{
					for (int i = 0; i < this.objectsToTurnOn.Length; i++) ((movingObject)this.objectsToTurnOn[i].GetComponent(typeof(movingObject))).WakeMeUp();
					this.dead = true;
				}
			}
			else
			{
				if (this.isPatroller)
				{
					for (int i = 0; i < this.objectsToTurnOn.Length; i++) ((patroller)this.objectsToTurnOn[i].GetComponent(typeof(patroller))).WakeMeUp();
				}
				else
				{
					for (int i = 0; i < this.objectsToTurnOn.Length; i++) ((movingObject)this.objectsToTurnOn[i].GetComponent(typeof(movingObject))).WakeMeUp();
				}
				this.dead = true;
			}
		}
	}

	public virtual void Main()
	{
	}
}
