/*
 * Schedules interstitial ads and grants rewards for rewarded videos. Init sets the first
 * interstitial time and, when interstitials are enabled, runs the network setup; Update then
 * pre-caches ads as that time nears and polls reward availability each second. ShowAdv alternates
 * between Unity Ads and Chartboost through SwitchAdvPartner, falling back to the other network
 * when the chosen one has nothing ready. ShowRewardedVideo stores the reward type that
 * OnRewardedVideoFinish later grants, whichever callback completes the video. Chartboost events
 * are bound in OnEnable and unbound in OnDisable, and a displayed interstitial mutes audio until
 * it is dismissed or closed.
 */
using System;
using UnityEngine;
using Advertisements = UnityEngine.Advertisements;
using AdmobApi = GoogleMobileAds.Api;
using ChartboostSDK;

public class MyAdvertising : MonoBehaviour
{
    bool is_init;
    /// <summary>
    /// Minutes between interstitials; the times below are in seconds, hence the 60 multipliers.
    /// </summary>
    float adv_interval = 6;
    float adv_next_show_time;
    /// <summary>
    /// Earliest time for the next cache request; 0 means none has been requested yet.
    /// </summary>
    float adv_next_time_check_CACHE;
    bool is_loaded_rewarded_on_start;
    /// <summary>
    /// Set while an interstitial has muted audio, so the saved volume is restored only once.
    /// </summary>
    bool is_set_volume;

    #region Admob
    AdmobApi.BannerView AdmobBannerView;
    AdmobApi.AdSize[] ad_sizes = new AdmobApi.AdSize[] { AdmobApi.AdSize.Leaderboard, AdmobApi.AdSize.IABBanner, AdmobApi.AdSize.Banner };
    string adUnitId = "ca-app-pub-your-key-here";
    public static float AdmobPercentHeight = 100;
    public static bool AdmobIsAdvLoaded;
    /// <summary>
    /// Set once AdMobHide has hidden the banner.
    /// </summary>
    bool is_already_hide;
    #endregion Admob

    #region UnityAds
    string iosGameId = "your-key-here";
    string androidGameId = "your-key-here";
    bool enableTestMode;
    public static string unity_default_zone="video";
    public static string unity_reward_zone = "rewardedVideo";
    float period_check = 1f; // 1s.
    /// <summary>
    /// Availability is polled every period_check seconds; this holds the next poll time.
    /// </summary>
    float nextActionTime;
    bool is_rewarded_loaded;
    #endregion UnityAds

    #region AdvPartner
    public enum AdvPartner { UnityADS, Charstboost, }

    AdvPartner adv_partner;
    /// <summary>
    /// Unity Ads turns since the last Chartboost turn; see SwitchAdvPartner.
    /// </summary>
    int unity_ads_counter;
    #endregion AdvPartner

    #region Rewards
    public enum RewardType { None, Coins, Fuel, Revive, Upgrade, DonateCoins, }

    /// <summary>
    /// Reward to grant when the current rewarded video completes.
    /// </summary>
    RewardType reward_type;
    #endregion Rewards

    #region Init
    /// <summary>
    /// Repeat calls return at once after the first.
    /// </summary>
    public void Init()
    {
        if (is_init)
            return;

        // First interstitial comes half an interval in: 60 * 6 / 2 = 180 seconds after Init.
        adv_next_show_time = Time.time + 60*adv_interval/2;

        // AdMob and Chartboost setup happen only when interstitials are enabled; the partner is
        // chosen either way.
        if (Menu.is_adv_show_interstitial)
        {
            AdMobInit();
        }

        // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1, one of the
        // two partners.
        adv_partner = (AdvPartner)UnityEngine.Random.Range(0, 2);

        if (Menu.is_adv_show_interstitial)
        {
            ChartboostInit();
        }

        Main.DebugLog("MyAdvertising Init(), Adv: " + adv_partner);
        is_init = true;
    }

