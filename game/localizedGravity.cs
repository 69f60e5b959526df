/*
 * Each physics step subtracts gravityStrength from the rigidbody's vertical velocity, which adds a
 * constant downward pull.
 */
using UnityEngine;

[System.Serializable]
public class localizedGravity : MonoBehaviour {
	public float gravityStrength;

	public virtual void FixedUpdate () {
		rigidbody.velocity = (  new Vector3(rigidbody.velocity[0], rigidbody.velocity[1]-gravityStrength, rigidbody.velocity[2]) );
	}

	public virtual void Main() {
	}
}
