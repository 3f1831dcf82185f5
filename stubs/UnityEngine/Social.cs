// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms, a sign-in stand-in that signs in a
// local player when asked (and out, for the sign-in platform's plug-in) and records what is reported in a
// list the host can read.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public class HostReport
        {
            public string kind;
            public string id;
            public double value;

            public override string ToString()
            {
                return kind + " " + id + " " + value;
            }
        }

        private class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "";
            public string userName { get; private set; } = "";
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                id = HostPlayerId;
                userName = HostPlayerName;
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        // Host side: the player that signs in, and everything reported while signed in, oldest first.
        public static string HostPlayerId = "local_player";
        public static string HostPlayerName = "Player";
        public static readonly List<HostReport> HostReports = new List<HostReport>();

        private static LocalUser local_user = new LocalUser();

        // The sign-in platform's sign-out, which the Google Play games stand-in calls: the player is
        // signed out until Authenticate is called again.
        public static void HostSignOut()
        {
            local_user = new LocalUser();
        }

        internal static void Reset()
        {
            local_user = new LocalUser();
            HostPlayerId = "local_player";
            HostPlayerName = "Player";
            HostReports.Clear();
        }

        public static ILocalUser localUser { get { return local_user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("progress", achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score", board, score, callback);
        }

        public static void ShowAchievementsUI()
        {
            Report("achievements_ui", "", 0, null);
        }

        public static void ShowLeaderboardUI()
        {
            Report("leaderboard_ui", "", 0, null);
        }

        private static void Report(string kind, string id, double value, Action<bool> callback)
        {
            if (local_user.authenticated) HostReports.Add(new HostReport { kind = kind, id = id, value = value });
            if (callback != null) callback(local_user.authenticated);
        }
    }
}
