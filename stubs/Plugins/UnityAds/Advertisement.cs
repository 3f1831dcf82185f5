// Stand-in for Unity Ads (UnityEngine.Advertisements): supported on Android and iOS, ready once
// initialized; a shown ad plays through at once and is recorded for the host with its result.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public static class Advertisement
    {
        // What was shown: "placement: result".
        public static readonly List<string> HostLog = new List<string>();

        internal static string game_id;

        public static bool isSupported
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isInitialized
        {
            get { return game_id != null; }
        }

        public static string version
        {
            get { return typeof(Advertisement).Assembly.GetName().Version.ToString(); }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            game_id = gameId;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !string.IsNullOrEmpty(placementId);
        }

        public static void Show(string placementId)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            HostLog.Add(placementId + ": " + result);
        }
    }
}
