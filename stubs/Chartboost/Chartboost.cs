// Stand-in for the Chartboost SDK (ChartboostSDK): ads are cached on a later frame while there is fill; showing one prints it;
// a rewarded video completes unless ADS_RESULT says it is skipped or failed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default"), Crosspromo1 = new CBLocation("Crosspromo1"),
            Crosspromo2 = new CBLocation("Crosspromo2"), Crosspromo3 = new CBLocation("Crosspromo3");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public static class Chartboost
    {
        // Ad fill: ADS_FILL=0 turns it off; tests set it directly.
        public static bool Fill;
        // Ads shown, in order, as "interstitial Default" or "rewarded Crosspromo1".
        public static readonly List<string> Shown = new List<string>();
        // How a rewarded video ends: ADS_RESULT=skipped or failed, else it completes.
        static string result;
        public const int Reward = 1;
        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>(), rewarded = new HashSet<CBLocation>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        static Chartboost() { Host.OnReset(Reset); Reset(); }
        static void Reset()
        {
            Fill = Environment.GetEnvironmentVariable("ADS_FILL") != "0";
            result = Environment.GetEnvironmentVariable("ADS_RESULT");
            Shown.Clear(); interstitials.Clear(); rewarded.Clear(); didCompleteRewardedVideo = null;
        }

        public static void cacheInterstitial(CBLocation location) => Host.Later(() => { if (Fill) interstitials.Add(location); });
        public static void cacheRewardedVideo(CBLocation location) => Host.Later(() => { if (Fill) rewarded.Add(location); });
        public static bool hasInterstitial(CBLocation location) => Fill && interstitials.Contains(location);
        public static bool hasRewardedVideo(CBLocation location) => Fill && rewarded.Contains(location);

        public static void showInterstitial(CBLocation location)
        {
            if (!hasInterstitial(location)) { Host.Print("Chartboost: no interstitial cached at " + location); return; }
            interstitials.Remove(location);
            cacheInterstitial(location); // auto-cache, the SDK's default
            Shown.Add("interstitial " + location);
            Host.Print("Chartboost: showing interstitial at " + location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!hasRewardedVideo(location)) { Host.Print("Chartboost: no rewarded video cached at " + location); return; }
            rewarded.Remove(location);
            cacheRewardedVideo(location); // auto-cache, the SDK's default
            Shown.Add("rewarded " + location);
            Host.Print("Chartboost: showing rewarded video at " + location);
            if (result == "skipped" || result == "failed") Host.Print("Chartboost: rewarded video " + result + " at " + location);
            else Host.Later(() => didCompleteRewardedVideo?.Invoke(location, Reward));
        }

        public static void removeAllCompleteRewardedVideoEvents() { didCompleteRewardedVideo = null; }
    }
}
