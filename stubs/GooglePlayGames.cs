// Stands in for the Google Play Games plug-in: nobody signs in here.

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public bool IsAuthenticated()
        {
            return false;
        }
    }
}
