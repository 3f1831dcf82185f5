// The race's flow around the driving: pause, the tutorial pages of level 0 and the help window, the
// daily random level and the survival road.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game through text commands (tap, hold, wait, key, tilt, prefs) and reads
/// its state back from Show(), the saved values and the scene's objects.
/// </summary>
public class RaceFlowTests : GameTest
{
    // A fresh profile on level 0 (the tutorial), past its first page.
    void StartTutorial()
    {
        // Level 0 goes from map_go straight into the race, with no butt_go tap; the accelerate
        // hold after the 2 s wait is what passes the accelerate page, as the tutorial test shows.
        Start();
        Do("tap notif_ok");
        Do("tap main_play");
        Do("tap level_0/lvl_1");
        Do("tap map_go");
        Do("wait 2");
        Do("hold butt_accel 1");
    }

    // A profile with the map's levels 0-8 finished, on the map.
    void StartWithLevelsFinished()
    {
        Start();
        Do("tap notif_ok");
        // Levels 0 to 8, nine in all, are saved as finished with 100 through the secure save API;
        // Restart starts the game again on these values before the map is opened.
        for (int i = 0; i <= 8; i++) Main.SET_SecurePlayersPrefs("l" + i, 100);
        Restart();
        Do("tap main_play");
    }

    // The random level's road as RoadManager holds it: each part's name and start.
    static string Road()
    {
        // Only the first RoadManager found is read, and none found throws
        // IndexOutOfRangeException; null slots in road_parts are skipped, so two roads read the
        // same when their parts have the same names and z starts in the same order.
        RoadManager road = UnityEngine.Object.FindObjectsOfType<RoadManager>()[0];
        return string.Join(" ", road.road_parts.Where(t => t != null).Select(t => t.name + "@" + t.position.z));
    }

    [Fact]
    public void PauseStopsTheRaceAndResumesRestartsAndExitsToGarage()
    {
        StartTutorial();
        Do("tap butt_pause");
        Assert.Contains("window: pause", Show());
        // The car's z is taken while paused; after a further second it must not have moved, with
        // Time.timeScale held at 0.
        float z = CarController.I.mytrans.position.z;
        Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(z, CarController.I.mytrans.position.z);
        Do("tap pause_cancel");
        Assert.Contains("window: gameplay_gui", Show());
        Assert.Equal(1f, Time.timeScale);

        // Escape opens the same pause window as the pause button.
        Do("key Escape");
        Assert.Contains("window: pause", Show());
        // restart_without_fuel puts the car back at the start, z under 1, with the gameplay window
        // shown again.
        Do("tap restart_without_fuel");
        Assert.Contains("window: gameplay_gui", Show());
        Assert.True(CarController.I.mytrans.position.z < 1f);

        Do("key Escape");
        Do("tap pause_to_garage");
        // The 3 s wait lets the garage scene load before the screen is read.
        Do("wait 3");
        Assert.Contains("scene: garage", Show());
    }

    [Fact]
    public void TutorialPagesShowAsTheCarReachesThemAndHelpPagesTurn()
    {
        Start();
        Do("tap notif_ok");
        Do("tap main_play");
        Do("tap level_0/lvl_1");
        Do("tap map_go");
        // Each page shows as the car reaches it and is passed with its own control: accelerate, a
        // short fire, nitro, then tilt.
        Assert.Contains("page_accelerate=", Show());
        Do("wait 2");
        Do("hold butt_accel 4");
        Assert.Contains("page_fire=", Show());
        Do("wait 2");
        Do("hold butt_fire 0.2");
        Do("hold butt_accel 6");
        Assert.Contains("page_nitro=", Show());
        Do("wait 2");
        Do("hold butt_nitro 1");
        Assert.Contains("page_tilt=", Show());
        Do("wait 2");
        Do("tilt 0.5 0.3");
        Do("hold butt_accel 5");
        // Passing the pages saves h0 to h4, five keys, each as 1.
        for (int page = 0; page <= 4; page++) Assert.Contains("h" + page + " = 1", Do("prefs h" + page));

        Do("tap butt_pause");
        // Help from the pause window opens the same pages, starting on the accelerate one; next
        // and prev step one page each way, and closing goes back to the pause window.
        Do("tap help");
        Assert.Contains("page_accelerate=", Show());
        Do("tap help_page_next");
        Assert.Contains("page_fire=", Show());
        Do("tap help_page_prev");
        Assert.Contains("page_accelerate=", Show());
        Do("tap help_close");
        Assert.Contains("window: pause", Show());
        Do("tap pause_cancel");
        // "child: -" reads as no window left open over the gameplay one.
        Assert.Contains("window: gameplay_gui  child: -", Show());

        // The finished tutorial offers neither a restart nor the coins video.
        for (int i = 0; i < 4 && !Show().Contains("window: complete"); i++) Do("hold butt_accel 10");
        string screen = Show();
        Assert.Contains("complete_to_garage", screen);
        Assert.DoesNotContain("restart_", screen);
        Assert.DoesNotContain("coins_rewarded_button", screen);
    }

