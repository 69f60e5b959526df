/*
 * One-shot trigger that starts the textAppearance on the first entry of objectsToTurnOn. It fires
 * when a Player-tagged collider enters whose name matches characterTrigger, or any player when
 * characterTrigger is "All".
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class textAppear : MonoBehaviour {
	public GameObject[] objectsToTurnOn;

	public string characterTrigger;

	public textAppearance TA;

	private bool dead;

	public textAppear()
	{
		this.objectsToTurnOn = new GameObject[1];
		this.characterTrigger = "All";
	}

	public virtual void Start()
	{
		// Only the first object is used, and its component is fetched in Start so the trigger
		// handler can call it.
		this.TA = (textAppearance)this.objectsToTurnOn[0].GetComponent(typeof(textAppearance));
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!this.dead)
		{
			if ((!other.CompareTag("Player"))) return;
			if (((this.characterTrigger == "All") || (other.name == this.characterTrigger)))
			{
				this.TA.spawnText();
				this.dead = true;
			}
		}
	}

	public virtual void Main()
	{
	}
}
