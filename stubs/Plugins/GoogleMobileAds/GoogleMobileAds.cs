// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): banner sizes, a banner view that
// holds whether it was hidden, and the load-failure event arguments.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class BannerView
    {
        public bool HostHidden { get; private set; }

        public void Hide()
        {
            HostHidden = true;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
