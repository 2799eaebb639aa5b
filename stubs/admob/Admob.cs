// Stand-in for the AdMob plug-in (namespace admob): prints what it is asked and shows nothing (plug-in not available here).
using UnityEngine;

namespace admob
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public static class AdPosition
    {
        public const int TOP_CENTER = 1;
        public const int BOTTOM_CENTER = 4;
    }

    public class Admob
    {
        static Admob instance;
        bool interstitialLoaded;

        public static Admob Instance()
        {
            if (instance == null) instance = new Admob();
            return instance;
        }

        public void initAdmob(string bannerID, string fullID)
        {
            Debug.Log("Admob: initAdmob banner " + bannerID + " interstitial " + fullID);
        }

        public void setTesting(bool value)
        {
            Debug.Log("Admob: setTesting " + value);
        }

        public void showBannerRelative(AdSize size, int position, int marginY)
        {
            Debug.Log("Admob: showBannerRelative " + size.Width + "x" + size.Height + " position " + position + " marginY " + marginY);
        }

        public void removeBanner()
        {
            Debug.Log("Admob: removeBanner");
        }

        public void loadInterstitial()
        {
            Debug.Log("Admob: loadInterstitial");
            interstitialLoaded = true;
        }

        // True once loadInterstitial was called, until the interstitial is shown (as the plug-in's ad is used up).
        public bool isInterstitialReady()
        {
            Debug.Log("Admob: isInterstitialReady " + interstitialLoaded);
            return interstitialLoaded;
        }

        public void showInterstitial()
        {
            Debug.Log("Admob: showInterstitial");
            interstitialLoaded = false;
        }

        public void showRewardedVideo()
        {
            Debug.Log("Admob: showRewardedVideo");
        }
    }
}
