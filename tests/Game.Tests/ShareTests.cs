// Screenshots and sharing: the complete window's photo saved to the gallery and posted to
// Facebook and Twitter. Local reminders: what the notifications plug-in has scheduled, and the
// toggle that cancels it.
using System;
using System.IO;
using System.Linq;
using Area730.Notifications;
using UnityEngine;
using Xunit;

public class ShareTests : GameTest
{
    // A profile with levels 0 and 1 finished (so level 1 and the daily random level are open), with
    // reminders allowed or not, on the map.
    void StartOnMap(string reminders = "notif_ok")
    {
        Start();
        Do("tap " + reminders);
        Main.SET_SecurePlayersPrefs("l0", 100);
        Main.SET_SecurePlayersPrefs("l1", 100);
        Restart();
        // The map draws the random level's car and road: a fixed seed draws the same ones every time.
        UnityEngine.Random.InitState(1);
        Do("tap main_play");
    }

    void StartRace(string level)
    {
        Do("tap " + level + "/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
    }

    // The daily random level has no checkpoint: the car runs out of fuel and the complete window
    // shows the race's photo, which a tap makes big with its share buttons.
    void RaceToPhoto()
    {
        StartRace("level_random");
        Do("hold butt_accel 45");
        // The race's results go to the server (none here): its error hint comes before the photo's.
        Settle();
        Do("tap complete_screenshot_preview");
        Do("wait 1");
    }

    static string[] Files(string folder)
    {
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
    }

    static TimeSpan DueIn(string key)
    {
        int id = MyNotifications.active_notifications[key].android_id;
        return AndroidNotifications.HostScheduled.Single(n => n.ID == id).DueTime - DateTime.Now;
    }

    [Fact]
    public void RacePhotoIsSavedToDiskAndPostedToFacebookAndTwitterAfterTheirLogins()
    {
        StartOnMap();
        RaceToPhoto();
        Assert.Contains("screenshot_to_disk screenshot_to_facebook screenshot_to_twitter complete_photo_back", Show());

        Do("tap screenshot_to_disk");
        Assert.Contains("hint=\"SCREENSHOT SAVED\"", Show());
        byte[] png = File.ReadAllBytes(Files(Path.Combine(Prefs, "Screenshots")).Single());
        Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(Screen.height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);

        // Not logged in: each post opens the login first and is sent when the login answers.
        Do("tap screenshot_to_facebook");
        Do("tap screenshot_to_twitter");
        Assert.True(Prime31.FacebookCombo.isSessionValid() && Prime31.TwitterCombo.isLoggedIn());
        Assert.Single(Files(Path.Combine(Prefs, "FacebookPosts")));
        Assert.Single(Files(Path.Combine(Prefs, "TwitterPosts")));
        Assert.Contains(Prime31.TwitterAndroid.HostStatuses.Single(), Translate.words.Values);
        Assert.Equal(new[] { "design ScreenshotPosted_to_disk", "design ScreenshotPosted_to_facebook", "design ScreenshotPosted_to_twitter" },
            GameAnalyticsSDK.GameAnalytics.HostEvents.Where(e => e.Contains("Screenshot")));
    }

    [Fact]
    public void LoggedInFromSettingsARacePhotoIsPostedOnceEach()
    {
        StartOnMap();
        Do("tap map_back");
        Do("tap main_settings");
        Do("tap facebook_toggle");
        Do("tap twitter_toggle");
        Assert.Contains("facebook_toggle/label=\"Connected\"; twitter_toggle/label=\"Connected\"", Show());
        Do("tap settings_close");
        Do("tap main_play");
        RaceToPhoto();
        Do("tap screenshot_to_facebook");
        Do("tap screenshot_to_facebook");
        Do("tap screenshot_to_twitter");
        Do("tap screenshot_to_twitter");
        Assert.Single(Files(Path.Combine(Prefs, "FacebookPosts")));
        Assert.Single(Files(Path.Combine(Prefs, "TwitterPosts")));
    }

    [Fact]
    public void RemindersAreScheduledAtStartAndAfterARaceStartAndTheToggleCancelsThem()
    {
        StartOnMap();
        Assert.Equal("3days 7days", string.Join(" ", MyNotifications.active_notifications.Keys));
        StartRace("level_1");
        string reminders = Do("notifications");
        Assert.Contains("fuel: 3 \"Zombie Derby 2\": \"Fuel is full again\"", reminders);
        Assert.Equal(3, AndroidNotifications.HostScheduled.Count);

        Do("tap intro_2_go");
        Do("tap butt_pause");
        Do("tap pause_to_garage");
        Do("wait 2");
        Do("tap butt_back");
        Do("tap map_back");
        Do("tap main_settings");
        Do("tap notification_toggle");
        Assert.Equal("no reminders scheduled", Do("notifications"));
        Assert.Contains("notification_toggle(lamp_off)", Show());
    }

    [Fact]
    public void EachReminderIsDueAtItsTime()
    {
        StartOnMap();
        Assert.InRange(DueIn("3days").TotalHours, 71.9, 72);
        Assert.InRange(DueIn("7days").TotalHours, 167.9, 168);
        StartRace("level_random");
        // One fuel unit spent: full again after one refill time (10 minutes, less what has run).
        Assert.InRange(DueIn("fuel").TotalMinutes, 9.5, 10);
        Do("hold butt_accel 45");
        Assert.Contains("window: complete", Show());
        // The first race of the day's random level: a new one in 24 hours.
        Assert.InRange(DueIn("l_rnd").TotalHours, 23.9, 24);
    }

    [Fact]
    public void FuelReminderIsDueWhenTheTankIsFull()
    {
        // Two units short, in a refill period that began 100 s ago: with one more spent, full 3 x 10
        // minutes after that period's start.
        Start();
        Do("tap notif_ok");
        Main.SET_SecurePlayersPrefs("l0", 100);
        Main.SET_SecurePlayersPrefs("gf", 10);
        Main.SET_NormalPlayersPrefsString("fuel_time", DateTime.Now.AddSeconds(-100).ToString());
        Restart();
        Do("tap main_play");
        StartRace("level_1");
        Assert.InRange(DueIn("fuel").TotalMinutes, 28, 28.4);
    }

    [Fact]
    public void RemindersRefusedAtFirstStartAreNotScheduledUntilTheToggleIsOn()
    {
        StartOnMap("notif_cancel");
        Assert.Empty(AndroidNotifications.HostScheduled);
        Do("tap map_back");
        Do("tap main_settings");
        Do("tap notification_toggle");
        Do("tap settings_close");
        Do("tap main_play");
        StartRace("level_1");
        Assert.Equal(new[] { 3 }, AndroidNotifications.HostScheduled.Select(n => n.ID));
        Restart();
        Do("tap main_play");
        Assert.Equal(new[] { 1, 2 }, AndroidNotifications.HostScheduled.Select(n => n.ID));
    }
}
