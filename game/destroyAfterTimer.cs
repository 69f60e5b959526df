/*
 * Stops the particle emitter after AliveFor seconds (5 by default), then destroys the object seven
 * seconds later, at 12 seconds by default.
 */
using UnityEngine;

[System.Serializable]
public class destroyAfterTimer : MonoBehaviour {
	public float AliveFor;
	
	private float timer; 

	public destroyAfterTimer () {
		AliveFor = 5; 
	}

	public virtual void Update () {
		timer = timer+ Time.deltaTime; 
		if (timer > AliveFor) {
			particleEmitter.emit = false;
		}
		if (timer > (AliveFor+7) ) {
			Object.Destroy(gameObject); 
		}
	}

	public virtual void Main() {
	}
}
