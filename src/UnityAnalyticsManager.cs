/*
 * Sends an AppLaunched custom event on start and an AppClosed event on quit, each carrying launch
 * counters kept in PlayerPrefs. Start increments the total counter, keeps a per-day counter by
 * comparing with the stored last open date, and reports the minutes since the stored last close
 * date. Quitting reads those counters back, adds session length and remaining lives, and stores
 * the close date for the next launch.
 */
using System;
using System.Collections.Generic;
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.Analytics;


public class UnityAnalyticsManager : MonoBehaviour
{

    /// <summary>
    /// Event names sent to Unity Analytics; changing a value changes the reported event name. This
    /// class itself sends only AppLaunched and AppClosed.
    /// </summary>
    public static class CustomEvents
    {
        public const string RestartAction = "RestartAction";
        public const string PaymentButton = "PaymentButton";
        public const string PaymentButtonGoldGem = "PaymentButtonGoldGem";
        public const string Get5Spacegems = "Get5Spacegems";
        public const string Get5SpacegemsDisplay = "Get5SpacegemsDisplay";
        public const string GifShareClicked = "GifShareClicked";
        public const string GameOver = "GameOver";
        public const string AppLaunched = "AppLaunched";
        public const string AppClosed = "AppClosed";
        public const string RateAppSelection = "RateAppSelection";
        public const string ShipUnlocked = "ShipUnlocked";
        public const string OptionChanged = "OptionChanged";
        public const string CreditsOpened = "CreditsOpened";
        public const string MoreAppsClick = "MoreAppsClick";
        public const string AchievementsClick = "AchievementsClick";
        public const string LeaderboardsClick = "LeaderboardsClick";
        public const string NicknameChanged = "NicknameChanged";
        public const string MessageSpacewave = "MessageSpacewave";
        public const string NoAd = "NoAd";
        public const string ShopItemBought = "ShopItemBought";
        public const string LagDisplayed = "LagDisplayed";
        public const string FBAppInvite = "FBAppInvite";
        public const string FBLoginClick = "FBLoginClick";
        public const string IAPPurchase = "IAPPurchase";
        public const string GetMoreLifes = "GetMoreLifes";
    }

    void Start()
    {
        var launchTimes = PlayerPrefsManager.AddInt("CounterAppLaunched", 1);
        var date = PlayerPrefsManager.GetDate("LastOpenDate");
        int launchTimesToday = 1;
        // A launch on the same calendar day as the previous one adds one to today's count.
        // Otherwise the count restarts at 1, so a launch after one made yesterday reports 1.
        if (date.Date == DateTime.Now.Date)
        {
            launchTimesToday = PlayerPrefsManager.AddInt("CounterAppLaunchedToday", 1);
        }
        else
        {
            PlayerPrefsManager.SetInt("CounterAppLaunchedToday", launchTimesToday);
        }
        

        // DateTime.Now is passed as the second argument; when that value comes back, the elapsed
        // time is about zero.
        var lastCloseDate = PlayerPrefsManager.GetDate("LastCloseDate", DateTime.Now);

        TimeSpan timeSinceClosed = DateTime.Now.Subtract(lastCloseDate);


        // TotalMinutes is cut to whole minutes: closing at 10:00 and reopening at 11:30:40 reports
        // 90.
        Debug.Log(string.Format("Reporting Analytics {0} CounterAppLaunched: {1}; CounterAppLaunchedToday: {2}; MinutesSinceLastClosed: {3};", CustomEvents.AppLaunched, launchTimes, launchTimesToday, (int)timeSinceClosed.TotalMinutes));

        Analytics.CustomEvent(CustomEvents.AppLaunched, new Dictionary<string, object>
        {
            { "CounterAppLaunched", launchTimes },
            { "CounterAppLaunchedToday", launchTimesToday },
            { "MinutesSinceLastClosed", (int)timeSinceClosed.TotalMinutes }
        });

        // Written after the comparison above, so the next launch compares against this one.
        PlayerPrefsManager.SetDate("LastOpenDate", DateTime.Now);
    }

    void OnApplicationQuit()
    {

        // Reads the counters straight from PlayerPrefs, with 1 as the default if they were never
        // stored.
        var launchTimes = PlayerPrefs.GetInt("CounterAppLaunched",1);
        var launchTimesToday = PlayerPrefs.GetInt("CounterAppLaunchedToday",1);

        // Time.unscaledTime counts seconds since startup regardless of time scale and is
        // truncated, so a 125.8 s session reports 125.
        Debug.Log(string.Format("Reporting Analytics {0} CounterAppLaunched: {1}; CounterAppLaunchedToday: {2}; SecondsPlayedSession: {3};", CustomEvents.AppClosed, launchTimes, launchTimesToday, (int)Time.unscaledTime));

        Analytics.CustomEvent(CustomEvents.AppClosed, new Dictionary<string, object>
        {
            { "CounterAppLaunched", launchTimes },
            { "CounterAppLaunchedToday", launchTimesToday },
            { "SecondsPlayedSession", (int)Time.unscaledTime},
            { "LifesLeft", LifesManager.GetQte()}
        });

        PlayerPrefsManager.SetDate("LastCloseDate", DateTime.Now);
    }
}
