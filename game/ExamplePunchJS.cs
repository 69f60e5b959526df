/*
 * Rotates this object toward (-40, 10, 0) over one second with the punch ease. The completion
 * callback calls punchTest again, so the motion repeats for as long as the object lives.
 */
using UnityEngine;

[System.Serializable]
public class ExamplePunchJS : MonoBehaviour {
	public AnimationCurve punchCurve;

    public virtual void Awake () {
        // Sets LeanTween up to run as many as 400 tweens at once.
        LeanTween.init( 400 );
    }
    
    // Use this for initialization
    public virtual void Start () {
        punchTest();
    }
    
    public virtual void punchTest () {
        LeanTween.rotate( gameObject, new Vector3(-40f,10f,0f), 1f, new object[]{"onComplete", new System.Action(punchTest), "ease", LeanTweenType.punch} );
    }

	public virtual void Main() {
	}
}
