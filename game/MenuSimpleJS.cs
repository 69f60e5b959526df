/*
 * Draws a button and, when it is clicked, uses LeanTween to scale the button's rectangle up over a
 * quarter second.
 */
using UnityEngine;

[System.Serializable]
public class MenuSimpleJS : MonoBehaviour {
	private LTRect bRect;
    
	public MenuSimpleJS () {
		bRect = new LTRect( 0, 0, 100, 50 );
	}
    
	public virtual void OnGUI () {
		if( GUI.Button(bRect.rect, "Scale") ) {
			// The target is worked out from the current size, so clicks compound: 100x50, then
			// 130x65.
			LeanTween.scale( bRect, new Vector2(bRect.rect.width, bRect.rect.height) * 1.3f, 0.25f );
		}
	}

	public virtual void Main() {
	}
}
