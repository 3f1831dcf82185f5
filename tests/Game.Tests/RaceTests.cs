// The race (drive, fight, checkpoints and finish, crash and revive) and the rules they
// rest on, played with held race buttons on the map's levels. The server address goes nowhere, so that
// the race's result requests fail at once and leave nothing on a server.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    // Car 0 (the car of level 1) with every upgrade at its top level (wheels, fuel, gun, nitro, armour)
    // and any more saved values.
    static string[] FullCar0(params string[] more)
    {
        return new[] { "c0wh=3", "c0fuel=4", "c0gun=3", "c0nit=2", "c0arm=3" }.Concat(more).ToArray();
    }

    // The saved values set through the game's own save API (the levels before this one finished), then
    // the level started from the map with the car the garage offers for it.
    void Race(int level, params string[] saved)
    {
        EngineHost.PrefsFolder = Prefs;
        for (int i = 0; i < level; i++) Main.SET_SecurePlayersPrefs("l" + i, 300);
        foreach (string pair in saved) Main.SET_SecurePlayersPrefs(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
        PlayerPrefs.Save();
        Start("http://127.0.0.1:9/");
        Do("tap notif_ok");
        Do("tap main_play");
        Do("tap level_" + level + "/lvl_1");
        Do("tap map_go");
        Do("tap butt_go");
        Do("wait 2");
        if (level == 1) Do("tap intro_2_go");
    }

    // The number after the label on the screen, e.g. Number(Show(), "fuel ").
    static int Number(string screen, string label)
    {
        int at = screen.IndexOf(label, StringComparison.Ordinal);
        Assert.True(at >= 0, label + " not on the screen:\n" + screen);
        at += label.Length;
        int end = at;
        while (end < screen.Length && (char.IsDigit(screen[end]) || (end == at && screen[end] == '-'))) end++;
        return int.Parse(screen.Substring(at, end - at));
    }

    [Fact]
    public void AcceleratingBurnsFuelNitroBoostsAndTiltPitchesTheCarInTheAir()
    {
        Race(1, "c0nit=2", "isTiltWithButtons=1");
        string screen = Show();
        Assert.Equal(60, Number(screen, "fuel "));
        Do("hold butt_accel 3");
        screen = Show();
        int speed = Number(screen, "speed=\"");
        Assert.True(speed > 20);
        Assert.Equal(48, Number(screen, "fuel "));
        Do("hold butt_nitro 1.5");
        screen = Show();
        Assert.True(Number(screen, "speed=\"") > speed + 10);
        Assert.Equal(48, Number(screen, "fuel "));
        Assert.True(Number(screen, "%  nitro ") < 100);

        // Off the first ramp the left tilt button lifts the car's nose, the right one lowers it.
        Do("hold butt_accel 0.5");
        Do("hold butt_tilt_left 0.6");
        int up = Number(Show(), "pitch ");
        Assert.True(up > 10, "pitch " + up);
        Do("hold butt_tilt_right 1");
        Assert.True(Number(Show(), "pitch ") < up - 20);
    }

    [Fact]
    public void FuelBurnsOnlyWhileAcceleratingAndAnEmptyTankEndsTheRace()
    {
        Race(1);
        Do("hold butt_accel 2");
        Assert.Equal(52, Number(Show(), "fuel "));
        Do("wait 1");
        Assert.Equal(52, Number(Show(), "fuel "));
        bool warned = false;
        for (int i = 0; i < 40 && Number(Show(), "fuel ") > 0; i++)
        {
            Do("hold butt_accel 1");
            warned |= Show().Contains("OUT OF FUEL");
        }
        Assert.True(warned);
        // With the tank empty the accelerate button no longer drives, and the race ends as the car stops.
        int speed = Number(Show(), "speed=\"");
        Do("hold butt_accel 1");
        Assert.True(Number(Show(), "speed=\"") <= speed);
        for (int i = 0; i < 20 && !Show().Contains("window: complete"); i++) Do("wait 1");
        Assert.Contains("result_title=\"Results\"", Show());
    }

    [Fact]
    public void StandingStillEndsTheRaceAsTooSlow()
    {
        Race(1);
        Do("hold butt_accel 0.5");
        bool warned = false;
        for (int i = 0; i < 30 && !Show().Contains("window: complete"); i++)
        {
            Do("wait 0.5");
            warned |= Show().Contains("TOO SLOW");
        }
        Assert.True(warned);
        Assert.Contains("window: complete", Show());
    }

    [Fact]
    public void GunKillsAZombieAheadAndRammingKillsZombiesAndBreaksBarrelsAndBoxesWithCombos()
    {
        Race(1, FullCar0());
        Assert.Contains("ammo=\"30\"", Show());
        // The first zombie stands at z 30; the car's nose would reach it at z 28.
        Do("hold butt_accel 2.9");
        Do("hold butt_fire 0.5");
        string screen = Show();
        Assert.True(Number(screen, "race: z ") < 28);
        Assert.Equal(28, Number(screen, "ammo=\""));
        Assert.Equal(5, Number(screen, "coins=\""));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Zombie>(), z => z.transform.position.z < 40f);

        string hints = string.Empty;
        for (int i = 0; i < 50; i++)
        {
            Do("hold butt_nitro 0.1");
            hints += Show();
        }
        Assert.Contains("COMBO (X2)", hints);
        Assert.True(Number(Show(), "coins=\"") > 50);
        Assert.True(Number(Show(), "race: z ") > 180);
        // The barrels at z 55 and 125 and the box at 150 are broken (the box at 80 lies under the first jump).
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("barrel"), o => o.transform.position.z < 180f);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("wood_box_pack"), o => o.transform.position.z > 100f && o.transform.position.z < 180f);

    }

    [Fact]
    public void AFlipScoresOnLandingAndIsCountedAtTheEnd()
    {
        Race(1, FullCar0("isTiltWithButtons=1"));
        Do("hold butt_nitro 7.5");
        int points = Number(Show(), "coins=\"");
        Do("hold butt_tilt_left 1.8");
        Do("wait 1");
        string screen = Show();
        Assert.Contains("hint=\"FLIP\"", screen);
        Assert.True(Number(screen, "coins=\"") >= points + 30);
        Do("hold butt_accel 4");
        for (int i = 0; i < 10 && !Show().Contains("window: complete"); i++) Do("wait 1");
        Assert.Contains("a2c = 1 (secure)", Do("prefs a2c"));
    }

    [Fact]
    public void LandingOnTheRoofDestroysTheWheelsAndEndsTheRace()
    {
        Race(1, FullCar0("isTiltWithButtons=1", "gf=1"));
        Do("hold butt_nitro 8");
        Do("hold butt_tilt_left 1.8");
        Do("wait 1");
        Assert.Contains("hint=\"CAR CRASHED\"", Show());
        Assert.True(CarController.I.GetComponentsInChildren<WheelCollider>().Length > 0);
        Assert.DoesNotContain(CarController.I.GetComponentsInChildren<WheelCollider>(), w => w.enabled);
        Do("wait 4");
        // A lost race shows no stars, and with no global fuel left no restart.
        string screen = Show();
        Assert.Contains("window: complete", screen);
        Assert.DoesNotContain("stars ", screen);
        Assert.DoesNotContain("restart_", screen);
        Assert.Contains("a10c = 1 (secure)", Do("prefs a10c"));
    }

    // Level 1 driven to its finish with the full car 0; the complete window's screen.
    string DriveToFinish(params string[] saved)
    {
        Race(1, saved);
        Do("hold butt_accel 16");
        for (int i = 0; i < 10 && !Show().Contains("window: complete"); i++) Do("wait 1");
        Do("wait 2");
        return Show();
    }

    [Fact]
    public void CheckpointTopsUpAndTheFinishShowsTheResultsAndSavesProgressAndCounters()
    {
        Race(1, FullCar0());
        Do("hold butt_accel 10");
        string screen = Show();
        int fuel = Number(screen, "fuel "), ammo = Number(screen, "ammo=\"");
        Assert.True(Number(screen, "race: z ") < 230);
        Do("hold butt_accel 3");
        screen = Show();
        Assert.True(Number(screen, "race: z ") > 230);
        Assert.Contains("hint=\"CHECKPOINT\"", screen);
        Assert.True(Number(screen, "fuel ") > fuel);
        Assert.Equal(ammo + 10, Number(screen, "ammo=\""));

        Do("hold butt_accel 8");
        for (int i = 0; i < 10 && !Show().Contains("window: complete"); i++) Do("wait 1");
        Do("wait 2");
        screen = Show();
        int points = Number(screen, "main_block/points=\"");
        int zombies = Number(screen, "main_block/zombies=\"");
        Assert.Contains("main_block/coins_earned=\"" + points + "\"", screen);
        Assert.Contains("hp_value=\"100%\"", screen);
        Assert.Contains("default/distance=\"100.00 %\"", screen);
        Assert.Contains("coins: " + points, screen);
        Assert.Contains("l1 = " + points + " (secure)", Do("prefs l1"));
        Assert.Contains("l1d = 460 (secure)", Do("prefs l1d"));
        Assert.Contains("l1t0 = " + zombies + " (secure)", Do("prefs l1t0"));
        Assert.Contains("a1c = " + zombies + " (secure)", Do("prefs a1c"));
        // The first finish with the level's new car wears it down to the lowest HP.
        Assert.Contains("c0hp = 20 (secure)", Do("prefs c0hp"));
    }

    [Fact]
    public void CoinsEarnedArePointsTimesTheCarsHpDoubledByTheDoublerPack()
    {
        string screen = DriveToFinish(FullCar0("c0hp=25", "d3=1"));
        int points = Number(screen, "main_block/points=\"");
        Assert.Contains("hp_value=\"25%\"", screen);
        Assert.Equal(Mathf.RoundToInt(points * 0.25f) * 2, Number(screen, "coins: "));
    }

    [Fact]
    public void StarsCountTheLevelTasksDone()
    {
        // Birds are shot down on the way; the flip task was done before; 15 zombies are not reached.
        string screen = DriveToFinish(FullCar0("l1t2=1"));
        Assert.True(Number(screen, "main_block/zombies=\"") < 15);
        Assert.Contains("stars 2/3", screen);
        Assert.Equal(2, Menu.I.levels[1].GetCurrentStars(false));
    }

    [Fact]
    public void EveryZombieOfLevel1KilledReadsItsTaskCountAndTheResultsRestartSpendsAFuelUnit()
    {
        // Driven slowly, car 0 stays on the ground by each zombie.
        Race(1);
        for (int i = 0; i < 60 && !Show().Contains("window: complete"); i++)
        {
            Do("hold butt_accel 0.7");
            Do("wait 0.7");
        }
        Do("wait 3");
        string screen = Show();
        Assert.Contains("main_block/zombies=\"15/15\"", screen);
        // The free restart is the pause window's; the results' one spends a unit of the global fuel.
        Assert.DoesNotContain("restart_without_fuel", screen);
        int fuel = Number(screen, "fuel: ");
        Do("tap restart_with_fuel");
        Assert.Contains("window: gameplay_gui", Show());
        Assert.Equal(fuel - 1, Number(Show(), "fuel: "));
    }

    [Fact]
    public void TheTankBlastWrecksTheCarItsReviveVideoGoesOnAndCancelEndsTheRace()
    {
        // Level 3 with its car (2): the tank zombie at z 360 blows up beside the car.
        Race(3, "c2=1", "c2wh=3", "c2fuel=4", "c2gun=3", "c2nit=2", "c2arm=3");
        Do("hold butt_accel 15");
        Do("wait 7.5");
        Assert.Contains("window: revive", Show());
        Assert.DoesNotContain(CarController.I.GetComponentsInChildren<WheelCollider>(), w => w.enabled);
        Do("tap rewarded_revive");
        Assert.Contains("window: gameplay_gui", Show());
        Assert.All(CarController.I.GetComponentsInChildren<WheelCollider>(), w => Assert.True(w.enabled));
        int z = Number(Show(), "race: z ");
        Do("hold butt_accel 2");
        Assert.True(Number(Show(), "race: z ") > z);

        Do("tap butt_pause");
        Do("tap restart_without_fuel");
        Do("wait 2");
        Do("hold butt_accel 15");
        Do("wait 7.5");
        Assert.Contains("window: revive", Show());
        Do("tap revive_cancel");
        Assert.Contains("window: complete", Show());
        Assert.Contains("default/distance=\"59.67 %\"", Show());
    }

    [Fact]
    public void AFinishOverAMinuteSavesTheLevelsTimeDistanceAndReplayPath()
    {
        // Level 2 with its car (1) is long: its checkpoints top up the fuel on the way.
        Race(2, "c1=1", "c1fuel=4");
        for (int i = 0; i < 10 && !Show().Contains("window: complete"); i++) Do("hold butt_accel 8");
        int time = Number(Do("prefs l2t"), "l2t = ");
        Assert.True(time > 6000, "l2t " + time);
        Assert.Contains(string.Format("time_block/time=\"{0}:{1:00.00}\"", time / 6000, time % 6000 / 100f), Show());
        Assert.Contains("l2d = 1500 (secure)", Do("prefs l2d"));
        Assert.StartsWith("l2replay = 0.91i0i0i", Do("prefs l2replay"));
    }
}
