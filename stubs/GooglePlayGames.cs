// Stands in for the Google Play Games plug-in: nobody signs in here.
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Every question asked of the platform, in order ("IsAuthenticated").</summary>
        public static readonly List<string> Calls = new List<string>();

        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public bool IsAuthenticated()
        {
            Calls.Add("IsAuthenticated");
            return false;
        }
    }
}
