/*
 * Counts how many Environment or Player colliders overlap a head trigger, keeping the total in the
 * parent's playerScript headColiders; the parent's own collider is never counted.
 */
using UnityEngine;

[System.Serializable]
public class headSenseCollider : MonoBehaviour
{
	public playerScript ps;

	// Use this for initialization
	public virtual void  Start (){
			
		ps = transform.parent.GetComponent (typeof(playerScript)) as playerScript;
	}

	public virtual void  OnTriggerEnter ( Collider  other ){

		if(other.CompareTag ("Environment")|| other.CompareTag ("Player")){
			GameObject otherObject = other.gameObject;
				
				if(otherObject == transform.parent.gameObject) return;
				
				// Looked up again here in case a trigger fires before Start has run.
				if(ps == null)ps = transform.parent.GetComponent (typeof(playerScript)) as playerScript;
				
				ps.headColiders+=1;
		}
	}

	public virtual void  OnTriggerExit ( Collider  other ){

		if(other.CompareTag ("Environment")|| other.CompareTag ("Player")){ GameObject otherObject = other.gameObject;
				
				if(otherObject == transform.parent.gameObject) return;
				
				ps.headColiders-=1;
		}
	}

	public virtual void  Main (){
	}
}
