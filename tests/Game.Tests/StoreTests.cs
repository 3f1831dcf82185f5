// The store packs (Purchaser and the donate window) and the ads (MyAdvertising's rewarded videos,
// interstitials and promos, and the Adunion icons) on their SDK stand-ins.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test starts through StartInGarage and checks coins, saved keys and the store and ad logs
/// the game writes to.
/// </summary>
public class StoreTests : GameTest
{
    // A profile past the tutorial level (so the donate button shows), in the garage with level 1 chosen.
    // Saved values: an int is a secure one, a string a plain one.
    void StartInGarage(params (string key, object value)[] saved)
    {
        // Nothing is tapped between Start and Restart: the values go in through the save API, and
        // Restart starts the game again to read them.
        Start();
        Main.SET_SecurePlayersPrefs("l0", 100);
        Main.SET_SecurePlayersPrefs("is_notifications", 1);
        // An int is saved secure and a string plain; any other value type fails the (int) cast
        // with InvalidCastException.
        foreach (var pair in saved)
            if (pair.value is string) Main.SET_NormalPlayersPrefsString(pair.key, (string)pair.value);
            else Main.SET_SecurePlayersPrefs(pair.key, (int)pair.value);
        Restart();
        Do("tap main_play");
        Do("tap level_1/lvl_1");
        Do("tap map_go");
    }

    // A level 1 race left through the pause window, back in the garage.
    void RaceAndBack()
    {
        Do("tap butt_go");
        Do("wait 3");
        Do("key Escape");
        Do("tap pause_to_garage");
        Do("wait 3");
    }

    // Minutes in the garage pass in long frames and physics steps (nothing moves there).
    void WaitInGarage(int seconds)
    {
        // The fixed step is kept here because it is changed below and must come back as it was.
        float fixed_step = Time.fixedDeltaTime;
        // Frames and physics steps each cover Time.maximumDeltaTime, so minutes pass in fewer
        // steps; afterwards the frame time goes back to 1/30 s, not to a kept value.
        EngineHost.FrameTime = Time.fixedDeltaTime = Time.maximumDeltaTime;
        Do("wait " + seconds);
        EngineHost.FrameTime = 1f / 30f;
        Time.fixedDeltaTime = fixed_step;
    }

