/*
 * Holds a rigidbody near the XY point it had in Awake, like a damped spring. Each physics step
 * first clamps any offset beyond moveLimits on either axis back to the limit and zeroes velocity
 * on that axis. It then scales velocity by falloff and pulls it back by elasticity times the
 * offset. Awake must run first so that restingPosition is set before FixedUpdate measures offsets
 * from it.
 */
using UnityEngine;

public class d : MonoBehaviour {

	public Vector2 moveLimits = new Vector2(1,1);
	public float elasticity = 1.0f;
	public float falloff = 0.7f;

	private Vector2 restingPosition = new Vector2(0,0);



	public void Awake () {
		restingPosition = new Vector2(rigidbody.position[0],rigidbody.position[1]);
	}

	public void FixedUpdate () {
		if(rigidbody.position[0] - restingPosition[0] > moveLimits[0]) {
			rigidbody.velocity = new Vector3(0,rigidbody.velocity[1],rigidbody.velocity[2]);
			// Each clamp also sets z position to 0, so the body stays on the z = 0 plane.
			rigidbody.position = new Vector3(restingPosition[0] + moveLimits[0],rigidbody.position[1],0);
			
		}
		if(rigidbody.position[0] - restingPosition[0] < -moveLimits[0]) {
			rigidbody.velocity = new Vector3(0,rigidbody.velocity[1],rigidbody.velocity[2]);
			rigidbody.position = new Vector3(restingPosition[0] - moveLimits[0],rigidbody.position[1],0);
			
		}
		if(rigidbody.position[1] - restingPosition[1] > moveLimits[1]) {
			rigidbody.velocity = new Vector3(rigidbody.velocity[0],0,rigidbody.velocity[2]);
			rigidbody.position = new Vector3(rigidbody.position[0],restingPosition[1] + moveLimits[1],0);
			
		}
		if(rigidbody.position[1] - restingPosition[1] < -moveLimits[1]) {
			rigidbody.velocity = new Vector3(rigidbody.velocity[0],0,rigidbody.velocity[2]);
			rigidbody.position = new Vector3(rigidbody.position[0],restingPosition[1] - moveLimits[1],0);
			
		}
		// Worked example with falloff 0.7 and elasticity 1: an x offset of 0.5 and x velocity of 2
		// give a new x velocity of 2*0.7 - 0.5 = 0.9. Z velocity is forced to 0.
		rigidbody.velocity = new Vector3(rigidbody.velocity[0] * falloff - elasticity*(rigidbody.position[0] - restingPosition[0]),rigidbody.velocity[1] *falloff - elasticity*(rigidbody.position[1]-restingPosition[1]),0);
	}
}
