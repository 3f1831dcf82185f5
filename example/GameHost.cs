// Plays the engine's part around the game: a fresh engine, the scenes and assets registered, the
// boot scene loaded, then frames on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public static class GameHost
{
    static Dictionary<FieldInfo, object> first_statics;
    // The phone's language (Application.systemLanguage): the game starts in it while no language is saved.
    public static SystemLanguage DeviceLanguage = SystemLanguage.English;

    // Starts the game as a phone does: the boot scene, then the frames of the logos (2 s) and the
    // garage scene's first window.
    public static void Start(string prefsFolder, string serverUrl = null)
    {
        EngineHost.Reset();
        PluginsHost.Reset();
        ResetGameStatics();
        EngineHost.PrefsFolder = prefsFolder;
        SetPhone(prefsFolder);
        Application.systemLanguage = DeviceLanguage;
        // Photos saved to the gallery and posted to Facebook and Twitter go beside the saved values.
        ScreenshotManager.HostFolder = Path.Combine(prefsFolder, "Screenshots");
        Prime31.Facebook.HostFolder = Path.Combine(prefsFolder, "FacebookPosts");
        Prime31.TwitterAndroid.HostFolder = Path.Combine(prefsFolder, "TwitterPosts");
        SetStoreAndAds();
        GameScenes.ServerUrl = serverUrl;
        GameScenes.Register();
        GameScenes.RegisterAssets();
        SceneManager.LoadScene(GameScenes.BootScene);
        EngineHost.RunSeconds(3f);
    }

    // The store's listing of the game's packs (title and price in dollars), and the ad SDK's campaign
    // that offers the unlock video for car 1.
    static void SetStoreAndAds()
    {
        string[] titles =
        {
            "1000 Coins", "No Ads", "Coins Doubler", "Unlimited Fuel", "5000 Coins", "Starter Pack", "Special Pack", "Halloween Pack",
            "Fuel Tank", "2000 Coins", "3000 Coins", "7500 Coins", "10000 Coins"
        };
        decimal[] prices = { 0.99m, 1.99m, 2.99m, 4.99m, 3.99m, 4.99m, 9.99m, 1.99m, 0.99m, 1.99m, 2.99m, 5.99m, 7.99m };
        for (int i = 0; i < titles.Length; i++)
            UnityPurchasing.HostCatalog["donate_pack_" + (i + 1)] = new ProductMetadata("$" + prices[i].ToString(CultureInfo.InvariantCulture), titles[i], "USD", prices[i]);
        for (int n = 1; n <= 4; n++)
            for (int i = 1; i <= 5; i++)
                UnityPurchasing.HostCatalog["promo_pack" + n + "_" + i] = new ProductMetadata("$" + (2 * i - 1) + ".99", "Promo Pack " + n, "USD", 2 * i - 0.01m);
        Adunion4Unity.HostIconCar = 1;
    }

    // Each prefs folder is one phone: its own device id, and its own Google Play and Facebook players
    // (so two prefs folders are two players on the server).
    static void SetPhone(string prefsFolder)
    {
        string id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(prefsFolder)))).ToLowerInvariant();
        SystemInfo.deviceUniqueIdentifier = id;
        Social.HostPlayerId = "g" + id.Substring(0, 12);
        Prime31.Facebook.HostUserId = "f" + id.Substring(0, 12);
    }

    // The game's static fields hold one run's state (as a new process would start without it):
    // they are put back to the values they had before the first run.
    static void ResetGameStatics()
    {
        Assembly game = typeof(Menu).Assembly;
        bool first = first_statics == null;
        if (first) first_statics = new Dictionary<FieldInfo, object>();
        foreach (Type type in game.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral) continue;
                if (first)
                {
                    first_statics[field] = Copy(field.GetValue(null));
                    continue;
                }
                object saved = first_statics[field];
                if (!field.IsInitOnly) field.SetValue(null, Copy(saved));
                else if (field.GetValue(null) is IList && saved is IList)
                {
                    IList list = (IList)field.GetValue(null);
                    list.Clear();
                    foreach (object item in (IList)saved) list.Add(item);
                }
            }
        }
    }

    static object Copy(object value)
    {
        if (value is Array) return ((Array)value).Clone();
        if (value != null && value.GetType().IsGenericType && (value is IList || value is IDictionary))
            return Activator.CreateInstance(value.GetType(), value);
        return value;
    }
}
