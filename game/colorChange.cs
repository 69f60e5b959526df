/*
 * Once woken, waits until its elapsed time passes startDelay and then starts one iTween color
 * change toward the target RGBA.
 */
using UnityEngine;


[System.Serializable]
public class colorChange : MonoBehaviour {
	public bool awake;
	public float startDelay;

	public float timeToChange;
	public string tweenType; 

	public float targetR;
	public float targetG;
	public float targetB;
	public float targetA;

	private float internalTime;
	private bool starting = true;

	public colorChange () {
		timeToChange = 1f;
		tweenType = "easeInOutQuad"; 
	}

	public virtual void WakeMeUp () {
		awake = true; 
	}

	public virtual void FixedUpdate () {
		if ( (awake == true) && (internalTime > startDelay) && (starting == true)  ) {
			// Targets are given on a 0–255 scale and divided down, so 255 becomes 1.
			iTween.ColorTo(gameObject , iTween.Hash("r", targetR/255, "g", targetG/255 , "b", targetB/255, "a", targetA/255   ,  "time", timeToChange  , "easeType", tweenType , "delay", 0 ));

			starting = false;
		}

		// Time counts from the first physics step, not from wake-up, so if the delay has already
		// passed the tween starts on the step after WakeMeUp.
		internalTime = internalTime + Time.deltaTime;
	}

	public virtual void Main() {
	}
}
