using UnityEngine;
using System.Collections.Generic;

public class respawnTrigger : MonoBehaviour {
	
	 public GameObject TriggerPlane;
	 public GameObject TriggerCornerPlane;
	 private object TriggerArt; //a reference to the sprite with beizer curve;
	 private List<GameObject> planeArray = new List<GameObject>(); //an array of all the gameobjects drawn in the trigger area
	 private GameObject changeSound;
     
    public bool Level87 = false;

	public void Awake () {
		changeSound = GameObject.Find("change");
	}
	public void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Player")) {
			changeSound.audio.Play();
			// Later deaths return the player to this trigger's centre until another checkpoint is
			// crossed.
			other.GetComponent<playerScript>().respawnLocation = new Vector2(transform.position.x, transform.position.y); //everywhere past here will respawn at this point
			for (int i=0;i<planeArray.Count;i++){
				GameObject plane = planeArray[i];
				// Cancel first so a second crossing during the pulse restarts it instead of
				// stacking tweens.
				LeanTween.cancel(plane);
				// Tiles are parented to the scaled trigger, so dividing by scale/4 undoes it;
				// scale 8 gives 0.75 peak and 0.5 rest, a world size of 6 then 4.
				LeanTween.scale(plane, new Vector3(1.5f/(transform.localScale.x/4),1.5f/(transform.localScale.y/4),transform.localScale.z), 0.2f).setEase(LeanTweenType.easeInOutQuad);
				LeanTween.scale(plane, new Vector3(1/(transform.localScale.x/4),1/(transform.localScale.y/4),transform.localScale.z), 0.2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.25f);
			}
		}
	}

	
	public void Main () {
		renderer.enabled = false;
		// One tile per 4 units, centred 2 units in; each gets four corner markers at plus or minus
		// 2 units. A size that is not a multiple of 4 rounds up to an extra row or column.
		for(int i =0; i < transform.localScale.x/4;i++) { //draw a square grid downwards and across, 4 by 4 grid
			for (int j = 0; j < transform.localScale.y/4; j++) {
				for (int ii = 0; ii <2;ii ++) {
					for (int jj = 0; jj <2; jj++) {
						GameObject corner = (GameObject)Instantiate(TriggerCornerPlane, new Vector3(transform.position.x - transform.localScale.x/2 +2+i*4+2*(ii*2-1) ,transform.position.y - transform.localScale.y/2 +2+j*4 +2*(jj*2-1) ,9),Quaternion.identity);
		
						corner.transform.localScale = new Vector3(0.4f,0.4f,1);
						corner.transform.parent = transform;
					} //jj
				}//ii
				GameObject plane = (GameObject)Instantiate(TriggerPlane, new Vector3(transform.position.x - transform.localScale.x/2 +2+i*4 ,transform.position.y - transform.localScale.y/2 +2+j*4 ,5.5f),Quaternion.identity);
				plane.transform.localScale = new Vector3(1,1,1);
				plane.transform.parent = transform;
				// Only the centre tiles are kept for the pulse; corners are not animated.
				planeArray.Add (plane); //add to an array we can grab later and mess with size
			} //j
		} //i
	
	}
}
