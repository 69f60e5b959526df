/*
 * Moves an object through offsets from its start position after WakeMeUp, using iTween or
 * LeanTween depending on PerformanceLimiter.CrapDevice and OverridePerformanceLimiter. While
 * awake, FixedUpdate counts internalTime. After startDelay it schedules every move at once with
 * staggered delays, or in multi-directional mode only the next offset, after which the object
 * sleeps until woken again. When the whole sequence time has passed, it restarts, re-bases at its
 * current position for a later multi-move, or sleeps.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class movingObject : MonoBehaviour {
	public bool awake;

	public float startDelay;

	public float pauseDuration;

	public string tweenType;

	public float movementDuration;

	/// <summary>
	/// Each entry is added to startPosition, not to the previous target, so every offset is
	/// measured from the recorded start.
	/// </summary>
	public Vector2[] relativeLocations;

	public bool looping;

	public bool isSticky;

	public bool isMultiMove;

	public bool isMultiDirectionalMove;

	public bool OverridePerformanceLimiter;

	private float internalTime;

	private bool starting;

	private Vector2 startPosition;

	/// <summary>
	/// Index of the next offset in multi-directional mode; each wake uses one entry and the index
	/// only grows.
	/// </summary>
	private int multiDirectionMove;

	public float AddMoreTimeForCrapDevice;

	public movingObject()
	{
		this.pauseDuration = 1;
		this.tweenType = "easeInOutQuad";
		this.movementDuration = 1;
		this.relativeLocations = new Vector2[2];
		this.looping = true;
		this.isSticky = true;
		this.starting = true;
		this.startPosition = new Vector2(0, 0);
	}

	public virtual void Awake()
	{
		// Only x and y are recorded; every move keeps the object's current z.
		this.startPosition = new Vector2(this.transform.position[0], this.transform.position[1]);
		if (this.AddMoreTimeForCrapDevice > 0 && PerformanceLimiter.CrapDevice) this.movementDuration += this.AddMoreTimeForCrapDevice;
	}

	public virtual void WakeMeUp()
	{
		this.awake = true;
	}

	public virtual void FixedUpdate()
	{
		if (this.awake)
		{
			// The starting flag lets the tweens be issued once per cycle, on the first fixed step
			// after startDelay, and not on every step.
			if ((!(this.internalTime <= this.startDelay) && this.starting))
			{
				this.starting = false;
				if (this.isMultiDirectionalMove)
				{
					// iTween runs unless the device is flagged CrapDevice with no override. The
					// LeanTween path always eases with easeInOutQuad and ignores tweenType.
					if ((PerformanceLimiter.CrapDevice && this.OverridePerformanceLimiter) || !PerformanceLimiter.CrapDevice)
					{
						iTween.MoveTo(this.gameObject, new Hash() { { "x", this.startPosition[0] + this.relativeLocations[this.multiDirectionMove][0]}, { "y", this.startPosition[1] + this.relativeLocations[this.multiDirectionMove][1]}, { "time", this.movementDuration }, { "delay", 0 }, { "easeType", this.tweenType }});
					}
					else LeanTween.move(this.gameObject, new Vector3(this.startPosition[0] + this.relativeLocations[this.multiDirectionMove][0], this.startPosition[1] + this.relativeLocations[this.multiDirectionMove][1], this.transform.position.z), this.movementDuration).setEase(LeanTweenType.easeInOutQuad).setDelay(0);
					;
					this.multiDirectionMove++;
					this.internalTime = 0;
					this.awake = false;
					// Resetting internalTime and starting means the next WakeMeUp waits startDelay
					// again before the next offset.
					this.starting = true;
				}
				else
				{
					Debug.Log(PerformanceLimiter.CrapDevice + " - " + this.OverridePerformanceLimiter + " time: " + this.internalTime);
					for (int i = 0; i < this.relativeLocations.Length; i++)
						if ((PerformanceLimiter.CrapDevice && this.OverridePerformanceLimiter) || !PerformanceLimiter.CrapDevice)
						{
							// Legs are staggered: with movementDuration 1 and pauseDuration 1, leg
							// i starts 2i seconds after scheduling, so three legs start at 0, 2
							// and 4.
							iTween.MoveTo(this.gameObject, new Hash() { { "x", this.startPosition[0] + this.relativeLocations[i][0]}, { "y", this.startPosition[1] + this.relativeLocations[i][1]}, { "time", this.movementDuration }, { "delay", i * (this.movementDuration + this.pauseDuration) }, { "easeType", this.tweenType }});
						}
						else
						{
							Debug.Log("should be leantween here...");
							LeanTween.move(this.gameObject, new Vector3(this.startPosition[0] + this.relativeLocations[i][0], this.startPosition[1] + this.relativeLocations[i][1], this.transform.position.z), this.movementDuration).setEase(LeanTweenType.easeInOutQuad).setDelay(i * (this.movementDuration + this.pauseDuration));
							;
						}
				}
			}
			// One cycle lasts startDelay plus one move and pause per offset; with startDelay 1 and
			// the figures above, three offsets end at 7 seconds.
			if ((!(this.internalTime <= (this.startDelay + (this.relativeLocations.Length * (this.movementDuration + this.pauseDuration))))))
			{
				if (this.looping)
				{
					// Looping resets to startDelay, not 0, so the first delay is not waited again,
					// and starting lets the tweens be scheduled again on a following step.
					this.internalTime = this.startDelay;
					this.starting = true;
				}
				else if (this.isMultiMove)
				{
					{
						this.internalTime = 0;
						this.awake = false;
						this.starting = true;
						// Re-basing on the current position makes the next wake's offsets relative
						// to where this run ended.
						this.startPosition = new Vector2(this.transform.position[0], this.transform.position[1]);
					}
				}
				else this.awake = false;
			}
			else this.internalTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Uses the same timing as FixedUpdate with the choice between iTween and LeanTween arranged
	/// differently. Unity does not call it by this name, so it runs only when something calls it
	/// directly.
	/// </summary>
	public virtual void FixedUpdate2()
	{
		if (this.awake)
		{
			if ((!(this.internalTime <= this.startDelay) && this.starting))
			{
				this.starting = false;
				if (this.isMultiDirectionalMove)
				{
					if (PerformanceLimiter.CrapDevice && !this.OverridePerformanceLimiter)
					{
						iTween.MoveTo(this.gameObject, new Hash() { { "x", this.startPosition[0] + this.relativeLocations[this.multiDirectionMove][0]}, { "y", this.startPosition[1] + this.relativeLocations[this.multiDirectionMove][1]}, { "time", this.movementDuration }, { "delay", 0 }, { "easeType", this.tweenType }});
					}
					else LeanTween.move(this.gameObject, new Vector3(this.startPosition[0] + this.relativeLocations[this.multiDirectionMove][0], this.startPosition[1] + this.relativeLocations[this.multiDirectionMove][1], this.transform.position.z), this.movementDuration).setEase(LeanTweenType.easeInOutQuad).setDelay(0);
					;
					this.multiDirectionMove++;
					this.internalTime = 0;
					this.awake = false;
					this.starting = true;
				}
				else
				{
					for (int i = 0; i < this.relativeLocations.Length; i++)
						if (PerformanceLimiter.CrapDevice && !this.OverridePerformanceLimiter) LeanTween.move(this.gameObject, new Vector3(this.startPosition[0] + this.relativeLocations[i][0], this.startPosition[1] + this.relativeLocations[i][1], this.transform.position.z), this.movementDuration).setEase(LeanTweenType.easeInOutQuad).setDelay(i * (this.movementDuration + this.pauseDuration));
						else
						{
							iTween.MoveTo(this.gameObject, new Hash() { { "x", this.startPosition[0] + this.relativeLocations[i][0]}, { "y", this.startPosition[1] + this.relativeLocations[i][1]}, { "time", this.movementDuration }, { "delay", i * (this.movementDuration + this.pauseDuration) }, { "easeType", this.tweenType }});
						}
				}
			}
			if ((!(this.internalTime <= (this.startDelay + (this.relativeLocations.Length * (this.movementDuration + this.pauseDuration))))))
			{
				if (this.looping)
				{
					this.internalTime = this.startDelay;
					this.starting = true;
				}
				else if (this.isMultiMove)
				{
					{
						this.internalTime = 0;
						this.awake = false;
						this.starting = true;
						this.startPosition = new Vector2(this.transform.position[0], this.transform.position[1]);
					}
				}
				else this.awake = false;
			}
			else this.internalTime += Time.deltaTime;
		}
	}

	public virtual void Main()
	{
	}
}
