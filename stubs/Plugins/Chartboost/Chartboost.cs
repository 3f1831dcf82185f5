// Stand-in for the Chartboost SDK (ChartboostSDK): Create starts a session that is ready on the next
// frame; interstitials and rewarded videos are cached per location, shown at once and closed on the
// following frame (a rewarded video completes first), with the SDK's events raised on the way.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        /// <summary>
        /// SessionNotStarted is the only error here, while the real SDK's enum has many more, such
        /// as for no ad found or no connection.
        /// </summary>
        SessionNotStarted
    }

    public class Chartboost : MonoBehaviour
    {
        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> willDisplayVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;

        // Host setting: the reward that a completed rewarded video reports. The host can read what was shown.
        public static int HostReward = 1;
        public static readonly List<string> HostLog = new List<string>();

        private static Chartboost instance;
        private bool is_initialized;
        /// <summary>
        /// Auto-caching starts off and is set only by a setAutoCacheAds call made after Create,
        /// since an earlier call is dropped; the real SDK auto-caches by default.
        /// </summary>
        private bool is_auto_cache;
        private readonly HashSet<CBLocation> cached_interstitials = new HashSet<CBLocation>();
        private readonly HashSet<CBLocation> cached_rewarded_videos = new HashSet<CBLocation>();
        private CBLocation impression_location;
        private bool is_impression_rewarded;

        public static Chartboost Create()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Chartboost");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Chartboost>();
            }
            return instance;
        }

        public static bool isInitialized()
        {
            return instance != null && instance.is_initialized;
        }

        public static void setAutoCacheAds(bool autoCacheAds)
        {
            if (instance != null)
                instance.is_auto_cache = autoCacheAds;
        }

        public static bool isImpressionVisible()
        {
            return instance != null && instance.impression_location != null;
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return isInitialized() && instance.cached_interstitials.Contains(location);
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (!isInitialized())
            {
                if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.SessionNotStarted);
                return;
            }
            // The ad is cached at once and didCacheInterstitial is raised before the method
            // returns, whereas the real SDK fetches the ad over the network and reports the cache
            // or a failure later.
            instance.cached_interstitials.Add(location);
            if (didCacheInterstitial != null) didCacheInterstitial(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!isInitialized())
            {
                if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.SessionNotStarted);
                return;
            }
            if (isImpressionVisible())
                return;
            instance.cached_interstitials.Remove(location);
            instance.impression_location = location;
            instance.is_impression_rewarded = false;
            HostLog.Add("interstitial " + location);
            if (didDisplayInterstitial != null) didDisplayInterstitial(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return isInitialized() && instance.cached_rewarded_videos.Contains(location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (!isInitialized())
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.SessionNotStarted);
                return;
            }
            instance.cached_rewarded_videos.Add(location);
            if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!isInitialized())
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.SessionNotStarted);
                return;
            }
            if (isImpressionVisible())
                return;
            instance.cached_rewarded_videos.Remove(location);
            instance.impression_location = location;
            instance.is_impression_rewarded = true;
            HostLog.Add("rewarded video " + location);
            if (willDisplayVideo != null) willDisplayVideo(location);
            if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
        }

        void Update()
        {
            if (!is_initialized)
            {
                is_initialized = true;
                if (didInitialize != null) didInitialize(true);
                return;
            }
            if (impression_location == null)
                return;

            CBLocation location = impression_location;
            impression_location = null;
            // A rewarded video always completes here, since no player can close it early, so
            // didCompleteRewardedVideo is raised for every one; no tap is simulated either, so
            // didClickInterstitial and didClickRewardedVideo are never raised, unlike in the real
            // SDK.
            if (is_impression_rewarded)
            {
                if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, HostReward);
                if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
                if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
                if (is_auto_cache) cacheRewardedVideo(location);
            }
            else
            {
                if (didDismissInterstitial != null) didDismissInterstitial(location);
                if (didCloseInterstitial != null) didCloseInterstitial(location);
                if (is_auto_cache) cacheInterstitial(location);
            }
        }
    }
}
