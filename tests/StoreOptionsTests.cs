/*
 * Drives the game through GameRun, which launches it (optionally running a setup callback passed
 * to Launch), plays scripted "tap", "wait" and "slide" commands through Do, and exposes the UI as
 * text lines through Line, Under and Show. Assertions then check PlayerPrefs, recorded analytics
 * events, the ad, purchasing and social stubs, Host.OpenedUrls, and components found with
 * GameRun.Find. Each test starts with Launch. Where a test calls Relaunch, the launch counters
 * show that PlayerPrefs persist across the restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using VelnoLia.TunnelRush;
using Xunit;

public class StoreOptionsTests
{
    /// <summary>
    /// Reads a non-public instance field by reflection; a wrong name makes GetField return null and
    /// GetValue throw, and a wrong T makes the cast throw.
    /// </summary>
    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static object Last(string ev, string key)
    {
        // Takes the most recent event with that name, so a test reads the values from its latest
        // launch; Enumerable.Last throws if no such event was recorded.
        return Analytics.Events.Last(e => e.name == ev).data[key];
    }

    static float Volume(string mixer)
    {
        float v;
        // Reads the mixer's exposed "Volume" parameter; the bool that GetFloat returns is ignored.
        Field<AudioMixer>(GameRun.Find<OptionsMenu>(), mixer).GetFloat("Volume", out v);
        return v;
    }

    [Fact]
    public void RealMoneyShop()
    {
        var g = GameRun.Launch();
        g.Do("tap ShopButton", "wait 1");
        string price = StandardPurchasingModule.PlaceholderPrice + " " + StandardPurchasingModule.PlaceholderCurrency;
        // Counts seven shop entries showing the placeholder price and currency.
        Assert.Equal(7, Regex.Matches(g.Show(), "Price \"" + price + "\"").Count);
        Assert.DoesNotContain("disabled", g.Line("BuyGems100"));

        // With no approval queued, the purchase is declined and the shop closes.
        string printed = g.Do("tap BuyGems100", "wait 1");
        Assert.Contains("purchase of gems_100 declined", printed);
        Assert.Null(g.Line("ShopMenu"));

        g.Do("tap ShopButton", "wait 1");
        // Approval applies to the next purchase only, so it must come right before the tap.
        StandardPurchasingModule.ApproveNextPurchase();
        g.Do("tap BuyGems4000", "wait 1");
        // The approved purchase is reported as invalid, so gems stay at 20 and NoAds is not set.
        Assert.Equal(false, Last("IAPPurchase", "isValidPurchase"));
        Assert.Equal("SpacegemsText \"20\"", g.Line("SpacegemsText"));
        Assert.NotEqual(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Null(g.Line("ShopMenu"));
    }

    [Fact]
    public void Ships()
    {
        var g = GameRun.Launch();
        g.Do("tap NextShipButton", "wait 1");
        Assert.Equal("BuyShipGems [button]", g.Line("BuyShipGems"));
        // Under returns the line below the named button, here its price label.
        Assert.Equal("Text \"15\"", g.Under("BuyShipGems"));
        Assert.Equal("Text \"200\"", g.Under("BuyShipGold"));
        g.Do("tap BuyShipGold", "wait 1");
        // Paying 200 gold leaves 50, so the run starts with 250 gold.
        Assert.Equal("GoldText \"50\"", g.Line("GoldText"));
        Assert.Equal("1,2", PlayerPrefs.GetString("UnlockedShips"));
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedShipId"));
        Assert.Null(g.Line("ShipPayment"));

        // From ship 2, two Prev taps reach the ship bought with a page like; the first
        // LikePageButton tap happens before the app package is installed, so only the web URL
        // opens.
        g.Do("tap PrevShipButton", "tap PrevShipButton", "wait 1", "tap LikePageButton");
        Host.InstalledPackages.Add("com.facebook.katana");
        g.Do("tap LikePageButton", "wait 1");
        // Once the package is listed, the second tap opens the app URI as well.
        Assert.Equal(new[] { "https://www.facebook.com/ExamplePage", "fb://page/ExamplePage" }, Host.OpenedUrls);
        Assert.Equal("1,2", PlayerPrefs.GetString("UnlockedShips"));
        // The like reward is not immediate: the unlock list changes only after this wait.
        g.Do("wait 1.5");
        Assert.Equal("1,2,9", PlayerPrefs.GetString("UnlockedShips"));
        Assert.Equal(9, PlayerPrefs.GetInt("SelectedShipId"));
        Assert.Null(g.Line("ShipFacebookPayment"));
    }

    [Fact]
    public void Options()
    {
        var g = GameRun.Launch();
        g.Do("tap OptionsButton", "wait 1");
        Assert.Null(g.Line("SoundMuted") ?? g.Line("MusicMuted"));
        g.Do("tap SoundButton", "tap MusicButton", "tap PushToggle", "tap BloomButton",
            "tap ViewDistanceButton", "tap DeathRecordingButton", "slide GyroSlider 1.5");
        // Reading with default 1 makes a missing key fail, so 0 proves each toggle was stored.
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { "SoundToggle", "MusicToggle", "PushNotifications", "ViewDistance", "DeathRecording" }.Select(k => PlayerPrefs.GetInt(k, 1)));
        Assert.NotNull(g.Line("SoundMuted"));
        Assert.NotNull(g.Line("MusicMuted"));
        // Muting drives both mixers to -80.
        Assert.Equal(-80f, Volume("sfxMixer"));
        Assert.Equal(-80f, Volume("musicMixer"));
        Assert.Equal("PushToggle [toggle off]", g.Line("PushToggle"));
        Assert.False(OneSignal.Subscribed);
        // One tap from the default High gives Medium.
        Assert.Equal((int)BloomManager.BloomQualities.Medium, PlayerPrefs.GetInt("BloomQuality"));
        Assert.Equal(BloomManager.BloomQualities.Medium, BloomManager.instance.bloomQuality);
        Assert.Equal("Text \"Medium\"", g.Under("BloomButton"));
        Assert.Equal("Text \"Low\"", g.Under("ViewDistanceButton"));
        // View distance Low sets the tunnel length to 350 and the fog end to 290.
        Assert.Equal(350f, GameManager.LevelManager.tunnelLength);
        Assert.Equal(290f, RenderSettings.fogEndDistance);
        Assert.Equal("Text \"Off\"", g.Under("DeathRecordingButton"));
        Assert.False(Field<GameObject>(GameRun.Find<OptionsMenu>(), "ShareGif").activeSelf);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("GyroSensitivity"));
        Assert.Equal(1.5f, GameManager.Player.accelerometerSensitivityMultiplier);

        g.Do("tap CreditsButton", "tap OptionsRateButton", "tap StudioPageButton");
        Assert.NotNull(g.Line("CreditsText"));
        // Credits opens no URL, so the rate and studio buttons account for exactly two.
        Assert.Equal(2, Host.OpenedUrls.Count);
        Assert.StartsWith("market://details?id=", Host.OpenedUrls[0]);   // the store page
        Assert.Equal("https://www.facebook.com/1000000000000000", Host.OpenedUrls[1]);

        g.Do("tap CreditsCloseButton", "tap OptionsCloseButton", "wait 1");
        // The lag menu is opened directly, not through a measured frame rate.
        GameManager.instance.ShowLagMenu();
        g.Do("wait 1", "tap TurnOffBloomButton", "wait 1");
        // Default 1 again ensures that 0 was actually written.
        Assert.Equal(0, PlayerPrefs.GetInt("BloomQuality", 1));
        Assert.False(GameRun.Find<AmplifyBloom.AmplifyBloomEffect>().enabled);
        Assert.Null(g.Line("LagMenu"));
    }

    [Fact]
    public void Ads()
    {
        // Setup runs before launch: no Chartboost fill, and the next rewarded video reports
        // Skipped.
        var g = GameRun.Launch(() => { Chartboost.Fill = false; Advertisement.Result = ShowResult.Skipped; });
        g.Do("tap PlayButton", "wait 1", "tap StartButton");
        g.WaitForRestartMenu();
        g.Do("tap HomeButton", "wait 2");
        Assert.Empty(Advertisement.Shown);                  // the cooldown holds the interstitial back
        Assert.NotNull(g.Line("SpecialOfferButton"));
        g.Do("tap SpecialOfferButton", "wait 1");
        // A skipped rewarded video grants nothing, so gems stay at 20.
        Assert.Equal("SpacegemsText \"20\"", g.Line("SpacegemsText"));
        Advertisement.Result = ShowResult.Finished;
        g.Do("tap SpecialOfferButton", "wait 2");
        // A finished video adds 10 gems and removes the offer button.
        Assert.Equal("SpacegemsText \"30\"", g.Line("SpacegemsText"));
        Assert.Null(g.Line("SpecialOfferButton"));
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, Advertisement.Shown);

        g.Do("tap PlayButton", "wait 1", "tap StartButton");
        g.WaitForRestartMenu();
        // Waits until 191 s have passed since the last ad (Math.Max keeps a negative wait at 0),
        // so the restart shows the "video" interstitial.
        g.Do("wait " + Math.Max(0, MyAdsManager.lastAdWatchedTime + 191 - Time.unscaledTime), "tap RestartButton", "wait 1");
        Assert.Equal("video", Advertisement.Shown.Last());
        g.WaitForRestartMenu();
        // With no fill, returning home logs NoAd instead of showing an ad.
        Advertisement.Fill = false;
        g.Do("tap HomeButton", "wait 2");
        Assert.Contains(Analytics.Events, e => e.name == "NoAd");
        Assert.Null(g.Line("SpecialOfferButton"));
        Assert.Equal(3, Advertisement.Shown.Count);         // no interstitial within the cooldown
    }

    [Fact]
    public void RateTheApp()
    {
        GameRun.Launch();
        // Three launches bring the launch counter to 3, which the rate dialog requires.
        GameRun.Relaunch();
        var g = GameRun.Relaunch();
        g.Do("tap PlayButton", "wait 1", "tap StartButton");
        g.WaitForRestartMenu();
        // Tops unscaled time up to 121 s, past the two-minute minimum.
        g.Do("wait " + Math.Max(0, 121 - Time.unscaledTime), "tap HomeButton", "wait 2");
        Assert.NotNull(g.Line("RateDialog"));
        g.Do("tap RateAppRate");
        Assert.StartsWith("market://details?id=", Host.OpenedUrls.Single());
        Assert.Null(g.Line("RateDialog"));
        // Rating opens the store exactly once and records DidRate.
        Assert.Equal(1, PlayerPrefs.GetInt("DidRate"));
    }

    [Fact]
    public void LaunchAndCloseStatistics()
    {
        var g = GameRun.Launch();
        Assert.Equal(1, Last("AppLaunched", "CounterAppLaunched"));
        // On the first launch the counter is 1 and the minutes since last close are 0.
        Assert.Equal(0, Last("AppLaunched", "MinutesSinceLastClosed"));
        g.Do("wait 56");
        GameRun.Relaunch();
        // Relaunching emits AppClosed for the previous session, read from that run's printed
        // output.
        Assert.Matches("Analytics AppClosed \\{CounterAppLaunched=1,CounterAppLaunchedToday=1,SecondsPlayedSession=60,", g.Printed);
        Assert.Equal(2, Last("AppLaunched", "CounterAppLaunched"));
        // Both counters reach 2, so they persist across Relaunch.
        Assert.Equal(2, Last("AppLaunched", "CounterAppLaunchedToday"));
    }

    [Fact]
    public void PushNotifications()
    {
        // The preference is stored before launch: the SDK is still initialized, with an AppId, but
        // not subscribed.
        GameRun.Launch(() => PlayerPrefs.SetInt("PushNotifications", 0));
        Assert.NotNull(OneSignal.AppId);
        Assert.False(OneSignal.Subscribed);
    }

    [Fact]
    public void DebugActions()
    {
        // Points the Facebook stub at an account file so that login succeeds.
        var g = GameRun.Launch(() => Facebook.Unity.FB.AccountFile = GameRun.RepoFile("stubs/Facebook/account.json"));
        g.Do("tap OptionsButton", "wait 1", "tap OptionsFBLogin", "wait 1");
        string printed = g.Do("tap DebugAddGems", "tap DebugAddGold", "tap DebugShare", "tap DebugRequestGems", "tap DebugSendGems",
            "tap DebugResolution", "wait 1");
        // From the starting 20 gems and 250 gold, the debug buttons add 100 gems and 1000 gold.
        Assert.Equal("SpacegemsText \"120\"", g.Line("SpacegemsText"));
        Assert.Equal("GoldText \"1250\"", g.Line("GoldText"));
        Assert.Contains("Screen res: 405x720", printed);
        // Sent keeps call order: the share, then the request, then the gift.
        Assert.Equal(new[] { "ShareLink http://gph.is/2dC4RFI", "AppRequest SpacegemsRequest", "AppRequest SpacegemsGift" },
            Facebook.Unity.FB.Sent.Select(d => d.Kind + " " + (d.Link ?? d.Data)));
        g.Do("tap DebugFBLogout", "tap DebugDeletePrefs");
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        // DeletePrefs clears the tutorial flag.
        Assert.False(PlayerPrefs.HasKey("TutoPowerUps"));
    }

    [Fact]
    public void RateApp_LaunchTimeAndLaterConditions()
    {
        var g = GameRun.Launch(() => PlayerPrefs.SetInt("CounterAppLaunched", 4));
        var rate = GameRun.Find<RateApp>();
        // Hiding before each Display makes every call re-evaluate the conditions from scratch.
        Func<bool> shows = () => { rate.Hide(); rate.Display(); return g.Line("RateDialog") != null; };
        Assert.False(shows());                              // under two minutes in the app
        g.Do("wait 120");
        Assert.True(shows());
        PlayerPrefs.SetInt("CounterAppLaunched", 2);
        // Two launches are too few; three (below) is enough.
        Assert.False(shows());
        PlayerPrefs.SetInt("CounterAppLaunched", 3);
        // A "later" answer blocks the dialog for 18 hours: 17.9 h blocks it, 18.1 h does not.
        PlayerPrefsManager.SetDate("LastLaterDate", DateTime.Now.AddHours(-17.9));
        Assert.False(shows());
        PlayerPrefsManager.SetDate("LastLaterDate", DateTime.Now.AddHours(-18.1));
        Assert.True(shows());
        // Later stamps LastLaterDate with now, so the next check fails until the key is deleted.
        g.Do("tap RateAppLater");
        Assert.Null(g.Line("RateDialog"));
        Assert.False(shows());
        PlayerPrefs.DeleteKey("LastLaterDate");
        Assert.True(shows());
        // Never blocks the dialog with no date involved.
        g.Do("tap RateAppNever");
        Assert.False(shows());
        // The dialog was shown three times, by the three true checks, hence 3.
        Assert.Equal(3, PlayerPrefs.GetInt("CounterRateProposal"));
    }

    [Fact]
    public void OptionsMenu_BloomCycle()
    {
        var g = GameRun.Launch();
        g.Do("tap OptionsButton", "wait 1");
        var bloom = GameRun.Find<AmplifyBloom.AmplifyBloomEffect>();
        // Unstored, the quality reads as 1, which displays as High.
        Assert.Equal("Text \"High\"", g.Under("BloomButton"));     // the default, 1, is High
        // From each stored quality, one tap: the next quality, its label and the effect applied.
        var cycle = new[] {
            Tuple.Create("xLow", "Off", "Off", 0), Tuple.Create("Off", "High", "High", 5),
            Tuple.Create("Medium", "Low", "Low", 3), Tuple.Create("Low", "xLow", "Low", 1) };
        // Each step stores its "from" value first, so every tap is tested on its own rather than
        // chained; the order is xLow, Off, High, Medium, Low, xLow.
        foreach (var c in cycle)
        {
            var from = (BloomManager.BloomQualities)Enum.Parse(typeof(BloomManager.BloomQualities), c.Item1);
            var to = (BloomManager.BloomQualities)Enum.Parse(typeof(BloomManager.BloomQualities), c.Item2);
            PlayerPrefs.SetInt("BloomQuality", (int)from);
            g.Do("tap BloomButton");
            Assert.Equal((int)to, PlayerPrefs.GetInt("BloomQuality"));
            Assert.Equal("Text \"" + c.Item3 + "\"", g.Under("BloomButton"));
            // A downsample count of 0 marks the steps where the effect is disabled; xLow still
            // displays "Low" but uses a count of 1.
            Assert.Equal(c.Item4 > 0, bloom.enabled);
            if (c.Item4 > 0) Assert.Equal(c.Item4, bloom.BloomDownsampleCount);
        }
    }
}
