/*
 * When a Player-tagged collider first enters this trigger, wakes the colorChange on the first
 * listed object and ignores every later entry.
 */
using UnityEngine;

[System.Serializable]
public class colorChangeTrigger : MonoBehaviour {
	public GameObject[] objectsToChange = new GameObject[1];

	private bool dead; 
	public colorChange ColChn; 

	public virtual void Start () {
		// Only element 0 is used.
		ColChn = ((colorChange)(objectsToChange[ 0].GetComponent( typeof( colorChange ) )));
	}

	public virtual void OnTriggerEnter ( Collider other  ) {
		if (dead == false){
			if(other.CompareTag("Player")) {
				ColChn.WakeMeUp();
				dead = true; 
			} 
		} 
	}

	public virtual void Main() {
	}
}
