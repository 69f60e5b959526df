/*
 * Counts progress toward an achievement in PlayerPrefs, keyed by its ID as a string, and unlocks
 * it once the count reaches its threshold in GameCentreAndFlurry.AchievementNumbers.
 */
using UnityEngine;

[System.Serializable]
public class achievements : MonoBehaviour
{
	public achievements ()
	{
	}

	public virtual void achievementTicker (int achievementID)
	{
		// A stored -1 marks an achievement as already unlocked, so ticking stops; a threshold of 0
		// also disables counting. With a threshold of 3, the third tick unlocks it.
		if (PlayerPrefs.GetInt (achievementID + "") >= 0) {
			if (GameCentreAndFlurry.AchievementNumbers [achievementID] == 0) {
				return;
			}
			PlayerPrefs.SetInt (achievementID + "", PlayerPrefs.GetInt (achievementID + "") + 1);
			if (PlayerPrefs.GetInt (achievementID + "") >= GameCentreAndFlurry.AchievementNumbers [achievementID]) {
				Debug.Log ("Achievement Unlocked!");
				PlayerPrefs.SetInt (achievementID + "", -1);
				AchievementManager.UnlockAchievement (achievementID);
			}
		}
	}

	public virtual void Main ()
	{
	}
}
