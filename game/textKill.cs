/*
 * One-shot trigger: the first Player-tagged collider to enter sets killsSelf on the textAppearance
 * of the first object in objectsToTurnOn, so its text is removed once textDuration has passed.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class textKill : MonoBehaviour {
	public GameObject[] objectsToTurnOn;

	public textAppearance TA;

	private bool dead;

	public textKill()
	{
		this.objectsToTurnOn = new GameObject[1];
	}

	public virtual void Start()
	{
		this.TA = (textAppearance)this.objectsToTurnOn[0].GetComponent(typeof(textAppearance));
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!this.dead)
		{
			if ((!other.CompareTag("Player"))) return;
			this.TA.killText();
			this.dead = true;
		}
	}

	public virtual void Main()
	{
	}
}
