// Host side of the SDK stand-ins: Reset puts their settings, sessions and records back to their
// defaults, for a host that starts afresh (as after EngineHost.Reset).
using System;
using System.IO;

public static class PluginsHost
{
    public static void Reset()
    {
        Adunion4Unity.garageShow = false;
        Adunion4Unity.coinsIcon = false;
        Adunion4Unity.HostIconCar = -1;
        Adunion4Unity.HostTapVideoIcon = false;
        Adunion4Unity.HostDoubleTapIcon = false;
        Adunion4Unity.HostVideoIcon = null;
        Adunion4Unity.HostDoubleIcon = null;
        Adunion4Unity.HostLog.Clear();
        AdVedioCallBack.pause = false;
        AdVedioCallBack.garage = false;
        AdVedioCallBack.integralId = new int[2];

        ChartboostSDK.Chartboost.HostReward = 1;
        ChartboostSDK.Chartboost.HostLog.Clear();
        UnityEngine.Advertisements.Advertisement.game_id = null;
        UnityEngine.Advertisements.Advertisement.HostLog.Clear();
        GameAnalyticsSDK.GameAnalytics.HostEvents.Clear();

        UnityEngine.Purchasing.UnityPurchasing.HostCatalog.Clear();
        UnityEngine.Purchasing.UnityPurchasing.HostLog.Clear();

        Prime31.LoginDialog.Clear();
        Prime31.FacebookManager.Clear();
        Prime31.TwitterManager.Clear();
        Prime31.FacebookCombo.logout();
        Prime31.Facebook.HostUserId = "local";
        Prime31.Facebook.HostUserName = "Local Player";
        Prime31.Facebook.HostFolder = Path.Combine(AppContext.BaseDirectory, "FacebookPosts");
        Prime31.TwitterCombo.logout();
        Prime31.TwitterCombo.HostUserName = "local_player";
        Prime31.TwitterAndroid.HostFolder = Path.Combine(AppContext.BaseDirectory, "TwitterPosts");
        Prime31.TwitterAndroid.HostStatuses.Clear();

        Area730.Notifications.AndroidNotifications.HostScheduled.Clear();
        TouchSense.is_vibro_enabled = false;
        TouchSense.is_vibro_init_failed = false;
        TouchSense.HostPlayingEffect = -1;
        TouchSense.HostEffects.Clear();
        ScreenshotManager.HostFolder = Path.Combine(AppContext.BaseDirectory, "Screenshots");
    }
}
