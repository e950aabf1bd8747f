// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are ready once initialised while there is fill; nothing is shown but a printed line.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        // Ad fill: ADS_FILL=0 turns it off; tests set it directly.
        public static bool Fill;
        // How a shown ad ends: ADS_RESULT=skipped or failed, else finished (tests may set it).
        public static ShowResult Result;
        // Placements shown, in order.
        public static readonly List<string> Shown = new List<string>();
        static bool initialized, started;

        static Advertisement() { Host.OnReset(Reset); Reset(); }
        static void Reset()
        {
            Fill = Environment.GetEnvironmentVariable("ADS_FILL") != "0";
            string result = Environment.GetEnvironmentVariable("ADS_RESULT");
            Result = result == "skipped" ? ShowResult.Skipped : result == "failed" ? ShowResult.Failed : ShowResult.Finished;
            Shown.Clear();
            initialized = started = false;
        }

        public static bool isSupported => true;
        public static bool isInitialized => initialized;

        public static void Initialize(string gameId)
        {
            if (started) return;
            started = true;
            Host.Later(() => { if (started) initialized = true; });
        }

        public static bool IsReady() => initialized && Fill;
        public static bool IsReady(string placementId) => IsReady();

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions options)
        {
            var result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                Host.Print("Unity Ads: showing " + placementId);
                Shown.Add(placementId);
                result = Result;
            }
            else Host.Print("Unity Ads: no ad ready for " + placementId);
            if (options != null && options.resultCallback != null) Host.Later(() => options.resultCallback(result));
        }
    }
}
