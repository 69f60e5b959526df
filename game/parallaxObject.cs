using UnityEngine;

public class parallaxObject : MonoBehaviour {
	
	public float relativeMove = 0.5f;  //Move the grid relative to the camera
	private Vector2 cameraStart; //camera start point
	private Vector2 objectStart; //object start point
	private GameObject cam;
	
	public void Awake () {
		cam = GameObject.Find("standardGameCamera");
		cameraStart = new Vector2(cam.transform.position[0], cam.transform.position.y); //starting point of camera
		// Pre-offset toward the camera so the layer lines up at start: relativeMove 0.5, object x
		// 10, camera x 0 gives 5.
		transform.position = new Vector3(transform.position[0] - (relativeMove) * (transform.position[0]-cameraStart[0]),transform.position.y - (relativeMove) * (transform.position.y-cameraStart.y),transform.position.z); //offset the image so it appears properly when level starts
		objectStart = new Vector2(transform.position[0],transform.position.y); //location to calculate movement from
	}
	
	public void Update () {
		if (cam==null) cam = GameObject.Find("standardGameCamera"); //look for level camera if possible
		Vector2 cameraMovement = new Vector2(cam.transform.position[0]-cameraStart[0], cam.transform.position.y-cameraStart.y); //figure out camera movement
		// Y follows at half the X rate; relativeMove 0.5 and camera moved 4 up moves the layer 1.
		transform.position = new Vector3(objectStart[0] + (cameraMovement[0] * relativeMove),objectStart.y + (cameraMovement.y * relativeMove * 0.5f),transform.position.z); //move the image relatively to the camera, at half that rate for Y
	}
}
