using UnityEngine;

public class achievementTrigger : MonoBehaviour {
	
	public int targetAchievement;
	public bool isPickup;
	public GameObject PickupAudio;
	public GameObject pickupEffect;
	private float loopDuration = 1.0f;
	private float scaleIncrease = 1.5f;
	private float loopTime = 0.0f;
	private float rand;
	
	private bool dead = false;
	private GameObject controllerObject;
	private Vector3 startScale = Vector3.zero;
	public bool crap;
	
	public void Awake () {
		//in every level controller or achievements should be put in heirarchy tree
		controllerObject = GameObject.Find("Controller");
		//check for weak hardware
		startScale = transform.localScale;
		// Weak devices skip the tween loop and only spin in Update.
		crap = PerformanceLimiter.CrapDevice;
		if(!crap) Tween();
	}
	
	public void Update () {
		if (crap) transform.Rotate(0,0,50 * Time.deltaTime);
	}
	//scaling up and down
	public void Tween () {
		// Reset to the stored scale each loop so the up/down tweens always start from the same
		// size.
		transform.localScale = startScale;
		//up
		LeanTween.scale(this.gameObject, new Vector3(transform.localScale[0] * scaleIncrease,transform.localScale[1] * scaleIncrease,1), loopDuration * 0.5f).setEase(LeanTweenType.easeInOutQuad);
		//down
		LeanTween.scale(this.gameObject, new Vector3(transform.localScale[0],transform.localScale[1],1), loopDuration * 0.5f).setDelay(loopDuration * 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(Tween);
		//rotate half a turn either way or not at all
		rand = Random.value * 3;
		// Floor of 0..3 minus 1 gives -1, 0 or 1: half a turn either way or none.
		rand = Mathf.Floor(rand) - 1;
        LeanTween.rotateAround(this.gameObject,Vector3.forward,0.5f*rand* 360,loopDuration-0.1f).setEase(LeanTweenType.easeInOutBounce);
	}
	//trigger trip
	public void OnTriggerEnter (Collider other) {
		if (!dead) {
			if(!other.CompareTag("Player")) return; //not the player then return
			// Tweens stop when the player picks it up.
			LeanTween.cancel(this.gameObject);
			if (isPickup) {
				GameObject effect = (GameObject)Instantiate(pickupEffect,new Vector3(gameObject.transform.position[0],gameObject.transform.position[1],gameObject.transform.position[2]+10), Quaternion.identity); //do a pickup explosion emitter
				PickupAudio.audio.Play(); //play an audio effect
			}
			controllerObject.GetComponent<achievements>().achievementTicker(targetAchievement); //unlocking an achievement ticks a counter in the controller, if all are reached complete the level
			if(targetAchievement > 12 && targetAchievement < 33) AchievementManager.UnlockAchievement(targetAchievement); //only certain achievements are available as native iOS/GC items
			// Destroy takes effect at the end of the frame, so the flag blocks a second unlock
			// from another contact in the same frame.
			dead = true;
			Destroy(this.gameObject); //goodbye box
		}
	}
}
