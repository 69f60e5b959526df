using UnityEngine;

public class pickup : MonoBehaviour {

	private float loopDuration = 1.0f;
	private float scaleIncrease = 1.5f;
	private float loopTime = 0.0f;
	private float rand;

	private Vector3 startScale = Vector3.zero;

	public void Awake () {
		startScale = transform.localScale;
		// Tween restarts itself on completion, so the pulse and random half-turn run for the
		// object's whole life.
		Tween();
	}

	//scaling and rotating up and back down
	public void Tween () {
		// Resetting scale each loop stops tween drift from building up.
		transform.localScale = startScale;
		//up
		LeanTween.scale(this.gameObject, new Vector3(transform.localScale[0] * scaleIncrease,transform.localScale[1] * scaleIncrease,1), loopDuration * 0.5f).setEase(LeanTweenType.easeInOutQuad);
		//down
		LeanTween.scale(this.gameObject, new Vector3(transform.localScale[0],transform.localScale[1],1), loopDuration * 0.5f).setDelay(loopDuration * 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(Tween);
		//rotate half a turn either way or not at all
		rand = Random.value * 3;
		// Floor of 0..3 minus 1 gives -1, 0 or 1.
		rand = Mathf.Floor(rand) - 1;
		LeanTween.rotateAround(this.gameObject,Vector3.forward,0.5f*rand* 360,loopDuration-0.1f).setEase(LeanTweenType.easeInOutBounce);
	}

	//trigger trip
	public void OnTriggerEnter (Collider other) {
	}
}
