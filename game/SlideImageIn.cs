using UnityEngine;

[System.Serializable]
public class SlideImageIn : MonoBehaviour {
	public Texture2D grumpy;
	
	/// <summary>
	/// The tween in Start moves this rect, and OnGUI reads it each call, so the image slides with
	/// no Update code.
	/// </summary>
	private LTRect grumpyRect; 

	// Use this for initialization
	public virtual void Start () {
		// start grumpy outside the left hand side of the screen 
		grumpyRect = new LTRect(-grumpy.width, 0.5f*Screen.height-grumpy.height/2f, grumpy.width, grumpy.height);

		// tween the grumpyRect to the horizontal center of the screen and have the image move on screen using the easing type easeOutQuad
		LeanTween.move(grumpyRect, new Vector2(0.5f*Screen.width - (grumpy.width/2f), grumpyRect.rect.y), 1f, new object[]{"ease", LeanTweenType.easeOutQuad});
	}
	
	// Update is called once per OnGUI
	public virtual void OnGUI () {
		GUI.DrawTexture( grumpyRect.rect, grumpy );
	}

	public virtual void Main() {
	}
}
