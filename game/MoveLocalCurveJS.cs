/*
 * Moves the logo along a path through marker points and back every 3.05 seconds, while the
 * container cube spins each frame. Each cycle switches between running with Time.timeScale at zero
 * on estimated time and running at normal scale, and the on-screen label shows which.
 */
using UnityEngine;

[System.Serializable]
public class MoveLocalCurveJS : MonoBehaviour {
	public Transform pt1;
	public Transform pt2;
	public Transform pt3;
	public Transform pt4;
	public Transform pt5;
	public AnimationCurve customAnimationCurve;

	private Transform containingCube;

	private int exampleIter;
	private System.Action[] exampleFunctions;
	private bool useEstimatedTime = true;
	private GameObject ltLogo;

	public MoveLocalCurveJS () {
		exampleFunctions = new System.Action[]{moveOnACurveExample};
	}

    public virtual void Awake () {
        LeanTween.init( 400 );
	}
    
	// Use this for initialization
	public virtual void Start () {
		ltLogo = GameObject.Find("LeanTweenLogo");
		containingCube = GameObject.Find("ContaingCube").transform;
		
		cycleThroughExamples();
	}
    
	public virtual void OnGUI () {
		GUI.Label(new Rect(0.03f*Screen.width,0.03f*Screen.height, 0.5f*Screen.width, 0.3f*Screen.height), "useEstimatedTime:"+useEstimatedTime);
	}

	// Update is called once per frame
	public virtual void Update () {	
		containingCube.transform.eulerAngles = containingCube.transform.eulerAngles+new Vector3(0f, Time.deltaTime*100f, 0f);
	}
    
	public virtual void cycleThroughExamples (){
		// Toggle the time scale between zero
		if(exampleIter==0){
			// The mode flips only when the index is 0; with a single example that is every cycle,
			// and the first call turns true into false, so timeScale starts at 1.
			useEstimatedTime = !useEstimatedTime;
			Time.timeScale = useEstimatedTime ? 0f : 1f;
		}
		
		exampleFunctions[exampleIter]();
		if(exampleIter + 1 < exampleFunctions.Length)
			exampleIter++;
		else
			exampleIter = 0;
		// Passing the current mode lets the next cycle still fire while timeScale is zero.
		LeanTween.delayedCall(3.05f, new System.Action(cycleThroughExamples), new object[]{"useEstimatedTime", useEstimatedTime});
	}
	
	public virtual void moveOnACurveExample () {
		Debug.Log("moveOnACurveExample");
		// The path starts and ends at the logo's current local position, so each run brings it
		// back to where it began.
		Vector3[] path = new Vector3[]{ltLogo.transform.localPosition, pt1.position, pt2.position, pt3.position, pt3.position, pt4.position, pt5.position, ltLogo.transform.localPosition };
		LeanTween.moveLocal( ltLogo, path, 3f).setEase( LeanTweenType.easeInQuad ).setOrientToPath(true).setUseEstimatedTime(useEstimatedTime);
	}

	public virtual void Main() {
	}
}
