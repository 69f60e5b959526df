// Stands in for the Amazon GameCircle plug-in: the service never becomes ready here.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.amazon.device.gamecircle
{
    public class AGSClient
    {
        /// <summary>
        /// What the client was given, in order: "Init(False, True, False)", "ServiceReadyEvent +=".
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>Never raised: the service does not become ready.</summary>
        public static event Action ServiceReadyEvent
        {
            add { Calls.Add("ServiceReadyEvent +="); }
            remove { }
        }

        public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
        {
            Calls.Add("Init(" + supportsLeaderboards + ", " + supportsAchievements + ", " + supportsWhispersync + ")");
        }

        public static bool IsServiceReady()
        {
            return false;
        }
    }
}

namespace com.amazon.device.gamecircle.achievement
{
    public class AGSAchievementsClient
    {
        /// <summary>
        /// What the client was given, in order: "UpdateAchievementProgress(id, progress, userData)"
        /// (progress in invariant culture) and "ShowAchievementsOverlay".
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        public static void UpdateAchievementProgress(string achievementId, float progress, int userData)
        {
            Calls.Add(string.Format(CultureInfo.InvariantCulture, "UpdateAchievementProgress({0}, {1}, {2})",
                achievementId, progress, userData));
        }

        public static void ShowAchievementsOverlay()
        {
            Calls.Add("ShowAchievementsOverlay");
        }
    }
}
