/*
 * On a Player-tagged entry, wakes the growInShape on the first listed object and destroys this
 * trigger so it fires only once.
 */
using UnityEngine;

[System.Serializable]
public class growInShapeTrigger : MonoBehaviour {
	public GameObject[] objectsToTurnOn = new GameObject[1];
	
	public growInShape GIS; 
	
	public virtual void Start () {
		GIS = ((growInShape)(objectsToTurnOn[ 0].GetComponent( typeof( growInShape ) )));
	}

	public virtual void OnTriggerEnter ( Collider other  ) {
		if(other.CompareTag("Player")) {
			GIS.WakeMeUp(); 

			Destroy(gameObject); 
		}
	}

	public virtual void Main() {
	}
}
