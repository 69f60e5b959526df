// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms):
// a sign-in stand-in with nobody signed in. Authenticate answers false; ReportProgress records
// the report and answers false; ShowAchievementsUI is counted.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string userName { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { set; }
        void ReportProgress(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class NobodySignedIn : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { authenticationTries++; callback(false); }
            public string userName => "";
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public void ReportProgress(Action<bool> callback) { reports.Add((id, percentCompleted)); callback(false); }
        }

        public static readonly List<(string id, double progress)> reports = new List<(string, double)>();
        public static int authenticationTries, overlaysShown;
        public static ILocalUser localUser { get; } = new NobodySignedIn();
        public static IAchievement CreateAchievement() => new Achievement();
        /// <summary>
        /// Only counts the call and shows nothing, while Unity's Social.ShowAchievementsUI opens
        /// the active social platform's achievements view.
        /// </summary>
        public static void ShowAchievementsUI() => overlaysShown++;
        internal static void Reset() { reports.Clear(); authenticationTries = overlaysShown = 0; }
    }
}
