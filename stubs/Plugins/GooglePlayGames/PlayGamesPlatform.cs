// Stand-in for the Google Play games plug-in (GooglePlayGames.PlayGamesPlatform): SignOut signs out the
// player that Social.localUser signed in, so nothing more is reported until the next sign-in.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public void SignOut()
        {
            Social.HostSignOut();
        }
    }
}
