/*
 * Plays a commentary clip and ducks the music while it plays. The music volume stored on
 * GuiController tweens from 1 to 0.1 over 0.1 s, then back from 0.2 to 1 over 1.5 s once the
 * clip's length has passed. A repeating call keeps the clip's own volume scaled by the
 * CommentVolume preference.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class commentaryScript : MonoBehaviour {
	private float OpVolume;

	private GameObject controllerObject;

	public GuiController GUIC;

	public float updateVolumeFreq;

	public commentaryScript()
	{
		this.updateVolumeFreq = 0.2f;
	}

	public virtual void Awake()
	{
		// An object named exactly "commentary" gets no behaviour, because the component removes
		// itself.
		if ((this.gameObject.name != "commentary"))
		{
			LeanTween.value(this.gameObject, (float volume) => this.changeMusicVolume(volume), 1f, 0.1f, 0.1f).setEase(LeanTweenType.easeInOutQuad);
			LeanTween.value(this.gameObject, (float volume) => this.changeMusicVolume(volume), 0.2f, 1f, 1.5f).setEase(LeanTweenType.easeInOutQuad).setDelay(this.gameObject.audio.clip.length);
			// The volume set in the inspector is stored so UpdateVolume always scales from it and
			// does not compound the preference on each tick.
			this.OpVolume = this.audio.volume;
			this.controllerObject = GameObject.Find("Controller");
			this.GUIC = (GuiController)this.controllerObject.GetComponent(typeof(GuiController));
			this.InvokeRepeating("UpdateVolume", this.updateVolumeFreq, this.updateVolumeFreq);
		}
		else UnityEngine.Object.Destroy(this);
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void UpdateVolume()
	{
		this.audio.volume = this.OpVolume * PlayerPrefs.GetFloat("CommentVolume");
	}

	public virtual void Update()
	{
	}

	public virtual void changeMusicVolume(object volume)
	{
		this.GUIC.musicVolumeCommentary = RuntimeServices.UnboxSingle(volume);
	}

	public virtual void Main()
	{
	}
}
