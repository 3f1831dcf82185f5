// The menu: navigation, settings, map, achievements, reset, tamper check, about and the cheat
// window, the saved keys they rest on, and the engine behaviours under them.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own prefs folder from GameTest, deleted again in Dispose, and the assembly
/// attribute there makes the tests run one at a time, so the static Menu.I and Main.I seen here
/// belong to the current test's run.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void WindowNavigationBackEscapeAndExitWindow()
    {
        Start();
        // The first run's reminder question: Escape does not go back to the logos before it.
        Do("key Escape");
        Assert.Contains("window: notifications", Show());
        Do("tap notif_ok");
        // Once the reminder question is answered, the coins label of the main menu must be filled
        // in and not shown empty.
        Assert.DoesNotContain("coins=\"\"", Show());
        Do("tap main_settings");
        Assert.Contains("window: settings", Show());
        Do("key Escape");
        Assert.Contains("window: main_menu", Show());
        Do("tap main_play");
        Assert.Contains("window: map", Show());
        Do("tap map_back");
        // From the main menu, Escape opens the exit window instead of quitting at once; only
        // exit_ok asks the host to quit.
        Do("key Escape");
        Assert.Contains("window: exit", Show());
        Do("tap exit_cancel");
        Assert.Contains("window: main_menu", Show());
        Do("tap game_exit");
        Do("tap exit_ok");
        // The host only records the request in QuitRequested, so the test process goes on.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SettingsTogglesAreSavedAndRestoredOnTheNextRun()
    {
        // With no values, StartWith still saves is_notifications and restarts, so the reminder
        // window is skipped and the first tap lands on the main menu.
        StartWith();
        Do("tap main_settings");
        // Each toggle is tapped once from its default; reading the flipped values after Restart
        // shows they were saved, not just held by the running game.
        foreach (string toggle in new[] { "main_sound", "main_music", "graphics_toggle", "fps_toggle", "vibration_toggle", "tilt_toggle", "notification_toggle" })
            Do("tap " + toggle);
        Restart();
        Do("tap main_settings");
        string screen = Show();
        Assert.Contains("main_sound/cross=\"sound off\"; main_music/cross=\"music off\"; graphics_toggle/label=\"Ultra\"", screen);
        Assert.Contains("notification_toggle(lamp_off) vibration_toggle(lamp_off) graphics_toggle fps_toggle(lamp_on)", screen);
        Assert.True(Main.isTiltWithButtons);
        Assert.Equal((int)GFX.ULTRA, PlayerPrefs.GetInt("GFX"));
    }

    [Fact]
    public void MapShowsTheLevelPanelWithSavedTasksAndKeepsLockedLevelsShut()
    {
        StartWith();
        Do("tap main_play");
        // Level 1 is shut in a fresh profile: the tap finds no active button, and Do returns that
        // message instead of opening the panel.
        Assert.StartsWith("no active button", Do("tap level_1/lvl_1"));
        Do("tap level_0/lvl_1");
        Assert.Contains("main_content/lvl_name=\"Tutorial\"", Show());

        // The "l1t" key plus a task type index holds a task's saved count on level 1; with 2
        // saved, the panel shows that task as 2/2 while the unsaved one stays at 0/15.
        StartWith(("l0", 100), ("l1t" + (int)TaskType.BirdsKill, 2));
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Assert.Contains("main_content/lvl_name=\"Level 1\"; main_content/lvl_points=\"0\"; main_content/lvl_time=\"---\"; tasks/task_0=\"0/15\"; tasks/task_1=\"2/2\"", Show());
        Do("tap map_go");
        Assert.Contains("window: garage", Show());
    }

    [Fact]
    public void AchievementsWindowShowsSavedProgressAndCompletionAndReportsItToGooglePlay()
    {
        // A key of "a" plus an index plus "c" holds an achievement's count, and "a" plus an index
        // alone holds its done flag: 40 kills show as 40/100, and the FLIPS flag makes 1 of 14.
        StartWith(("a" + (int)AchivType.ZOMBIES_KILL + "c", 40), ("a" + (int)AchivType.FLIPS, 1));
        Do("tap main_achievements");
        string screen = Show();
        Assert.Contains("count=\"1/14\"", screen);
        Assert.Contains("ach_ZOMBIES_KILL/desc=\"Kill 100 zombies <color=#990000>40</color>/100", screen);
        Assert.True(Menu.I.achievements[(int)AchivType.FLIPS].status);
        // The same prefs folder is started again, so the earlier values stay; a bird count of 10
        // completes BIRDS_KILL, and opening the window reports it as progress 100.
        StartWith(("a" + (int)AchivType.BIRDS_KILL + "c", 10));
        Do("tap main_achievements");
        Assert.Contains(Social.HostReports, r => r.kind == "progress" && r.id == Scripts.GPGS.achievement_birder && r.value == 100.0);
    }

    [Fact]
    public void ResetProfileClearsProgressAndKeepsSettings()
    {
        // isSound is a setting saved as a secure value: it must outlive the reset, while the level
        // and the coins go.
        StartWith(("l0", 100), ("co", 500), ("isSound", 1));
        Do("tap main_reset");
        Do("tap reset_cancel");
        Assert.Contains("coins: 500", Show());
        Do("tap main_reset");
        Do("tap reset_ok");
        Assert.Contains("window: main_menu", Show());
        Assert.Contains("coins: 0  fuel: 12/12  level: -  car: 9 Rookie", Show());
        // The level key is removed from PlayerPrefs altogether, not set to zero.
        Assert.False(PlayerPrefs.HasKey("l0"));
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("isSound"));
    }

    [Fact]
    public void SavedValueChangedWithoutItsHashResets()
    {
        StartWith(("l0", 100), ("co", 500));
        // PlayerPrefs.SetInt writes the raw value without the hash that SET_SecurePlayersPrefs
        // keeps with it; on the next run co no longer matches and falls to 0, while l0, still
        // matching, keeps 100.
        PlayerPrefs.SetInt("co", 99999);
        Restart();
        Assert.Contains("coins: 0", Show());
        Assert.Equal(0, PlayerPrefs.GetInt("co"));
        Assert.Equal(100, Main.GET_SecurePlayersPrefs("l0"));
    }

    [Fact]
    public void AboutWindowEasterEggWakesOnTheTwentyFifthLogoTap()
    {
        StartWith();
        Do("tap main_credits");
        Assert.Contains("window: about", Show());
        for (int i = 0; i < 24; i++) Do("tap about_main_logo");
        Do("wait 4");
        Assert.DoesNotContain("credits_line", Show());
        // After 24 taps and four seconds nothing shows; the 25th tap starts the egg, and four more
        // seconds let its figures move.
        Do("tap about_main_logo");
        Do("wait 4");
        Assert.Contains("credits_line=", Show());
        Transform[] figures = Menu.I.w_about.GetComponent<AboutEasterEgg>().trans_array;
        // No figure may end with a NaN position, and the first has moved past x = -4 by then.
        Assert.All(figures, f => Assert.False(float.IsNaN(f.localPosition.x)));
        Assert.True(figures[0].localPosition.x > -4f);
    }

    [Fact]
    public void HiddenCheatWindowOpensAfterLogsAndEightDonateTaps()
    {
        StartWith(("l0", 100));
        Do("tap main_settings");
        Do("tap fps_toggle");
        Do("tap settings_close");
        Do("tap main_credits");
        Do("tap about_main_logo");
        Do("tap about_back");
        Do("tap main_play");
        // The cheat window is checked only after the eighth donate tap, with the settings, about
        // and map steps above done first.
        for (int i = 0; i < 8; i++) Do("tap donate_button");
        Assert.Contains("window: cheats", Show());
        Do("tap cheat_1000_coins");
        Do("tap cheat_decrease_fuel");
        Assert.Contains("coins: 1000  fuel: 0/12", Show());
        // Using a cheat leaves the secure flag "cheat" at 1.
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("cheat"));
    }

    // The cloud save names achievements, help pages and level tasks by their index: each must be
    // saved under the key of its own id.
    [Fact]
    public void CloudSaveCarriesAchievementHelpAndTaskKeysByIndex()
    {
        // The keys checked below are these enum values' indices: Flips gives l1t2, CRASH_CAR gives
        // a10, fire gives h1.
        StartWith(("l0", 100), ("l1", 100), ("l1t" + (int)TaskType.Flips, 1), ("a" + (int)AchivType.CRASH_CAR, 1),
            ("h" + (int)HelpPage.fire, 1));
        string saves = Menu.I.GETSaves();
        Assert.Contains("\"l1t2\":1", saves);
        Assert.Contains("\"a10\":1", saves);
        Assert.Contains("\"h1\":1", saves);
        // Help page 0 was never saved, so an h0 key would mean the fire page had been written
        // under the wrong index.
        Assert.DoesNotContain("\"h0\"", saves);
    }

    // Menu.Awake instantiates the _MainData prefab: the copy's references to its own parts point
    // into the copy, references to other assets (the car prefabs) stay on the assets.
    [Fact]
    public void MainDataCopyPointsAtItsOwnPartsAndSharesTheCarPrefabs()
    {
        StartWith();
        Transform copy = Main.I.transform.parent;
        GameObject asset = (GameObject)Resources.Load("_MainData");
        Assert.Same(Menu.I.transform, copy.parent);
        Assert.Same(copy, Translate.I.sound_script.transform.parent);
        Assert.Same(Fuel.I.transform, Fuel.I.fuel_count_label.transform.parent);
        // The copy's car prefab is the very object held by the loaded asset: it is not duplicated
        // along with the copy.
        Assert.Same(asset.GetComponentsInChildren<Main>()[0].cars[9].prefab, Main.I.cars[9].prefab);
    }

    // StartRace waits 0.7 s of game time (WaitForSeconds, scaled) and the level load then waits one
    // second of real time while the game time stands still.
    [Fact]
    public void RaceStartWaitsScaledTimeThenLoadsOnRealTime()
    {
        StartWith(("l0", 100));
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        // With the time scale at 0, the scaled 0.7 s wait does not advance, so two real seconds
        // later the garage is still up.
        Time.timeScale = 0f;
        EngineHost.RunSeconds(2f);
        Assert.Contains("window: garage", Show());
        Time.timeScale = 1f;
        EngineHost.RunSeconds(0.5f);
        Assert.Contains("window: loader", Show());
        // The loader sets the time scale to 0 itself, so the next step's progress can only come
        // from real time.
        Assert.Equal(0f, Time.timeScale);
        EngineHost.RunSeconds(1.5f);
        Assert.Contains("scene: level_1", Show());
    }

    // Camera.main is the tagged garage camera: the map switches it off and keeps the menu camera on.
    [Fact]
    public void MapSwitchesOffTheGarageCameraNotTheMenuCamera()
    {
        StartWith();
        Do("tap main_play");
        // The menu camera and the garage camera are different objects, so switching one off leaves
        // the other on.
        Assert.NotSame(Menu.I.cam_menu, WindowGUI.camera_garage);
        Assert.False(WindowGUI.camera_garage.enabled);
        Assert.True(Menu.I.cam_menu.enabled);
    }
}
