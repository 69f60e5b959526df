/*
 * Maps the game's integer achievement codes to per-store achievement IDs and reports unlocks to
 * one of two backends. A static flag chooses the backend: Amazon GameCircle, or Unity's Social API
 * with Google Play Games. Init fills a shared static dictionary once, and UnlockAchievement and
 * ConvertAchievement read from it. TrySocialLogin starts sign-in, SocialLoggedIn polls whether it
 * finished, and ShowOverlay opens the matching achievements UI. Init must run before either lookup
 * method, because the dictionary is null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using com.amazon.device.gamecircle;
using com.amazon.device.gamecircle.achievement;

/// <summary>
/// Every member is static, so callers use the class directly and never need an instance on a
/// GameObject.
/// </summary>
public class AchievementManager : MonoBehaviour
{

	/// <summary>
	/// Each method reads this to pick the Amazon GameCircle path or the Social/Play Games path.
	/// Init sets it back to false, so an Amazon build must set it to true after Init runs.
	/// </summary>
	public static bool AmazonBuild = false;

	/// <summary>
	/// One entry per achievement, holding its name for log output and one ID string per store. Only
	/// the android and amazon fields are ever sent to a backend; the iOS field only appears in log
	/// text.
	/// </summary>
	public struct Achievement
	{
		public string name;
		public string iOS;
		public string android;
		public string amazon;
	}

	/// <summary>
	/// This stays null until Init runs, and a non-null value is what makes Init return early on
	/// later calls.
	/// </summary>
	private static Dictionary<int, AchievementManager.Achievement> dict;

	/// <summary>
	/// Set to the signed-in player's name by ProcessAuthentication after a successful Social login;
	/// it stays null otherwise.
	/// </summary>
	public static string userInfo;

	/// <summary>
	/// This is set only on the non-Amazon path of TrySocialLogin, and it is set before the result
	/// is known.
	/// </summary>
	public static bool HasAttemptedSocialLogin;

	/// <summary>
	/// These public values are the dictionary keys, and each must be unique. If two ever match, the
	/// second dict.Add in Init throws an ArgumentException.
	/// </summary>
	public static int BE_THERE_OR_BE = 38;
	public static int DEREZZED = 39;

	public static int ELECTRIC_BOOGALOO = 40;
	public static int IM_RUBBER_YOURE_GLUE = 41;
	public static int THE_HERO_THOMAS_NEEDS = 42;
	public static int TIGHTEN_UP_THE_GRAPHICS = 43;
	public static int UP_AND_TO_THE_RIGHT = 44;
	public static int VIRIDIAN = 45;
	public static int WINTER_IS_COMING = 46;

    public static int ON_THE_HOP = 2;
    public static int DISTRACTIONS = 21;
    public static int AND_IN_THE_DARKNESS_FIND_THEM = 25;
    public static int HIDDEN_DEPTHS = 17;
    public static int THE_LAST_PLACE_YOU_LOOK = 23;
    public static int SHADES_OF_GREY49 = 29;

    public static int EXPERIENCED_JUMPER = 3;
    public static int A_TOKEN_OF_LOVE = 19;
    public static int ACHIEVEMENT_FOR_ONE = 13;
    public static int NEEDS_MORE_HATS = 30;
    public static int MARIO = 4;
    public static int THE_BREAKFAST_CLUB = 27;
    public static int THE_FINAL_MACGUFFIN = 32;

    public static int SHARED_HOBBY = 20;
    public static int A_SELFLESS_ACT = 28;
    public static int DWINDLING_CAPACITY = 22;
    public static int THOMAS_WAS_NOT_ALONE = 1;
    public static int ACHIEVEMENTS_ALL_THE_WAY_DOWN = 26;
    public static int GAMIFICATION = 14;
    public static int NOT_EXACTLY_A_TESSERACT = 18;
    public static int THEY_SEEK_IT_HERE = 16;
    public static int THATS_WHAT_YOU_GETS = 31;

    public static int PART_OF_THE_PROBLEM = 6;
    public static int DOUBLE_ACT = 15;
    public static int HUGE_SUCCESS = 5;
    public static int DARWINIAN_COLLECTION = 24;

    /// <summary>
    /// Asks the active backend for its status on each read and caches nothing. The non-Amazon
    /// branch asks PlayGamesPlatform directly, even though login goes through Social.localUser.
    /// </summary>
    public static bool SocialLoggedIn
    {
        get 
		{
			if(AmazonBuild)
			{
				return AGSClient.IsServiceReady();
			}
			else
			{ 
				return PlayGamesPlatform.Instance.IsAuthenticated(); 
			}
		}
    }

	/// <summary>
	/// Sign-in runs asynchronously. Results arrive later through ServiceReadyHandler or
	/// ProcessAuthentication, so check SocialLoggedIn before relying on them.
	/// </summary>
	public static void TrySocialLogin()
	{
		if(AmazonBuild)
		{
			AGSClient.Init (false, true, false);
			// Each call adds the handler again, so calling this twice means the handler runs twice
			// per event.
			AGSClient.ServiceReadyEvent += ServiceReadyHandler;
		}
		else
		{
			HasAttemptedSocialLogin = true;
			// Authenticate returns right away, and ProcessAuthentication runs once the platform
			// answers.
			Social.localUser.Authenticate (ProcessAuthentication);
		}
	}

	static void ServiceReadyHandler ()
	{
	}

	/// <summary>
	/// Opens the achievements UI of whichever backend AmazonBuild selects; no login check is made
	/// here.
	/// </summary>
	public static void ShowOverlay ()
	{
		if(AmazonBuild)
		{
			AGSAchievementsClient.ShowAchievementsOverlay ();
		}
		else
		{
			Social.ShowAchievementsUI ();
		}
	}

	/// <summary>
	/// On success it stores the user name in userInfo; on failure it only logs, leaving userInfo as
	/// it was.
	/// </summary>
	static void ProcessAuthentication (bool success) {
		if (success) {
			userInfo = Social.localUser.userName;
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}

	/// <summary>
	/// Builds the lookup table of 35 entries. Repeat calls return at once, so calling this from
	/// several entry points is harmless.
	/// </summary>
	public static void Init()
	{
		if(dict != null)
			return;

		// This runs before the table is built and overrides any earlier assignment, so AmazonBuild
		// can only be turned on after Init.
		AmazonBuild = false;

		dict = new Dictionary<int, AchievementManager.Achievement>();

		// A single struct variable is reused for every entry. Because it is a value type, dict.Add
		// stores a copy, and assigning a new struct afterwards does not change entries already
		// added.
		AchievementManager.Achievement ach;

		ach = new AchievementManager.Achievement();
		ach.name = "BE_THERE_OR_BE";
		ach.amazon = "TWA_0038";
		ach.iOS = "grp.TWA_0038";
		ach.android = "CgkI0-vKhYwEEAIQAA";
		dict.Add(BE_THERE_OR_BE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "DEREZZED";
		ach.amazon = "TWA_0039";
		ach.iOS = "grp.TWA_0039";
		ach.android = "CgkI0-vKhYwEEAIQAQ";
		dict.Add(DEREZZED, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "ELECTRIC_BOOGALOO";
		ach.amazon = "TWA_0040";
		ach.iOS = "grp.TWA_0040";
		ach.android = "CgkI0-vKhYwEEAIQAg";
		dict.Add(ELECTRIC_BOOGALOO, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "IM_RUBBER_YOURE_GLUE";
		ach.amazon = "TWA_0041";
		ach.iOS = "grp.TWA_0041";
		ach.android = "CgkI0-vKhYwEEAIQAw";
		dict.Add(IM_RUBBER_YOURE_GLUE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THE_HERO_THOMAS_NEEDS";
		ach.amazon = "TWA_0042";
		ach.iOS = "grp.TWA_0042";
		ach.android = "CgkI0-vKhYwEEAIQBA";
		dict.Add(THE_HERO_THOMAS_NEEDS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "TIGHTEN_UP_THE_GRAPHICS";
		ach.amazon = "TWA_0043";
		ach.iOS = "grp.TWA_0043";
		ach.android = "CgkI0-vKhYwEEAIQBQ";
		dict.Add(TIGHTEN_UP_THE_GRAPHICS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "UP_AND_TO_THE_RIGHT";
		ach.amazon = "TWA_0044";
		ach.iOS = "grp.TWA_0044";
		ach.android = "CgkI0-vKhYwEEAIQBg";
		dict.Add(UP_AND_TO_THE_RIGHT, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "VIRIDIAN";
		ach.amazon = "TWA_0045";
		ach.iOS = "grp.TWA_0045";
		ach.android = "CgkI0-vKhYwEEAIQBw";
		dict.Add(VIRIDIAN, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "WINTER_IS_COMING";
		ach.amazon = "TWA_0046";
		ach.iOS = "grp.TWA_0046";
		ach.android = "CgkI0-vKhYwEEAIQCA";
		dict.Add(WINTER_IS_COMING, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "ON_THE_HOP";
		ach.amazon = "TWA_0002";
		ach.iOS = "grp.TWA_0002";
		ach.android = "CgkI0-vKhYwEEAIQCQ";
        dict.Add(ON_THE_HOP, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "DISTRACTIONS";
		ach.amazon = "TWA_0021";
		ach.iOS = "grp.TWA_0021";
		ach.android = "CgkI0-vKhYwEEAIQCg";
        dict.Add(DISTRACTIONS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "AND_IN_THE_DARKNESS_FIND_THEM";
		ach.amazon = "TWA_0025";
		ach.iOS = "grp.TWA_0025";
		ach.android = "CgkI0-vKhYwEEAIQCw";
        dict.Add(AND_IN_THE_DARKNESS_FIND_THEM, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "HIDDEN_DEPTHS";
		ach.amazon = "TWA_0017";
		ach.iOS = "grp.TWA_0017";
		ach.android = "CgkI0-vKhYwEEAIQDA";
        dict.Add(HIDDEN_DEPTHS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THE_LAST_PLACE_YOU_LOOK";
		ach.amazon = "TWA_0023";
		ach.iOS = "grp.TWA_0023";
		ach.android = "CgkI0-vKhYwEEAIQDQ";
        dict.Add(THE_LAST_PLACE_YOU_LOOK, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "SHADES_OF_GREY49";
		ach.amazon = "TWA_0029";
		ach.iOS = "grp.TWA_0029";
		ach.android = "CgkI0-vKhYwEEAIQDg";
        dict.Add(SHADES_OF_GREY49, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "EXPERIENCED_JUMPER";
		ach.amazon = "TWA_0003";
		ach.iOS = "grp.TWA_0003";
		ach.android = "CgkI0-vKhYwEEAIQDw";
        dict.Add(EXPERIENCED_JUMPER, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "A_TOKEN_OF_LOVE";
		ach.amazon = "TWA_0019";
		ach.iOS = "grp.TWA_0019";
		ach.android = "CgkI0-vKhYwEEAIQEA";
        dict.Add(A_TOKEN_OF_LOVE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "ACHIEVEMENT_FOR_ONE";
		ach.amazon = "TWA_0013";
		ach.iOS = "grp.TWA_0013";
		ach.android = "CgkI0-vKhYwEEAIQEQ";
        dict.Add(ACHIEVEMENT_FOR_ONE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "NEEDS_MORE_HATS";
		ach.amazon = "TWA_0030";
		ach.iOS = "grp.TWA_0030";
		ach.android = "CgkI0-vKhYwEEAIQEg";
        dict.Add(NEEDS_MORE_HATS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "MARIO";
		ach.amazon = "TWA_004";
		ach.iOS = "grp.TWA_004";
		ach.android = "CgkI0-vKhYwEEAIQEw";
        dict.Add(MARIO, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THE_BREAKFAST_CLUB";
		ach.amazon = "TWA_0027";
		ach.iOS = "grp.TWA_0027";
		ach.android = "CgkI0-vKhYwEEAIQFA";
        dict.Add(THE_BREAKFAST_CLUB, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THE_FINAL_MACGUFFIN";
		ach.amazon = "TWA_0032";
		ach.iOS = "grp.TWA_0032";
		ach.android = "CgkI0-vKhYwEEAIQFQ";
        dict.Add(THE_FINAL_MACGUFFIN, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "SHARED_HOBBY";
		ach.amazon = "TWA_0020";
		ach.iOS = "grp.TWA_0020";
		ach.android = "CgkI0-vKhYwEEAIQFw";
        dict.Add(SHARED_HOBBY, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "A_SELFLESS_ACT";
		ach.amazon = "TWA_0028";
		ach.iOS = "grp.TWA_0028";
		ach.android = "CgkI0-vKhYwEEAIQGA";
        dict.Add(A_SELFLESS_ACT, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "DWINDLING_CAPACITY";
		ach.amazon = "TWA_0022";
		ach.iOS = "grp.TWA_0022";
		ach.android = "CgkI0-vKhYwEEAIQGQ";
        dict.Add(DWINDLING_CAPACITY, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THOMAS_WAS_NOT_ALONE";
		ach.amazon = "TWA_0001";
		ach.iOS = "grp.TWA_0001";
		ach.android = "CgkI0-vKhYwEEAIQGg";
        dict.Add(THOMAS_WAS_NOT_ALONE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "ACHIEVEMENTS_ALL_THE_WAY_DOWN";
		ach.amazon = "TWA_0026";
		ach.iOS = "grp.TWA_0026";
		ach.android = "CgkI0-vKhYwEEAIQGw";
        dict.Add(ACHIEVEMENTS_ALL_THE_WAY_DOWN, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "GAMIFICATION";
		ach.amazon = "TWA_0014";
		ach.iOS = "grp.TWA_0014";
		ach.android = "CgkI0-vKhYwEEAIQHA";
        dict.Add(GAMIFICATION, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "NOT_EXACTLY_A_TESSERACT";
		ach.amazon = "TWA_0018";
		ach.iOS = "grp.TWA_0018";
		ach.android = "CgkI0-vKhYwEEAIQHQ";
        dict.Add(NOT_EXACTLY_A_TESSERACT, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THEY_SEEK_IT_HERE";
		ach.amazon = "TWA_0016";
		ach.iOS = "grp.TWA_0016";
		ach.android = "CgkI0-vKhYwEEAIQHg";
        dict.Add(THEY_SEEK_IT_HERE, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "THATS_WHAT_YOU_GETS";
		ach.amazon = "TWA_0031";
		ach.iOS = "grp.TWA_0031";
		ach.android = "CgkI0-vKhYwEEAIQHw";
        dict.Add(THATS_WHAT_YOU_GETS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "PART_OF_THE_PROBLEM";
		ach.amazon = "TWA_0006";
		ach.iOS = "grp.TWA_0006";
		ach.android = "CgkI0-vKhYwEEAIQIA";
        dict.Add(PART_OF_THE_PROBLEM, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "DOUBLE_ACT";
		ach.amazon = "TWA_0015";
		ach.iOS = "grp.TWA_0015";
		ach.android = "CgkI0-vKhYwEEAIQIQ";
        dict.Add(DOUBLE_ACT, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "HUGE_SUCCESS";
		ach.amazon = "TWA_0005";
		ach.iOS = "grp.TWA_0005";
		ach.android = "CgkI0-vKhYwEEAIQIg";
        dict.Add(HUGE_SUCCESS, ach);

		ach = new AchievementManager.Achievement();
		ach.name = "DARWINIAN_COLLECTION";
		ach.amazon = "TWA_0024";
		ach.iOS = "grp.TWA_0024";
		ach.android = "CgkI0-vKhYwEEAIQIw";
        dict.Add(DARWINIAN_COLLECTION, ach);
    }

	/// <summary>
	/// Looks up the code and reports that achievement as fully complete to the selected backend,
	/// then logs an analytics event with the store ID. For example, UnlockAchievement(MARIO) finds
	/// key 4; on the non-Amazon path it reports "CgkI0-vKhYwEEAIQEw" at 100 percent. Throws a
	/// NullReferenceException if Init has not run, because dict is still null.
	/// </summary>
	public static void UnlockAchievement(int achievementId) 
	{
		AchievementManager.Achievement achievement;

		// An unknown code skips both reporting and analytics and only falls through to the error
		// log below.
		if(dict.TryGetValue(achievementId, out achievement))
		{
			Debug.Log("PerformAchievement (" + achievementId + ") : " + achievement.name + " = "
				+ achievement.android + " / " + achievement.iOS + " / " + achievement.amazon);

			if(AmazonBuild)
			{
				// GameCircle takes progress as a float percentage, so 100f unlocks the achievement
				// in a single call.
				AGSAchievementsClient.UpdateAchievementProgress(achievement.amazon, 100f, 0);
				FlurryAnalytics.Instance().LogEvent(achievement.amazon);
			}
			else
			{
				// The non-Amazon path sends the android ID through Social, so whichever Social
				// platform is active must recognise those IDs.
				IAchievement socialAchievement = Social.CreateAchievement();
				socialAchievement.percentCompleted = 100;
				socialAchievement.id = achievement.android;

				// The callback runs later and only logs the outcome. The Flurry event below is
				// sent without waiting, so analytics records the unlock even if reporting fails.
				socialAchievement.ReportProgress(result =>
					{
						if(result)
						{
							Debug.Log("Successfully reported progress for " + socialAchievement.id);
						}
						else
						{
							Debug.Log("Failed to report progress for " + socialAchievement.id);
						}
					});

				FlurryAnalytics.Instance().LogEvent(achievement.android);
			}

			// This return keeps a found achievement from also reaching the not-found log.
			return;
		}

		Debug.Log("ERROR:: ACHIEVEMENT NOT FOUND :: " + achievementId);
	}

	/// <summary>
	/// Returns the store-specific ID for a code, choosing between the Amazon and Android IDs by
	/// AmazonBuild. An unknown code returns a fixed error string rather than null, so callers must
	/// compare against that string.
	/// </summary>
	public static string ConvertAchievement(int achievementId)
	{
		AchievementManager.Achievement achievement;
		
		if(dict.TryGetValue(achievementId, out achievement))
		{
			// The log shows the Android and iOS IDs even when the Amazon ID is the one returned.
			Debug.Log("ConvertAchievementForAndroid: " + achievement.name + " = " + achievement.android
				+ " / " + achievement.iOS);
			return AmazonBuild ? achievement.amazon : achievement.android;
		}
		
		Debug.Log("ERROR:: ACHIEVEMENT NOT FOUND :: " + achievementId);
		// For example, ConvertAchievement(7) reaches this line because no entry uses key 7.
		return "Error::AchievementNotFound";
	}
}