    /// <summary>
    /// Requests Chartboost caching only for ads not already cached: the interstitial only when
    /// asked and interstitials are enabled.
    /// </summary>
    void CacheAdv(bool cache_interstitial)
    {
        Main.DebugLog("Cache Adv: "+ adv_next_time_check_CACHE);
        // Throttles Update's cache requests to one per 60 seconds.
        adv_next_time_check_CACHE = Time.time + 60f;
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
        {
            if (Chartboost.isInitialized())
            {
                if (cache_interstitial && Menu.is_adv_show_interstitial && !Chartboost.hasInterstitial(CBLocation.Default))
                {
                    Chartboost.cacheInterstitial(CBLocation.Default);
                }
                // The rewarded video is cached on every call that reaches here, whatever
                // cache_interstitial says.
                if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                {
                    Chartboost.cacheRewardedVideo(CBLocation.Default);
                }
            }
        }
    }

    void UpdateTimer()
    {
        // Full interval: 60 * 6 = 360 seconds from now.
        adv_next_show_time = Time.time + 60 * adv_interval;
    }
    #endregion Init

    #region Interstitial
    public void ShowAdv()
    {
        Debug.Log("+++ ShowAdv");
        if (Menu.is_adv_show_interstitial)
        {
            // Shows only after Init, with a menu present, once the scheduled time has passed and
            // Car.CurrentAvailable() holds.
            if (is_init && Menu.I != null && Time.time > adv_next_show_time && Car.CurrentAvailable())
            {
                // The timer moves forward before showing, so the next show waits the full 360
                // seconds unless both networks turn out unready below.
                UpdateTimer();
                SwitchAdvPartner();

                Main.DebugLog("SHOW ADV!!!! " + adv_partner + "Next show: " + adv_next_show_time + " (" + (adv_next_show_time - Time.time) + ")");

                if (adv_partner == AdvPartner.UnityADS)
                {
                    // Chosen network first; if it has nothing ready, the other one is tried.
                    if (Advertisements.Advertisement.isInitialized && Advertisements.Advertisement.IsReady(unity_default_zone))
                    {
                        Advertisements.Advertisement.Show(unity_default_zone);
                        Main.DebugLog("ADV: SHOW UnityADS!");
                    }
                    else
                    {
                        if (Chartboost.isInitialized() && Chartboost.hasInterstitial(CBLocation.Default))
                        {
                            Chartboost.showInterstitial(CBLocation.Default);
                            Main.DebugLog("ADV: NO Fyber, BUT show Charstboost!!!");
                        }
                        else
                        {
                            Main.DebugLog("NO Two adv. Try to show after 60 seconds.");
                            // Neither network ready: retry in 60 seconds instead of the full
                            // interval.
                            adv_next_show_time = Time.time + 60;
                        }
                    }
                }
                else if (adv_partner == AdvPartner.Charstboost)
                {
                    if (Chartboost.isInitialized() && Chartboost.hasInterstitial(CBLocation.Default))
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                        Main.DebugLog("ADV: SHOW Charstboost!");
                    }
                    else
                    {
                        if (Advertisements.Advertisement.isInitialized && Advertisements.Advertisement.IsReady(unity_default_zone))
                        {
                            Advertisements.Advertisement.Show(unity_default_zone);
                            Main.DebugLog("ADV: NO Charstboost, BUT show UnityADS!!!");
                        }
                        else
                        {
                            Main.DebugLog("NO Two adv. Try to show after 60 seconds.");
                            adv_next_show_time = Time.time + 60;
                        }
                    }
                }
            }
        }
    }
    #endregion Interstitial

    #region Rewarded
    /// <summary>
    /// Returns true unconditionally, so Update's availability check and the guard in
    /// ShowRewardedVideo always pass.
    /// </summary>
    public bool IsRewardAvailable()
    {
        return true;
    }

    /// <summary>
    /// Refreshes reward buttons in the donate and garage windows; it dereferences Menu.I, so a menu
    /// instance must exist.
    /// </summary>
    void OnRewardedVideoLoaded()
    {
        Menu.I.DonateCoinsRewardCheckButton(WindowGUI.current == Menu.I.w_donate);
        if (WindowGUI.current == Menu.I.w_garage && WindowGUI.current_child == null)
        {
            Menu.I.RefreshShopItems();
        }
        Main.DebugLog("OnRewardedVideoLoaded");
    }

    /// <summary>
    /// The reward type is stored before the video starts so that OnRewardedVideoFinish grants the
    /// matching reward.
    /// </summary>
    public void ShowRewardedVideo(RewardType _reward_type)
    {
        if (!IsRewardAvailable())
        {
            return;
        }
        this.reward_type = _reward_type;
        Adunion4Unity.Instance.ShowVideoAd("14");
        // Registers OnRewardedVideoFinish with the AdVedioCallBack instance.
        AdVedioCallBack.Instance.SetCallback(OnRewardedVideoFinish);
    }

    /// <summary>
    /// Reached from the AdVedioCallBack callback, Chartboost's completion event and a finished
    /// Unity Ads result; RewardType.None grants nothing. Afterwards only the rewarded video is
    /// recached.
    /// </summary>
    void OnRewardedVideoFinish()
    {
        Main.DebugLog("OnRewardedVideoFinish: "+reward_type);
        switch (reward_type)
        {
            case RewardType.Coins:
                Menu.I.CoinsReward();
                break;
            case RewardType.DonateCoins:
                Menu.I.DonateCoinsReward();
                break;
            case RewardType.Fuel:
                Menu.I.FuelReward();
                break;
            case RewardType.Revive:
                // Revive is skipped when no car controller exists.
                if (CarController.I != null)
                {
                    CarController.I.ReviveCar();
                }
                break;
            case RewardType.Upgrade:
                Menu.I.UpgradeReward();
                break;
        }
        CacheAdv(false);
    }
    #endregion Rewarded

    #region Update
    void Update()
    {
        // Nothing runs before Init, whatever the time.
        if (!is_init || Time.time < 10) //wait for 10 seconds to cache adv with high probability
            return;

        if (!is_loaded_rewarded_on_start && Time.time > 20) // wait for 20 seconds
        {
            is_loaded_rewarded_on_start = true;
            CacheAdv(false);
        }

        if (Time.time > adv_next_show_time - 120) // if less then 2 minutes to interstial - cache adv.
        {
            // With Init at time 5 the first show is at 185, so caching starts after 65 and then
            // repeats every 60 seconds while that window is open.
            if (adv_next_time_check_CACHE == 0 || Time.time > adv_next_time_check_CACHE)// it can possible when chartboost loaded late.
            {
                CacheAdv(true);
            }
        }

        // Polls once per second; OnRewardedVideoLoaded fires only when availability changes from
        // false to true, tracked by is_rewarded_loaded.
        if (Time.time > nextActionTime)
        {
            nextActionTime = Time.time + period_check;

            if (!is_rewarded_loaded && IsRewardAvailable())
            {
                OnRewardedVideoLoaded();
            }

            is_rewarded_loaded = IsRewardAvailable();
        }
    }
    #endregion Update

    #region AdvSwitch
    /// <summary>
    /// Amazon always uses Chartboost. Elsewhere the order settles into three Unity Ads shows then
    /// one Chartboost: from UnityADS with counter 0 it switches to Chartboost and resets the
    /// counter; the next three calls give UnityADS with counter 1, 2, 3; the call after that
    /// returns to Chartboost.
    /// </summary>
    void SwitchAdvPartner()
    {
        if (BridgePHP.sn == SN_PLATFORM.AMAZON) // use only Charstboost on Amazon
        {
            adv_partner = AdvPartner.Charstboost;
        }
        else
        {
            if (adv_partner == AdvPartner.UnityADS && (unity_ads_counter == 0 || unity_ads_counter == 3))
            {
                adv_partner = AdvPartner.Charstboost;
                unity_ads_counter = 0;
            }
            else
            {
                adv_partner = AdvPartner.UnityADS;
                unity_ads_counter++;
            }
        }
    }
    #endregion AdvSwitch

    #region Events
    /// <summary>
    /// Chartboost events are static, so each handler added here is removed in OnDisable under the
    /// same platform check, keeping a disabled component from receiving callbacks.
    /// </summary>
    void OnEnable()
    {
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
        {
            Chartboost.didInitialize += didInitialize;
            Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
            Chartboost.didDismissInterstitial += didDismissInterstitial;
            Chartboost.didCloseInterstitial += didCloseInterstitial;
            Chartboost.didClickInterstitial += didClickInterstitial;
            Chartboost.didCacheInterstitial += didCacheInterstitial;
            Chartboost.didDisplayInterstitial += didDisplayInterstitial;
            Chartboost.willDisplayVideo += Chartboost_willDisplayVideo;
            Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        }
    }

    void OnDisable()
    {
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
        {
            Chartboost.didInitialize -= didInitialize;
            Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
            Chartboost.didDismissInterstitial -= didDismissInterstitial;
            Chartboost.didCloseInterstitial -= didCloseInterstitial;
            Chartboost.didClickInterstitial -= didClickInterstitial;
            Chartboost.didCacheInterstitial -= didCacheInterstitial;
            Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
            Chartboost.willDisplayVideo -= Chartboost_willDisplayVideo;
            Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        }
    }
    #endregion Events

    #region Chartboost
    /// <summary>
    /// Creates the Chartboost instance and turns on automatic caching, only on Google Play, App
    /// Store and Amazon.
    /// </summary>
    void ChartboostInit()
    {
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
        {
            Chartboost.Create();

            Chartboost.setAutoCacheAds(true);
        }
    }

    /// <summary>
    /// The Chartboost callbacks below only log, except those that mute, restore volume or grant
    /// rewards.
    /// </summary>
    void didInitialize(bool status) { Main.DebugLog(string.Format("didInitialize: {0}", status)); }

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Main.DebugLog(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }

    void didDismissInterstitial(CBLocation location)
    {
        Main.DebugLog("didDismissInterstitial: " + location);
        // The flag lets only the first of dismiss or close restore the saved volume.
        if (is_set_volume)
        {
            AudioListener.volume = Menu.last_volume;
            is_set_volume = false;
        }
    }

    void didCloseInterstitial(CBLocation location)
    {
        Main.DebugLog("didCloseInterstitial: " + location);
        if (is_set_volume)
        {
            AudioListener.volume = Menu.last_volume;
            is_set_volume = false;
        }
    }

    void didClickInterstitial(CBLocation location)
    {
        Main.DebugLog("didClickInterstitial: " + location);
    }

    void didCacheInterstitial(CBLocation location)
    {
        Main.DebugLog("didCacheInterstitial: " + location);
    }

    void didDisplayInterstitial(CBLocation location)
    {
        Main.DebugLog("didDisplayInterstitial: " + location);
        // Saves the current volume for restoring when the interstitial ends, then mutes.
        Menu.last_volume = AudioListener.volume;
        AudioListener.volume = 0;
        is_set_volume = true;

    }

    void Chartboost_willDisplayVideo(CBLocation location)
    {
        Main.DebugLog("Chartboost_willDisplayVideo: " + location);
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Main.DebugLog(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }

    void didDismissRewardedVideo(CBLocation location)
    {
        Main.DebugLog("didDismissRewardedVideo: " + location);

    }

    void didCloseRewardedVideo(CBLocation location)
    {
        Main.DebugLog("didCloseRewardedVideo: " + location);
    }

    void didClickRewardedVideo(CBLocation location)
    {
        Main.DebugLog("didClickRewardedVideo: " + location);
    }

    void didCacheRewardedVideo(CBLocation location)
    {
        Main.DebugLog("didCacheRewardedVideo: " + location);
    }

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Main.DebugLog(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        // Chartboost's completion grants the reward through the same path as the other SDKs; the
        // reward amount is only logged.
        OnRewardedVideoFinish();
    }

    void didDisplayRewardedVideo(CBLocation location)
    {
        Main.DebugLog("didDisplayRewardedVideo: " + location);
    }
    #endregion Chartboost

    #region UnityAds
    public void UnityAdsInit()
    {
        // App Store builds use the iOS id, all others the Android one; only Google Play and App
        // Store continue.
        string gameId = BridgePHP.sn == SN_PLATFORM.APP_STORE ? iosGameId : androidGameId;
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                Main.DebugLogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            }
            else if (!Advertisements.Advertisement.isSupported)
            {
                Main.DebugLog("Unable to initialize Unity Ads. Platform not supported.");
            }
            else if (Advertisements.Advertisement.isInitialized)
            {
                Main.DebugLog("Unity Ads is already initialized.");
            }
            else
            {
                Main.DebugLog(string.Format("Initialize Unity Ads {0} using Game ID {1} with Test Mode {2}.", Advertisements.Advertisement.version, gameId, enableTestMode));
                Advertisements.Advertisement.Initialize(gameId, enableTestMode);
            }
        }
    }

    /// <summary>
    /// Only a finished video grants the reward; skipped or failed results are only logged.
    /// </summary>
    void HandleUnityShowResult(Advertisements.ShowResult result)
    {
        switch (result)
        {
            case Advertisements.ShowResult.Finished:
                Main.DebugLog("Video completed. User rewarded.");
                OnRewardedVideoFinish();
                break;
            case Advertisements.ShowResult.Skipped:
                Main.DebugLog("Video was skipped.");
                break;
            case Advertisements.ShowResult.Failed:
                Main.DebugLogError("Video failed to show.");
                break;
        }
    }
    #endregion UnityAds

    #region PROMO
    /// <summary>
    /// Shows a Unity Ads promo placement once per value, e.g. value 50 uses placement and prefs key
    /// "promoPack50"; is_test ignores the shown flag. Returns true only when the promo was shown.
    /// </summary>
    public bool ShowPromo(int value, bool is_test = false)//5, 50, 100, 
    {
        bool result = false;
        string promo_name = "promoPack" + value;
        if ((!Main.HAS_KeyPlayersPrefs(promo_name) || is_test) && Advertisements.Advertisement.isInitialized && Advertisements.Advertisement.IsReady(promo_name))
        {
            Advertisements.Advertisement.Show(promo_name);
            // Marked as shown right after Show, so later calls skip it unless is_test is set.
            Main.SET_SecurePlayersPrefs(promo_name, 1);
            Main.DebugLog("Show " + promo_name);
            Main.AnalyticsPromo(promo_name);
            result = true;
        }
        else
        {
            Main.DebugLog("Already shown: " + promo_name);
        }

        return result;
    }
    #endregion PROMO

    #region AdMob
    void AdMobInit()
    {
        Debug.Log("+++ AdMobInit");
    }

    public void AdMobShow()
    {
        Debug.Log("+++ AdMobShow");
    }

    public void AdMobHide()
    {
        // is_already_hide keeps repeat calls from hiding the banner again.
        if (Menu.is_adv_show_interstitial && AdmobBannerView != null && !is_already_hide)
        {
            AdmobBannerView.Hide();
            is_already_hide = true;
        }
    }

    /// <summary>
    /// Sends an analytics event naming the screen that was open when the banner was opened.
    /// </summary>
    void BannerView_OnAdOpening(object sender, EventArgs e)
    {
        Main.DebugLog("Admob OnAdOpening.");
        string ad_case = "NA";
        // The first active window in this order labels the click; "NA" when none is open.
        if (Menu.I.w_complete.gameObject.activeSelf) { ad_case = "Results"; }
        else if (Menu.I.w_pause.gameObject.activeSelf) { ad_case = "Pause"; }
        else if (Menu.I.w_exit.gameObject.activeSelf) { ad_case = "Exit"; }
        else if (Menu.I.w_fuel_low.gameObject.activeSelf) { ad_case = "LowFuel"; }
        else if (Menu.I.w_garage_no_money.gameObject.activeSelf) { ad_case = "NoMoney"; }
        else if (Menu.I.w_item_buy.gameObject.activeSelf) { ad_case = "ItemBuy"; }
        Main.AnalyticsAdmobClick(ad_case);
    }

    void BannerView_OnAdLoaded(object sender, EventArgs e)
    {
        AdmobIsAdvLoaded = true;
        Main.DebugLog("Admob OnAdLoaded.");
    }

    void BannerView_OnAdFailedToLoad(object sender, AdmobApi.AdFailedToLoadEventArgs e)
    {
        Main.DebugLog("Admob OnFailed: " + e.Message);
    }
    #endregion AdMob
}
