/*
 * Adds frame time each Update. Once the total exceeds cutsceneDuration (15 seconds by default), it
 * unlocks achievement 1 and loads levelToLoad.
 */
using UnityEngine;

[System.Serializable]
public class cutsceneController : MonoBehaviour
{
	public System.String levelToLoad;
	public float cutsceneDuration;
	
	private float timeSinceStart;
	
	public cutsceneController ()
	{
		levelToLoad = "NewMenuCredits";
		cutsceneDuration = 15f;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		timeSinceStart += Time.deltaTime;
		if (!(timeSinceStart <= cutsceneDuration)) {
			AchievementManager.UnlockAchievement (1);
			Application.LoadLevel (levelToLoad);
		}
	}

	public virtual void Main ()
	{
	}
}
