// The garage: cars, upgrades and paints, the race start and global fuel, and the rules
// they rest on: prices by level and upgrade factor, coin limits, fuel refill by the clock.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
    // A profile that an earlier run saved (level 0 done opens the garage), then the garage of level 1.
    void GarageWith(params (string key, int value)[] saved)
    {
        StartWith(saved.Prepend(("l0", 100)).ToArray());
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Do("tap map_go");
    }

    [Fact]
    public void CarsNextPreviousBuyAndNoMoneyWindow()
    {
        GarageWith(("l1", 100), ("l2", 100), ("co", 2000), ("c0wh", 1));
        Do("tap car_next");
        Assert.Contains("car_name=\"Peacemaker\"; car_buy/price=\"1500\"", Show());
        Do("tap car_buy");
        Assert.Contains("coins: 500", Show());
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("c1"));
        Do("tap car_next");
        Do("tap car_buy");
        string screen = Show();
        Assert.Contains("child: garage_no_money", screen);
        Assert.Contains("text_1=\"You need 2500 more coins", screen);
        Do("tap no_money_cancel");
        // Car 3 is locked until level 3 is done: nothing to buy, no price.
        Do("tap car_next");
        screen = Show();
        Assert.Contains("car_name=\"Speedy\"", screen);
        Assert.DoesNotContain("price=", screen);
        for (int i = 0; i < 3; i++) Do("tap car_prev");
        Assert.Contains("child: -", Show());
        Assert.Contains("car: 0 Veteran", Show());
    }

    [Fact]
    public void CarHpUnderAHundredGainsAPercentEachMinute()
    {
        GarageWith(("c0hp", 20));
        Assert.Contains("hp_value=\"20%\"", Show());
        Do("wait 60");
        string screen = Show();
        Assert.Contains("hp_value=\"21%\"", screen);
        Assert.Contains("hp_refill/timer=\"0:", screen);
        Assert.Equal(21, Main.GET_SecurePlayersPrefs("c0hp"));
        Main.SET_SecurePlayersPrefs("c0hp", 99);
        Do("wait 60");
        screen = Show();
        Assert.Contains("hp_value=\"100%\"", screen);
        Assert.DoesNotContain("timer=", screen);
    }

    [Fact]
    public void UpgradesBuyDialogPriceByLevelBuyToMaximumAndPaint()
    {
        GarageWith(("co", 2000));
        Assert.Contains("child: garage_tutorial", Show());
        int[] prices = { 100, 200, 400 };
        foreach (int price in prices)
        {
            Do("tap wh");
            Assert.Contains("item_price=\"" + price + "\"", Show());
            Do("tap item_ok");
            // The first upgrade ends the garage tutorial: it does not come back over the garage.
            Assert.Contains("child: -", Show());
        }
        Assert.Equal(3, Main.GET_SecurePlayersPrefs("c0wh"));
        Assert.Contains("item_wh/price=\"max\"", Show());
        Do("tap wh");
        Assert.Contains("buy_title=\"Bought\"", Show());
        Do("tap butt_paint_or_upgrades");
        Do("tap d_1");
        Do("tap item_ok");
        Assert.Contains("item_d_1/selected=\"selected\"", Show());
        Assert.Contains("coins: 1000", Show());
    }

    [Fact]
    public void RaceStartSpendsFuelAndLoadsTheLevelOrShowsFuelLowWhenEmpty()
    {
        GarageWith();
        Do("tap butt_go");
        Do("wait 3");
        Assert.Contains("fuel: 11/12  level: level_1 (level_1)  car: 0 Veteran  scene: level_1", Show());

        GarageWith(("gf", 0));
        Do("tap butt_go");
        Do("wait 3");
        Assert.Contains("window: fuel_low", Show());
        Assert.Contains("scene: garage", Show());
    }

    // Minutes away with 5 units: the units of the whole 10-minute periods come back, the rest of
    // a period carries over to the next start, and the tank stops at 12.
    [Theory]
    [InlineData(9, 5)]
    [InlineData(25, 7)]
    [InlineData(600, 12)]
    public void GlobalFuelRefillsOneUnitEveryTenMinutesByTheClock(int minutesAway, int fuel)
    {
        Start();
        Main.SET_SecurePlayersPrefs("gf", 5);
        Main.SET_NormalPlayersPrefsString("fuel_time", DateTime.Now.AddMinutes(-minutesAway).ToString());
        Restart();
        Assert.Equal(fuel, Fuel.GetGlobalFuel());
        Restart();
        Assert.Equal(fuel, Fuel.GetGlobalFuel());
    }

    [Fact]
    public void UpgradePricesFollowTheCarsUpgradeFactorRoundedToTens()
    {
        GarageWith(("l1", 100), ("c1", 1));
        Do("tap car_next");
        string screen = Show();
        Assert.Contains("car: 1 Peacemaker", screen);
        Assert.Contains("item_wh/price=\"150\"", screen);
        Assert.Contains("item_arm/price=\"220\"", screen);
        Assert.Contains("item_nit/price=\"300\"", screen);
    }

    [Fact]
    public void CoinsStayBetweenZeroAndMaxCoins()
    {
        GarageWith(("co", 99500));
        Menu.I.AddCoins(1000, null, null);
        Assert.Equal(Menu.I.MaxCoins(), Menu.GetCoins());
        Menu.I.DecreaseCoins(200000, "Upgrade", "test");
        Assert.Equal(0, Menu.GetCoins());
    }
}
