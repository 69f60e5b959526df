/*
 * Kills the player on trigger entry, unless the player can swim and this is a water box. It ticks
 * an achievement, plays the death sound and spawns two effects 10 units further along z. On weak
 * devices it cuts their particles. If gameController allows restarts, the player is reset at
 * respawnLocation and the mesh pops back in. Otherwise play ends: the camera zooms to the body,
 * which then sinks or hangs from this box. Both effects are then recoloured with the player's
 * colour.
 */
using UnityEngine;

public class deathBox : MonoBehaviour {

    public bool isWaterDeathBox = true;

	public GameObject deathEffect;
	public GameObject deathEffectBang;

	private Color deathColor = Color.black;
	private Color playerColor = Color.black;
	
	private bool hasKilled = false;
	private GameObject controllerObject;
	
	public Camera cam;

	public void Awake () {
        controllerObject = GameObject.Find("Controller");
		// Takes the Camera from the scene's gameCamera object, for use in the no-restart branch.
		cam = (gameCamera.FindObjectOfType(typeof(gameCamera)) as gameCamera).GetComponent(typeof(Camera)) as Camera;
	}
	
	public void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Player")) {
			if(!hasKilled){
                bool canSwim = other.GetComponent<playerScript>().canSwim;
                // Returns before any sound, achievement or effect, so a swimmer passes through a
                // water box untouched. Non-water boxes still kill swimmers.
                if (canSwim && isWaterDeathBox) return;
				playerScript player = other.GetComponent<playerScript>();
				controllerObject.GetComponent<achievements>().achievementTicker(AchievementManager.HUGE_SUCCESS);
				player.dieSound.audio.volume = 0.3f;
				player.dieSound.audio.Play();
	
				playerColor = player.characterColor;
	
				GameObject effect = (GameObject)Instantiate(deathEffect,new Vector3(other.transform.position[0],other.transform.position[1],other.transform.position[2]+10), Quaternion.identity);
				GameObject effectBang = (GameObject)Instantiate(deathEffectBang,new Vector3(other.transform.position[0],other.transform.position[1],other.transform.position[2]+10), Quaternion.identity);
				if (PerformanceLimiter.CrapDevice){
				ParticleEmitter effectEmitter = effect.GetComponent<ParticleEmitter>();
				// Sets both minEmission and maxEmission to half the old max, so a max of 40 gives
				// a fixed 20. Halving maxEnergy shortens each particle's life.
				effectEmitter.minEmission = effectEmitter.maxEmission = effectEmitter.maxEmission * 0.5f;
				effectEmitter.maxEnergy = effectEmitter.maxEnergy * 0.5f;
				ParticleEmitter bangEmitter = effectBang.GetComponent<ParticleEmitter>();
				bangEmitter.minEmission = bangEmitter.maxEmission = bangEmitter.maxEmission * 0.5f;
				}
	
	
				gameController gc = controllerObject.GetComponent<gameController>();
                if (gc.allowRestarts){
                    player.jumping = false;
					other.transform.rigidbody.velocity = Vector3.zero;
					// Moves to the respawn XY but keeps the player's current z.
					other.transform.rigidbody.position = new Vector3(player.respawnLocation[0],player.respawnLocation[1],other.transform.rigidbody.position[2]);	
					iTween.Stop(player.visibleMesh);
					// Stop cancels any running iTween on the mesh first, so the 0.5 s
					// grow-from-zero scale does not fight an earlier tween.
					iTween.ScaleFrom(player.visibleMesh, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "delay", 0, "easeType", "easeInOutBounce"));
                } 
                else {
                    gameCamera gameCameraScript = cam.GetComponent<gameCamera>();
					// Sets a zoom size of 7 and aims the camera at the player's XY, with state
					// "Dead".
					gameCameraScript.targetCamSize = 7.0f;
					gameCameraScript.currentTarget = new Vector2(other.transform.position[0],other.transform.position[1]);
                    gameCameraScript.camState = "Dead";
                    Vector2 ct = gameCameraScript.currentTarget;
                    // Tweens the camera to that target over 0.3 s, keeping its own z.
                    LeanTween.move(cam.gameObject, new Vector3(ct[0],ct.y,cam.gameObject.transform.position.z),0.3f).setEase(LeanTweenType.easeInOutQuad);
                    gameController.playerControl = false;
                    gameController.playState = "End"; //end the game
					gameController.dying = true; //we are dying, this will fade out water
				

					if(isWaterDeathBox) {
						Vector3 destination = other.gameObject.transform.position;
						// The player sinks 12 units over 8 seconds.
						destination.y = destination.y - 12.0f;
						LeanTween.move(other.gameObject, destination, 8);
					} else {
						// Removing the collider keeps the body from entering more triggers.
						// Parenting makes it move with this box.
						Destroy(other.collider); //get rid of the player collider
						other.transform.parent = this.transform; //swing on the rope with this thing
					}
					
				}
	
				ParticleAnimator emitterTrail = effect.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
				ParticleAnimator emitterBangAnimator = effectBang.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
	
				// Writes five colour keys with the player's RGB and alphas 0, 1, 0.6, 0.4 and 0,
				// so the particles fade in and then out. Both animators get the same array.
				Color[] colArray = emitterTrail.colorAnimation;
				playerColor.a = 0;
				colArray[0] = playerColor;
				playerColor.a = 1;
				colArray[1] = playerColor;
				playerColor.a = 0.6f;
				colArray[2] = playerColor;
				playerColor.a = 0.4f;
				colArray[3] = playerColor;
				playerColor.a = 0;
				colArray[4] = playerColor;
				emitterTrail.colorAnimation = colArray;
				emitterBangAnimator.colorAnimation = colArray;
			}
		}
	}

	public void Main () {
		deathColor.a = 0.5f;
	}
}
