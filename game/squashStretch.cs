/*
 * Applies squash and stretch to a child object. jumpStretch or landStretch set a target scale and
 * vertical offset. Update moves toward that target in a short first phase, moves back in a longer
 * second phase, then snaps to unit scale at the local origin.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class squashStretch : MonoBehaviour {
	public Vector2 extentSize;

	public Vector2 startingSize;

	public float timeValue;

	public Vector2 startingPosition;

	public Vector2 extentPosition;

	public squashStretch()
	{
		this.extentSize = new Vector2(1, 1);
		this.startingSize = new Vector2(1, 1);
		this.startingPosition = new Vector2(0, 0);
		this.extentPosition = new Vector2(0, 0);
	}

	public virtual void jumpStretch(float squashAmount, float gravityDirection)
	{
		this.startingSize = new Vector2(1, 1);
		// A jump stretches the object tall and thin: squashAmount 0.2 targets scale (0.8, 1.2) and
		// moves y by 0.1 times gravityDirection.
		this.extentSize = new Vector2(1 - squashAmount, 1 + squashAmount);
		this.extentPosition = new Vector2(0, 0 + gravityDirection * squashAmount / 2);
		this.timeValue = 0;
		this.transform.localScale = new Vector3(1, 1, this.transform.localScale[2]);
		this.transform.localPosition = new Vector3(0, 0, 0);
	}

	public virtual void landStretch(float squashAmount, float gravityDirection)
	{
		this.startingSize = new Vector2(1, 1);
		// Landing flattens by half as much: squashAmount 0.2 targets (1.1, 0.9) and moves y by
		// 0.05 times gravityDirection.
		this.extentSize = new Vector2(1 + squashAmount / 2, 1 - squashAmount / 2);
		this.extentPosition = new Vector2(0, 0 + gravityDirection * squashAmount / 4);
		this.timeValue = 0;
		// Scale, position and timer are reset first, so a new effect starts from rest even while
		// one is still running.
		this.transform.localScale = new Vector3(1, 1, this.transform.localScale[2]);
		this.transform.localPosition = new Vector3(0, 0, 0);
	}

	public virtual void Update()
	{
		// The first 0.05 s moves at 20 times the difference per second, which covers one full span
		// (20 × 0.05 = 1). The next 0.2 s returns at 5 per second, also one span, and the final
		// snap absorbs any overshoot from uneven frame times.
		if ((!(this.timeValue > 0.05f)))
		{
			this.timeValue += Time.deltaTime;
			this.transform.localScale = new Vector3(this.transform.localScale[0] + Time.deltaTime * 20 * (this.extentSize[0] - this.startingSize[0]), this.transform.localScale[1] + Time.deltaTime * 20 * (this.extentSize[1] - this.startingSize[1]), this.transform.localScale[2]);
			this.transform.localPosition = new Vector3(0, this.transform.localPosition[1] + Time.deltaTime * 20 * (this.extentPosition[1] - this.startingPosition[1]), 0);
		}
		else if ((!(this.timeValue > 0.25f)))
		{
			this.timeValue += Time.deltaTime;
			this.transform.localScale = new Vector3(this.transform.localScale[0] + Time.deltaTime * 5 * (this.startingSize[0] - this.extentSize[0]), this.transform.localScale[1] + Time.deltaTime * 5 * (this.startingSize[1] - this.extentSize[1]), this.transform.localScale[2]);
			this.transform.localPosition = new Vector3(0, this.transform.localPosition[1] + Time.deltaTime * 5 * (this.startingPosition[1] - this.extentPosition[1]), 0);
		}
		else
		{
			// Also sets the z scale to 1, which the earlier phases leave unchanged.
			this.transform.localScale = new Vector3(1, 1, 1);
			this.transform.localPosition = new Vector3(0, 0, 0);
		}
	}

	public virtual void Main()
	{
	}
}
