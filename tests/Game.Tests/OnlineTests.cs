// Online play (login, nickname, results and cloud save; the rating window; ghost replays)
// against the server stand-in started in-process on a free loopback port, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// IDisposable is listed again so that xUnit's call to Dispose reaches the new Dispose below, which
/// stops the server before the base class deletes the prefs folder.
/// </summary>
public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// The server keeps its state in this JSON file, apart from the prefs folder; Dispose deletes
    /// it.
    /// </summary>
    readonly string store_path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
    readonly Server server;
    readonly string url;
    /// <summary>
    /// Set by a test that stops the server itself, so that Dispose does not stop it a second time.
    /// </summary>
    bool stopped;

    public OnlineTests()
    {
        // Listening on port 0 lets the system pick a free loopback port; the probe is stopped at
        // once so that the server can bind it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new Server(port, store_path);
        server.Start();
        url = "http://127.0.0.1:" + port + "/";
    }

    public new void Dispose()
    {
        if (!stopped) server.Stop();
        File.Delete(store_path);
        base.Dispose();
    }

    // A level 1 race (level 0 done) from the map to the complete window.
    void RaceLevel1()
    {
        Main.SET_SecurePlayersPrefs("l0", 100);
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        Do("tap intro_2_go");
        // Accelerate is held for at most 8 stretches of 15 s and stops as soon as the complete
        // window is up.
        for (int i = 0; i < 8 && !Show().Contains("window: complete"); i++) Do("hold butt_accel 15");
        Assert.Contains("window: complete", Show());
    }

    /// <summary>
    /// Hides GameTest.Do inside this class, so every command is followed by Settle and the server's
    /// answers are in before the next command or assertion.
    /// </summary>
    new string Do(string line)
    {
        string answer = base.Do(line);
        Settle();
        return answer;
    }

    void StartOnline()
    {
        // The login requests go out when the game starts, so Settle waits for them before the test
        // goes on.
        Start(url);
        Settle();
    }

    void RestartOnline()
    {
        Restart(url);
        Settle();
    }

    string Store()
    {
        return File.ReadAllText(store_path);
    }

    [Fact]
    public void LoginNicknameRaceResultsAndCloudSaveChosenFromServer()
    {
        StartOnline();
        Assert.Contains("\"name\": \"Player 1\"", Store());
        Do("tap notif_ok");
        Do("tap main_settings");
        Assert.Contains("nickname=[Player 1]", Show());
        Do("type Alice");
        Do("tap settings_close");
        Assert.Contains("\"name\": \"Alice\"", Store());

        RaceLevel1();
        Assert.Contains("\"level\": 1", Store());
        Assert.Contains("\\u0022l1att\\u0022:1", Store());
        int coins = Menu.GetCoins();

        // The game is installed again on the same phone: the server's save is offered.
        EngineHost.Quit();
        // Only PlayerPrefs.txt is deleted, so the local profile starts empty while the rest of the
        // prefs folder stays.
        File.Delete(Path.Combine(Prefs, "PlayerPrefs.txt"));
        StartOnline();
        Do("tap notif_ok");
        Assert.Contains("window: saves", Show());
        Assert.Contains("save_server/coins=\"" + coins + "\"", Show());
        Do("tap save_server");
        Do("tap saves_confirm_ok");
        Assert.Contains("window: main_menu", Show());
        Assert.Equal(coins, Menu.GetCoins());
    }

    [Fact]
    public void SaveWindowOnlyForAServerSaveThisPhoneNeitherSentNorChose()
    {
        StartOnline();
        Do("tap notif_ok");
        RaceLevel1();
        int coins = Menu.GetCoins();
        for (int i = 0; i < 2; i++)
        {
            // This phone sent the save itself, so both restarts go straight to the map without the
            // save window.
            RestartOnline();
            Do("tap main_play");
            Assert.Contains("window: map", Show());
        }

        Do("tap map_back");
        Do("tap main_reset");
        Do("tap reset_ok");
        // After the reset and a restart, play brings up the server's save with the coins from the
        // race; once it is chosen, the next start offers nothing.
        RestartOnline();
        Do("tap main_play");
        Assert.Contains("save_server/coins=\"" + coins + "\"", Show());
        Do("tap save_server");
        Do("tap saves_confirm_ok");
        RestartOnline();
        Do("tap main_play");
        Assert.Contains("window: map", Show());
        Assert.Equal(coins, Menu.GetCoins());
    }

    [Fact]
    public void GooglePlayToggleSignsOutAndInAgain()
    {
        StartOnline();
        Do("tap notif_ok");
        Do("tap main_settings");
        Assert.Contains("google_play_toggle/label=\"Connected\"", Show());
        Do("tap google_play_toggle");
        Assert.Contains("google_play_toggle/label=\"Disconnected\"", Show());
        Do("tap settings_close");
        // While signed out, the achievement still completes on the phone, but no report reaches
        // Social.HostReports.
        Main.SET_SecurePlayersPrefs("a" + (int)AchivType.BIRDS_KILL + "c", 10);
        Do("tap main_achievements");
        Assert.True(Menu.I.achievements[(int)AchivType.BIRDS_KILL].status);
        Assert.Empty(Social.HostReports);
        Do("key Escape");
        Do("tap main_settings");
        Do("tap google_play_toggle");
        Assert.Contains("google_play_toggle/label=\"Connected\"", Show());
    }

    // A second phone (its own prefs folder) with the same server.
    void StartSecondPhone()
    {
        // The second phone's folder sits next to the test's own; quitting first ends phone A's
        // run, so only one game runs at a time.
        string prefs = Prefs + "_b";
        Directory.CreateDirectory(prefs);
        EngineHost.Quit();
        GameHost.Start(prefs, url);
        Settle();
        Do("tap notif_ok");
    }

    [Fact]
    public void RatingWindowShowsTabsWorldAndCountryWithOwnRow()
    {
        // Both phones start under de-DE, and the culture is set back before the rating is opened;
        // the local filter, labelled DE, still lists both players.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        StartOnline();
        Do("tap notif_ok");
        RaceLevel1();
        // Phone A's points and zombie kills are read before phone B starts, for comparison with
        // the rows the server sends.
        int kills = Achievement.GetCount((int)AchivType.ZOMBIES_KILL), total = Level.GrandTotalPoints(false);
        StartSecondPhone();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Do("tap main_rating");
        string screen = Show();
        Assert.Contains("rating_filter_local/country=\"DE\"", screen);
        // Player 1 leads with the race's points; the phone's own row, Player 2 with 0, is the
        // coloured one.
        Assert.Contains("r_pos=\"1 <color=#F75C32>2</color> \"", screen);
        Assert.Contains("r_name=\"Player 1 <color=#F75C32>Player 2</color> \"", screen);
        Assert.Contains("r_points=\"" + total + " <color=#F75C32>0</color> \"", screen);
        // Tab 1 ranks by zombie kills, so the first row's points become phone A's kill count.
        Do("tap tab_1/rating_tab");
        Assert.Contains("r_points=\"" + kills + " ", Show());
        Do("tap rating_filter_local");
        Assert.Contains("r_name=\"Player 1 <color=#F75C32>Player 2</color> \"", Show());
    }

    [Fact]
    public void GhostReplayUploadedListedGlobalAndFriendsAndRaced()
    {
        // Phone A holds a finished level 1 whose replay is not yet sent; it goes with the next race.
        StartOnline();
        Do("tap notif_ok");
        Do("tap main_settings");
        Do("tap facebook_toggle");
        Do("tap settings_close");
        Main.SET_SecurePlayersPrefs("l1", 150);
        // 6500 hundredths is the ghost's 1:05.00; with the points and path this makes a stored
        // replay that has not been sent yet.
        Menu.I.levels[1].SetRaceTime(6500);
        Menu.I.levels[1].SetReplayPointsTEMP(150);
        Menu.I.levels[1].SetReplayPathTEMP("0.9i0i0i0.9i20i0i0.9i40i0i0.9i60i0i0.9i80i0");
        RaceLevel1();
        // Once the race has sent it, the pending path is cleared and the store holds it.
        Assert.False(Menu.I.levels[1].HasReplayPathTEMP());
        Assert.Contains("\"replay\": \"0.9i0i0i0.9i20i0", Store());

        StartSecondPhone();
        Main.SET_SecurePlayersPrefs("l0", 100);
        Main.SET_SecurePlayersPrefs("l1", 50);
        Main.SET_SecurePlayersPrefs("c0fuel", 4);
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Assert.Contains("replay_line_gui/name=\"1.  Player 1\"", Show());
        Do("tap replay_tab_friends");
        Assert.DoesNotContain("replay_line_gui/name", Show());
        // GameTest points the Facebook users file at the test's own folder once, so after phone B
        // signs in, phone A's player is listed as a friend.
        Do("tap replay_facebook_login");
        Do("wait 2");
        Assert.Contains("replay_line_gui/name=\"1.  Player 1\"", Show());

        Do("tap replay_line_gui 1");
        Assert.Equal("0.9i0i0i0.9i20i0i0.9i40i0i0.9i60i0i0.9i80i0", ReplayController.current_replay.path);
        Do("tap map_go_with_ghost");
        // The ghost race, its finish and the way back to the map run without an exception.
        TextWriter stderr = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            Do("tap butt_go");
            Do("wait 3");
            Do("tap intro_2_go");
            SplineController ghost = SplineController.I;
            Assert.NotNull(ghost);
            Do("hold butt_accel 2");
            // Two seconds into the race the ghost has moved along its path, between z = 1 and 80.
            Assert.InRange(ghost.transform.position.z, 1f, 80f);
            for (int i = 0; i < 4 && !Show().Contains("window: complete"); i++) Do("hold butt_accel 10");
            Assert.Contains("ghost/nicknames=\"Player 2 <color=#EEBAB4FF>vs</color>  Player 1\"", Show());
            // Under a minute against the ghost's 1:05.00.
            Assert.Contains("result_title=\"Win\"", Show());
            Do("tap complete_to_garage");
            Do("wait 3");
            Assert.Contains("window: map", Show());
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    // A level 2 race from the map, with the list's first ghost or none, back to the map; the car
    // coasts for the given seconds after the first stretch. Gives the results' screen.
    string RaceLevel2(bool ghost, float coast)
    {
        // The list's first ghost is picked only when ghost is true; the results screen is read
        // before leaving for the map.
        Do("tap level_2/lvl_1");
        if (ghost) Do("tap replay_line_gui 1");
        Do(ghost ? "tap map_go_with_ghost" : "tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        Do("hold butt_accel 8");
        // The coast time is sent as text: 3 gives "wait 3", and 0 gives a wait of no time.
        Do("wait " + coast);
        for (int i = 0; i < 10 && !Show().Contains("window: complete"); i++) Do("hold butt_accel 8");
        string results = Show();
        Do("tap complete_to_garage");
        Do("wait 3");
        return results;
    }

    /// <summary>
    /// Turns the results' m:ss.ff time into hundredths, for example "1:05.00" into 1 × 6000 + 500 =
    /// 6500; the seconds are parsed with the invariant culture so the decimal point is read the
    /// same under any culture.
    /// </summary>
    static int Hundredths(string results)
    {
        string[] time = results.Split("time_block/time=\"")[1].Split('"')[0].Split(':');
        return int.Parse(time[0]) * 6000 + (int)Math.Round(float.Parse(time[1], CultureInfo.InvariantCulture) * 100f);
    }

    [Fact]
    public void GhostCarIsPassedThroughAndASlowerOneIsBeaten()
    {
        StartOnline();
        Do("tap notif_ok");
        foreach (string key in new[] { "l0", "l1", "c1", "c1fuel" }) Main.SET_SecurePlayersPrefs(key, key == "c1fuel" ? 4 : 1);
        Do("tap main_play");
        // A slower race with the level's car sends its replay; the same inputs then race with it and alone.
        RaceLevel2(false, 3);
        string with_ghost = RaceLevel2(true, 0);
        string alone = RaceLevel2(false, 0);
        Assert.Contains("result_title=\"Win\"", with_ghost);
        // Times within ±5 hundredths mean that the ghost did not block the car.
        Assert.InRange(Hundredths(with_ghost) - Hundredths(alone), -5, 5);
    }

    [Fact]
    public void ServerStoppedShowsErrorHintsAndTheGameGoesOn()
    {
        // The server stops before the game starts, so the login fails as well; stopped keeps
        // Dispose from stopping it again.
        server.Stop();
        stopped = true;
        StartOnline();
        Do("tap notif_ok");
        // The login's hint is gone first, so that the one on screen is the rating's.
        Do("wait 2");
        Assert.DoesNotContain("hint=", Show());
        Do("tap main_rating");
        string screen = Show();
        Assert.Contains("error=\"No internet connection\"", screen);
        Assert.Contains("hint=\"NO INTERNET CONNECTION\"", screen);
        Do("tap rating_back");
        // With no server, a race still runs to the complete window and back to the garage.
        RaceLevel1();
        Do("tap complete_to_garage");
        Do("wait 3");
        Assert.Contains("scene: garage", Show());
    }
}