    // The store's paid answer, which its stand-in never gives: a Google Play receipt for the pack, signed
    // with a key of the test's own, handed to the game's store listener as the store would.
    static PurchaseProcessingResult Paid(string pack)
    {
        // The purchase data names this app's identifier and the pack; this JSON string is what the
        // signature covers.
        string json = JsonConvert.SerializeObject(new { orderId = "GPA.1", packageName = Application.identifier, productId = pack, purchaseTime = 0, purchaseState = 0, purchaseToken = "token" });
        // A new 2048-bit RSA key is made on each call, and the JSON's UTF-8 bytes are signed with
        // SHA-1 and PKCS#1 padding; with the platform left as the test starts, ProcessPurchase
        // answers Pending for this receipt.
        string signature = Convert.ToBase64String(RSA.Create(2048).SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        Product product = new Product(new ProductDefinition(pack, pack, ProductType.Consumable), new ProductMetadata("$0.99", pack, "USD", 0.99m), true);
        // The signed JSON and its signature are nested as a JSON string in Payload, inside the
        // outer receipt JSON with the store name and transaction id.
        product.receipt = JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = "GPA.1", Payload = JsonConvert.SerializeObject(new { json, signature }) });
        // ProcessPurchase is reached through the IStoreListener interface on Purchaser.I, so the
        // grant runs the same path a store answer would.
        return ((IStoreListener)Purchaser.I).ProcessPurchase(new PurchaseEventArgs(product));
    }

    static int Interstitials()
    {
        // Interstitials are counted across two ad logs: lines starting "video:" in one and
        // "interstitial" in the other.
        return UnityEngine.Advertisements.Advertisement.HostLog.Count(l => l.StartsWith("video:")) + ChartboostSDK.Chartboost.HostLog.Count(l => l.StartsWith("interstitial"));
    }

    [Fact]
    public void DonateWindowShowsStorePricesAndAPackAnswersUnpaidGrantingNothing()
    {
        StartInGarage();
        Do("tap donate_button");
        string screen = Show();
        Assert.Contains("window: donate", screen);
        Assert.Contains("d3/price=\"$2.99\"; d4/price=\"$4.99\"", screen);
        // Tapped twice, the pack is asked for twice and each answer is unpaid; the window stays
        // open, coins stay 0, no d3 key is saved and interstitials stay on.
        Do("tap d3");
        Do("tap d3");
        Assert.Contains("adunion: pay donate_pack_3: unpaid\nadunion: pay donate_pack_3: unpaid", Do("ads"));
        screen = Show();
        Assert.Contains("window: donate", screen);
        Assert.Contains("coins: 0", screen);
        Assert.False(PlayerPrefs.HasKey("d3"));
        Assert.True(Menu.is_adv_show_interstitial);
    }

    [Fact]
    public void RewardedVideosInTheDonateWindowAndGarageGrantOnceAVideo()
    {
        // From 225 coins the wheels upgrade leaves 125, so it costs 100 here.
        StartInGarage(("co", 225));
        // The first bought upgrade lets the garage offer one of wheels, gun or nitro free for a video.
        Do("tap wh");
        Do("tap item_ok");
        // The free item is read from the screen, the one priced "Free", and its name also forms
        // the saved c0 key checked below.
        string free = Regex.Match(Show(), "item_(\\w+)/price=\"Free\"").Groups[1].Value;
        Do("tap " + free);
        Do("tap item_ok_rewarded");
        // After one video the rewarded button is gone, so a second tap finds no active button.
        Assert.StartsWith("no active button", Do("tap item_ok_rewarded"));
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("c0" + free));
        Assert.Contains("coins: 125", Show());

        Do("tap donate_button");
        // The donate video adds 500 coins: 125 becomes 625.
        Do("tap donate_coins_rewarded");
        Assert.Contains("coins: 625", Show());
        Do("tap donate_cancel");

        // The Adunion icon on car 1: its video unlocks the car, then the icon pays 500 coins a video.
        Assert.Equal("no video icon shown", Do("icon"));
        Do("tap car_next");
        // The first icon video goes to car 1; the next two pay 500 each, taking 625 to 1625.
        Do("icon");
        Assert.Contains("car_buy", Show());
        Do("icon");
        Do("icon");
        Assert.Contains("coins: 1625", Show());
        // Five videos in all: the free upgrade's, the donate window's and the three icon ones.
        Assert.Equal(5, Adunion4Unity.HostLog.Count(l => l == "video finished"));
    }

    [Fact]
    public void ResultsCoinsVideoPaysOnceARace()
    {
        StartInGarage();
        Do("tap butt_go");
        Do("wait 3");
        Do("tap intro_2_go");
        Do("hold butt_accel 50");
        Do("wait 25");
        Assert.Contains("window: complete", Show());
        int coins = Menu.GetCoins();
        // Two taps, yet the coins grow by coins_rewarded only once, and that reward is at least
        // 10.
        Do("tap coins_rewarded_button");
        Do("tap coins_rewarded_button");
        Assert.True(Menu.coins_rewarded >= 10);
        Assert.Equal(coins + Menu.coins_rewarded, Menu.GetCoins());
        Assert.Equal(2, Adunion4Unity.HostLog.Count(l => l == "video finished"));
    }

    [Fact]
    public void StarterPackPopupAfterTheThirdLostTryBuysItsPack()
    {
        // With l1att at 2 this lost try is the third, after which the garage shows the starter
        // pack popup.
        StartInGarage(("l1att", 2));
        Do("tap butt_go");
        Do("wait 3");
        Do("tap intro_2_go");
        // A 2 s hold and a 30 s wait leave the race to end on its own.
        Do("hold butt_accel 2");
        Do("wait 30");
        Do("tap complete_to_garage");
        Do("wait 3");
        Assert.Contains("window: starter_pack", Show());
        Do("tap d6");
        Assert.Contains("adunion: pay donate_pack_6: unpaid", Do("ads"));
    }

    [Fact]
    public void FuelVideoGivesOneFuelAndTheEmptyTankPromoShowsOnce()
    {
        // gf=1 is one unit of global fuel, spent by the first race, so the next go opens the
        // fuel_low window.
        StartInGarage(("gf", 1), ("c0wh", 1));
        RaceAndBack();
        // The empty tank's promo shows after the first race; after the second it is not in the log
        // again.
        Assert.Contains("unity ads: promoPack1: Finished", Do("ads"));
        Do("tap butt_go");
        Assert.Contains("window: fuel_low", Show());
        Do("tap rewarded_fuel");
        // The fuel video pays once: its button is gone, the garage has no window over it, and the
        // global fuel is back at 1.
        Assert.StartsWith("no active button", Do("tap rewarded_fuel"));
        Assert.Contains("window: garage  child: -", Show());
        Assert.Equal(1, Fuel.GetGlobalFuel());
        RaceAndBack();
        Assert.DoesNotContain("promoPack1", Do("ads"));
    }

    [Fact]
    public void InterstitialShowsAfterThreeMinutesThenAtMostEverySixMinutes()
    {
        StartInGarage(("c0wh", 1));
        RaceAndBack();
        // The first race brings none; after 180 s in the garage the next race brings one, a race
        // right after none, and after 360 s more a second one.
        Assert.Equal(0, Interstitials());
        WaitInGarage(180);
        RaceAndBack();
        Assert.Equal(1, Interstitials());
        RaceAndBack();
        Assert.Equal(1, Interstitials());
        WaitInGarage(360);
        RaceAndBack();
        Assert.Equal(2, Interstitials());
    }

    [Fact]
    public void SavedRewardTimesAheadKeepTheVideoButtonsOff()
    {
        // All reward times an hour ahead keep the free upgrade, donate coins and fuel videos off,
        // and the donate timer reads under an hour; gf=0 makes go open fuel_low at once.
        string later = DateTime.Now.AddHours(1).ToString();
        StartInGarage(("donate_reward_time", later), ("fuel_reward", later), ("upgrade_reward", later), ("gf", 0), ("c0wh", 1), ("car_last_bought_id", 0));
        Assert.DoesNotContain("\"Free\"", Show());
        Do("tap donate_button");
        string screen = Show();
        Assert.DoesNotContain("donate_coins_rewarded", screen);
        Assert.Contains("donate_coins_timer=\"0:59:", screen);
        Do("tap donate_cancel");
        Do("tap butt_go");
        Assert.Contains("window: fuel_low", Show());
        Assert.StartsWith("no active button", Do("tap rewarded_fuel"));
    }

    [Fact]
    public void PaidStoreGrantsEachPackAndUnpaidGrantsNothing()
    {
        StartInGarage();
        // Without a paid answer the buy grants nothing and leaves buying open.
        Purchaser.I.BuyProductID("donate_pack_1");
        Assert.Equal(0, Menu.GetCoins());
        Assert.True(Purchaser.is_can_buy);

        // Off Android and the Apple players the receipt checks are skipped.
        Application.platform = RuntimePlatform.tvOS;
        // Each Paid call grants at once; together the four packs take the coins from 0 to 6000 and
        // set the flags checked below.
        foreach (string pack in new[] { "donate_pack_1", "donate_pack_4", "donate_pack_9", "donate_pack_6" }) Paid(pack);
        Assert.Equal(6000, Menu.GetCoins());
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("d4"));
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("d6"));
        Assert.True(Fuel.is_unlimit && Menu.is_coins_doubler);
        Assert.Equal(1, Main.GET_SecurePlayersPrefs("amf"));
        Assert.False(Menu.is_adv_show_interstitial);
        Assert.True(Main.HAS_KeyPlayersPrefs("dis_adv"));
        Assert.All(Menu.I.shop_items.Where(i => !i.is_decal), i => Assert.Equal(i.MaxLvl(), i.CurrentLvl(0)));
        Assert.All(Menu.I.decals_items, i => Assert.Equal(1, i.CurrentLvl(8)));
    }

    [Fact]
    public void ReceiptFailingValidationGrantsNothingOnAndroid()
    {
        StartInGarage();
        // With the platform as the test starts, the receipt signed with the test's own key is
        // answered Pending: no coins, no d4 key, interstitials still on.
        Assert.Equal(PurchaseProcessingResult.Pending, Paid("donate_pack_4"));
        Assert.Equal(0, Menu.GetCoins());
        Assert.False(Main.HAS_KeyPlayersPrefs("d4"));
        Assert.True(Menu.is_adv_show_interstitial);
    }

    [Fact]
    public void RestorePurchasesAnswersOnlyOnApplePlayers()
    {
        StartInGarage();
        // Off the Apple players the call logs no restore; on IPhonePlayer it answers "nothing to
        // restore" and opens the restore_purchases window.
        Purchaser.I.RestorePurchases();
        Assert.DoesNotContain(UnityPurchasing.HostLog, l => l.StartsWith("restore"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Purchaser.I.RestorePurchases();
        Assert.Contains("restore: nothing to restore", UnityPurchasing.HostLog);
        Assert.Contains("window: restore_purchases", Show());
    }
}
