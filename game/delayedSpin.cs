/*
 * Spins its object about the Y axis at 300 degrees per second once delay seconds have passed since
 * it began updating.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class delayedSpin : MonoBehaviour {
	public float delay;

	private float timeSinceStart;

	public delayedSpin()
	{
		this.delay = 8;
	}

	public virtual void Awake()
	{
		if (PerformanceLimiter.CrapDevice) this.delay = 8;
	}

	public virtual void Update()
	{
		this.timeSinceStart += Time.deltaTime;
		if ((!(this.timeSinceStart <= this.delay))) this.transform.Rotate(new Vector3(0, Time.deltaTime * 300, 0));
	}

	public virtual void Main()
	{
	}
}
