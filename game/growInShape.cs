/*
 * Hides the object by collapsing its x and y scale in Awake. Once it is woken and past startDelay,
 * it grows back to its original size through a single LeanTween scale.
 */
using UnityEngine;

[System.Serializable]
public class growInShape : MonoBehaviour {
	public bool awake;
	public float startDelay;

	public float scaleDuration;
	public string tweenType; 

	private float internalTime;
	private bool starting;
	private Vector2 targetSize = new Vector2(0f, 0f);

	public growInShape () {
		scaleDuration = 1f;
		tweenType = "easeInOutQuad"; 
		starting = true; 
	}

	public virtual void Awake () {
		// The original x and y scale are saved before being zeroed, and z is kept, so only width
		// and height grow.
		targetSize = new Vector2(transform.localScale[0], transform.localScale[1] );
		transform.localScale = new Vector3(0 , 0, transform.localScale[2]);
	}

	public virtual void WakeMeUp () {
		awake = true; 
	}

	public virtual void FixedUpdate () {
		if ( (awake == true) && (internalTime > startDelay) && (starting == true)) {
			LeanTween.scale( gameObject, new Vector3(targetSize[0], targetSize[1], transform.localScale.z   ), scaleDuration ).setEase( LeanTweenType.easeInOutQuad ).setDelay( 0 );
			starting = false;
		}

		internalTime = internalTime + Time.deltaTime;
	}

	public virtual void Main() {
	}
}
