// Stand-in for the Chartboost SDK (ChartboostSDK), an ad service that is not rebuilt: caching
// marks an ad ready, showing prints it, uncaches it and raises the SDK's events.
using System;
using System.Collections.Generic;
using StandIn;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didDismissRewardedVideo;

        /// <summary>Host side: a test may make the network not ready.</summary>
        public static bool networkReady = true;
        static readonly HashSet<string> cached = new HashSet<string>();

        public static void cacheInterstitial(CBLocation location) { cached.Add("interstitial " + location); }
        public static void cacheRewardedVideo(CBLocation location) { cached.Add("rewarded " + location); }
        public static bool hasInterstitial(CBLocation location) { return networkReady && cached.Contains("interstitial " + location); }
        public static bool hasRewardedVideo(CBLocation location) { return networkReady && cached.Contains("rewarded " + location); }

        public static void showInterstitial(CBLocation location)
        {
            if (!hasInterstitial(location))
                return;
            cached.Remove("interstitial " + location);
            Host.Print("Chartboost interstitial: " + location);
            if (didDismissInterstitial != null)
                didDismissInterstitial(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!hasRewardedVideo(location))
                return;
            cached.Remove("rewarded " + location);
            Host.Print("Chartboost rewarded video: " + location);
            // Here both events fire at once inside the show call with a fixed reward of 1. The
            // Chartboost SDK raises them later, after the user watches and closes the ad, with the
            // configured reward.
            if (didCompleteRewardedVideo != null)
                didCompleteRewardedVideo(location, 1);
            if (didDismissRewardedVideo != null)
                didDismissRewardedVideo(location);
        }

        internal static void Reset()
        {
            cached.Clear();
            networkReady = true;
        }
    }
}
