// Stand-in for the Prime31 Facebook plugin (FacebookCombo, Facebook, FacebookManager): login signs in a
// local player when its dialog answers (LoginDialog), keeps it in HostUsersFile and raises
// sessionOpenedEvent; posting an image writes it into HostFolder and answers with the post's ids; the
// friends are the other players in HostUsersFile.
using System;
using System.Collections.Generic;
using System.IO;

namespace Prime31
{
    public static class FacebookCombo
    {
        internal static bool is_session_valid;
        internal static readonly List<object> permissions = new List<object>();

        public static void init()
        {
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            Login(permissions);
        }

        public static void loginWithPublishPermissions(string[] permissions)
        {
            Login(permissions);
        }

        public static void logout()
        {
            is_session_valid = false;
            permissions.Clear();
        }

        public static bool isSessionValid()
        {
            return is_session_valid;
        }

        public static object getSessionPermissions()
        {
            return new List<object>(permissions);
        }

        /// <summary>
        /// Every requested permission is granted once the dialog answers, and the lists from both
        /// login calls merge; with the real Facebook SDK the player can decline permissions.
        /// </summary>
        private static void Login(string[] granted)
        {
            LoginDialog.Open(() =>
            {
                is_session_valid = true;
                foreach (string permission in granted)
                {
                    if (!permissions.Contains(permission))
                        permissions.Add(permission);
                }
                if (!Facebook.Users().Exists(user => user.id == Facebook.HostUserId))
                    File.AppendAllText(Facebook.HostUsersFile, Facebook.HostUserId + "\t" + Facebook.HostUserName + "\n");
                FacebookManager.OnSessionOpened();
            });
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        /// <summary>
        /// Nothing in this stub raises loginFailedEvent, so a login never fails here; the real
        /// plugin raises it when a login fails or is cancelled.
        /// </summary>
        public static event Action<P31Error> loginFailedEvent;

        internal static void OnSessionOpened()
        {
            if (sessionOpenedEvent != null)
                sessionOpenedEvent();
        }

        // A fresh start has no listeners (the scripts of an earlier run are gone).
        internal static void Clear()
        {
            sessionOpenedEvent = null;
            loginFailedEvent = null;
        }
    }

    public class FacebookFriend
    {
        public string id;
        public string name;
    }

    public class FacebookFriendsResult
    {
        public List<FacebookFriend> data = new List<FacebookFriend>();
    }

    public class FacebookMeResult
    {
        public string id;
        public string name;

        public override string ToString()
        {
            return "id: " + id + ", name: " + name;
        }
    }

    public class Facebook
    {
        // Host settings: the signed-in player and where posted images are written. HostUsersFile keeps
        // the players who signed in on this machine, one "id<tab>name" a line; every phone that the host
        // starts shares it (PluginsHost.Reset leaves it).
        public static string HostUserId = "local";
        public static string HostUserName = "Local Player";
        public static string HostFolder = Path.Combine(AppContext.BaseDirectory, "FacebookPosts");
        public static string HostUsersFile = Path.Combine(Path.GetTempPath(), "FacebookUsers.txt");

        private static Facebook _instance;
        private static int posts;

        public static Facebook instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Facebook();
                return _instance;
            }
        }

        /// <summary>
        /// Answers at once from the local session flag, with no request; the real plugin asks
        /// Facebook's servers and answers later.
        /// </summary>
        public void checkSessionValidityOnServer(Action<bool> completionHandler)
        {
            completionHandler(FacebookCombo.is_session_valid);
        }

        // The answer is the Graph API's reply text, {"id": ..., "post_id": ...}.
        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            if (!FacebookCombo.is_session_valid || !FacebookCombo.permissions.Contains("publish_actions"))
            {
                completionHandler("The session has no publish_actions permission", null);
                return;
            }
            string photo_id;
            try
            {
                photo_id = PostedImages.Write(HostFolder, "facebook", image, ref posts);
            }
            catch (Exception e)
            {
                completionHandler(e.Message, null);
                return;
            }
            completionHandler(null, "{\"id\":\"" + photo_id + "\",\"post_id\":\"" + HostUserId + "_" + photo_id + "\"}");
        }

        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            if (!FacebookCombo.is_session_valid)
            {
                completionHandler("No session", null);
                return;
            }
            FacebookFriendsResult result = new FacebookFriendsResult();
            result.data.AddRange(Users().FindAll(user => user.id != HostUserId));
            completionHandler(null, result);
        }

        internal static List<FacebookFriend> Users()
        {
            List<FacebookFriend> users = new List<FacebookFriend>();
            if (File.Exists(HostUsersFile))
            {
                foreach (string line in File.ReadAllLines(HostUsersFile))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 2)
                        users.Add(new FacebookFriend { id = parts[0], name = parts[1] });
                }
            }
            return users;
        }

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            if (!FacebookCombo.is_session_valid)
            {
                completionHandler("No session", null);
                return;
            }
            FacebookMeResult result = new FacebookMeResult();
            result.id = HostUserId;
            result.name = HostUserName;
            completionHandler(null, result);
        }
    }
}
