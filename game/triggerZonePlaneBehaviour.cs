/*
 * A component with no behaviour: its constructor and Main are empty, and delayTime is never read.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class triggerZonePlaneBehaviour : MonoBehaviour {
	private float delayTime;

	public triggerZonePlaneBehaviour()
	{
	}

	public virtual void Main()
	{
	}
}
