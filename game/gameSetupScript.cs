/*
 * Main stores default preferences, resetting masterVolume to zero, then runs device analysis,
 * global setup and achievement initialisation in that order.
 */
using UnityEngine;

[System.Serializable]
public class gameSetupScript : MonoBehaviour {
	
	public gameSetupScript() {
	}
	
	public virtual void Start() {
	}
	
	public virtual void Main() {
		
		PlayerPrefs.SetInt("levelCount", 100); // or however many levels you have
		PlayerPrefs.SetFloat("masterVolume", 0);
		PerformanceLimiter.AnalyseDevice();
		Globals.Setup();
		AchievementManager.Init();
	}
	
}
