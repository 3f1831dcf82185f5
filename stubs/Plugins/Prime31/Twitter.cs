// Stand-in for the Prime31 Twitter plugin (TwitterCombo, TwitterAndroid, TwitterManager): the login
// dialog signs in a local player when it answers (LoginDialog) and raises loginSucceededEvent; a status
// update with an image writes the image into HostFolder and raises requestDidFinishEvent with the new
// status.
using System;
using System.Collections.Generic;
using System.IO;

namespace Prime31
{
    public static class TwitterCombo
    {
        // Host setting: the screen name of the signed-in player.
        public static string HostUserName = "local_player";

        internal static bool is_logged_in;

        public static void init(string consumerKey, string consumerSecret)
        {
            TwitterManager.OnInitialized();
        }

        public static void showLoginDialog()
        {
            LoginDialog.Open(() =>
            {
                is_logged_in = true;
                TwitterManager.OnLoginSucceeded(HostUserName);
            });
        }

        public static void logout()
        {
            is_logged_in = false;
        }

        public static bool isLoggedIn()
        {
            return is_logged_in;
        }
    }

    public static class TwitterAndroid
    {
        // Host setting: where posted images are written. The host can read the posted texts.
        public static string HostFolder = Path.Combine(AppContext.BaseDirectory, "TwitterPosts");
        public static readonly List<string> HostStatuses = new List<string>();

        private static int posts;

        public static void postStatusUpdate(string status, byte[] image)
        {
            if (!TwitterCombo.is_logged_in)
            {
                TwitterManager.OnRequestDidFail("Not logged in");
                return;
            }
            string status_id;
            try
            {
                status_id = PostedImages.Write(HostFolder, "twitter", image, ref posts);
            }
            catch (Exception e)
            {
                TwitterManager.OnRequestDidFail(e.Message);
                return;
            }
            HostStatuses.Add(status);
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["id_str"] = status_id;
            result["text"] = status;
            TwitterManager.OnRequestDidFinish(result);
        }
    }

    public static class TwitterManager
    {
        public static event Action twitterInitializedEvent;
        public static event Action<string> loginSucceededEvent;
        public static event Action<string> loginFailedEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<string> requestDidFailEvent;

        // A fresh start has no listeners (the scripts of an earlier run are gone).
        internal static void Clear()
        {
            twitterInitializedEvent = null;
            loginSucceededEvent = null;
            loginFailedEvent = null;
            requestDidFinishEvent = null;
            requestDidFailEvent = null;
        }

        internal static void OnInitialized()
        {
            if (twitterInitializedEvent != null)
                twitterInitializedEvent();
        }

        internal static void OnLoginSucceeded(string username)
        {
            if (loginSucceededEvent != null)
                loginSucceededEvent(username);
        }

        internal static void OnRequestDidFinish(object result)
        {
            if (requestDidFinishEvent != null)
                requestDidFinishEvent(result);
        }

        internal static void OnRequestDidFail(string error)
        {
            if (requestDidFailEvent != null)
                requestDidFailEvent(error);
        }
    }
}