    [Fact]
    public void DailyRandomLevelIsBuiltFromSavedDrawsAndSurvivalRoadGrows()
    {
        StartWithLevelsFinished();
        Do("tap level_random/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        Assert.Contains("scene: _random", Show());
        // The saved path's first number, 20, matches the count of parts the EndlessLevel reports
        // on the road it built.
        Assert.StartsWith("l10_random_path = [20,", Do("prefs l10_random_path"));
        Assert.Equal(20, UnityEngine.Object.FindObjectsOfType<EndlessLevel>()[0].current_parts);

        Do("key Escape");
        Do("tap pause_to_garage");
        Do("wait 3");
        Do("tap butt_back");
        Do("tap level_survive/lvl_1");
        Do("tap map_go");
        // The garage offers the level's locked car: back to the Veteran.
        while (!Show().Contains("car: 0 ")) Do("tap car_prev");
        Do("tap butt_go");
        Do("wait 3");
        Assert.Contains("scene: _survive", Show());
        EndlessLevel survival = UnityEngine.Object.FindObjectsOfType<EndlessLevel>()[0];
        // The count is taken at the start; 24 s of accelerating must add parts ahead of the car.
        int parts = survival.current_parts;
        Do("hold butt_accel 24");
        Assert.True(survival.current_parts > parts);

        // Its results: the distance in metres with the best one and the survival table (here its error
        // hint, with no server), in place of the race's distance and time.
        for (int i = 0; i < 6 && !Show().Contains("window: complete"); i++)
        {
            // Up to six rounds of a 10 s hold and a 2 s wait, stopped once the complete window
            // shows.
            Do("hold butt_accel 10");
            Do("wait 2");
        }
        string screen = Show();
        // Both the distance and the best one must be whole numbers from 1 up with no leading zero,
        // each inside its colour tag.
        Assert.Matches("surv_distance/distance=\"<color=#D9421EFF>[1-9][0-9]* m.</color> <color=#A65E1DFF>\\(best: [1-9][0-9]* m.\\)</color>\"", screen);
        Assert.Contains("surv_rating/error=", screen);
        Assert.DoesNotContain("default/distance", screen);
        Assert.DoesNotContain("time_block/time", screen);
    }

    [Fact]
    public void RandomLevelIsRebuiltFromItsSavedPathUntilItRespawnsAfterADay()
    {
        StartWithLevelsFinished();
        Do("tap level_random/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        string path = Do("prefs l10_random_path"), road = Road();

        Restart();
        // A new seed after Restart: a road matching the first one shows it was rebuilt from
        // l10_random_path rather than drawn again.
        UnityEngine.Random.InitState(7);
        Do("tap main_play");
        Do("tap level_random/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        Assert.Equal(path, Do("prefs l10_random_path"));
        Assert.Equal(road, Road());

        // A respawn time 25 hours back is more than a day past; after Restart the saved path is
        // empty, and the next race draws a new one.
        Main.SET_NormalPlayersPrefsString("l10_respawn_time", DateTime.Now.AddHours(-25).ToString());
        Restart();
        Do("tap main_play");
        Assert.Equal("l10_random_path = ", Do("prefs l10_random_path"));
        Do("tap level_random/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 3");
        Assert.NotEqual(path, Do("prefs l10_random_path"));
    }
}
