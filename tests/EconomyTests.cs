// Pickups, power-ups, crash and after, lives, shop, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using PlayFab;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using VelnoLia.TunnelRush;
using Xunit;

/// <summary>
/// Each test launches a game through GameRun, drives it with text commands (wait, tap, press,
/// release, key, background, foreground) and then checks saved PlayerPrefs, the text lines GameRun
/// reports for named objects, and the records kept by the ad, analytics, score and store services.
/// </summary>
public class EconomyTests
{
    // Flies on untouched until the ship hits an obstacle; returns the distance of the crash.
    static float FlyToCrash(GameRun g)
    {
        // The cap is 1500 steps of 0.1 s, so 150 s of flight; if no crash comes by then, the
        // assertion below fails instead of the test hanging.
        for (int i = 0; i < 1500 && GameManager.CurrentState != GameManager.GameState.Dead; i++) g.Do("wait 0.1");
        Assert.Equal(GameManager.GameState.Dead, GameManager.CurrentState);
        // The distance is read at the moment of death, before any restart resets it.
        return GameManager.LevelManager.TotalDistance;
    }

    /// <summary>
    /// A null line is taken to mean no object of that name is shown.
    /// </summary>
    static bool Seen(GameRun g, string name) { return g.Line(name) != null; }
    static int Pref(string key, int def = 0) { return PlayerPrefs.GetInt(key, def); }

    static bool Sounding(string sfx)
    {
        // Only playing sources count, and the clip name is matched by prefix, so any clip whose
        // name starts with the given text matches.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name.StartsWith(sfx));
    }

    [Fact]
    public void PickUpItems()
    {
        var g = GameRun.Launch();
        g.Play();
        // Each pickup flown through pays its value once: one gone while its spawner stays was collected.
        var items = new List<(Interactable item, Transform spawner)>();
        // The fresh balances the test starts from: 250 gold and 20 gems; each collected pickup is
        // added to these running totals.
        int gold = 250, gems = 20;
        bool risen = false, flying = false, lagging = false;
        for (int i = 0; i < 1500 && GameManager.CurrentState != GameManager.GameState.Dead; i++)
        {
            // New pickups, skipping SectionBreak, are recorded once each with their parent at that
            // moment; ReferenceEquals compares the C# references, so an entry is told apart even
            // after its object is destroyed.
            items.AddRange(UnityEngine.Object.FindObjectsOfType<Interactable>().Where(p => !(p is SectionBreak) && !items.Any(x => ReferenceEquals(x.item, p))).Select(p => (p, p.transform.parent)));
            g.Do("wait 0.1");
            // Unity's == null is true for a destroyed object, while the is pattern checks the C#
            // reference, so a destroyed coin still matches and its qte is still read; any other
            // pickup counts as one gem. A pickup whose spawner is also gone was removed with its
            // section, not collected.
            foreach (var x in items.Where(x => x.item == null && x.spawner != null))
                if (x.item is GoldSprite coin) gold += coin.qte; else gems++;
            // Destroyed entries are dropped so the next pass cannot count them again.
            items.RemoveAll(x => x.item == null);
            // The assignment inside the condition makes this run on the first step where gold
            // passes 250 only: it notes whether a GoldUI clone is shown and whether the counter
            // still reads the old 250.
            if (!risen && (risen = CurrencyManager.getGold() > 250)) { flying = Seen(g, "GoldUI(Clone)"); lagging = g.Line("GoldText") == "GoldText \"250\""; }
        }
        Assert.True(gold > 250);
        Assert.Equal(gold, Pref("Gold"));
        Assert.Equal(gems, Pref("Spacegems", 20));
        Assert.True(flying, "gold icons fly to the counter");
        Assert.True(lagging, "the counter waits for the icons");
        g.Do("wait 1.5");
        // After 1.5 s more the counter is expected to have caught up with the saved total.
        Assert.Equal("GoldText \"" + Pref("Gold") + "\"", g.Line("GoldText"));
    }

    [Fact]
    public void PowerUps()
    {
        var g = GameRun.Launch(() => PlayerPrefs.SetInt("SlowMotionQty", 1));
        g.Play();
        // One slow-motion charge is seeded before launch; after using it the test expects
        // timeScale 0.6 with the charge spent and the shield count at 2.
        g.Do("tap Button_SlowMotion", "key Submit", "wait 0.5");
        float shieldOn = Time.time;
        Assert.Equal(0.6f, Time.timeScale, 2);
        Assert.Equal(0, Pref("SlowMotionQty"));
        Assert.Equal(2, Pref("ShieldQty"));
        Assert.Equal("SlowMotionCount \"0\"", g.Line("SlowMotionCount"));
        Assert.Equal("ShieldCount \"2\"", g.Line("ShieldCount"));
        // 6 s of game time, 10 s of real time.
        g.Do("wait 9");
        // Real time elapsed is 0.5 + 9 = 9.5 s, still inside the 10 s of slow motion, so the scale
        // is still 0.6; after 2 s more (11.5 s) it must be back to 1.
        Assert.Equal(0.6f, Time.timeScale, 2);
        g.Do("wait 2");
        Assert.Equal(1f, Time.timeScale, 2);
        // Holding FFButton doubles the time scale and releasing it restores 1.
        g.Do("press FFButton", "wait 0.2");
        Assert.Equal(2f, Time.timeScale, 2);
        g.Do("release FFButton", "wait 0.2");
        Assert.Equal(1f, Time.timeScale, 2);
        // The bar is full again 3 s after slow motion ended; with none left the tap is refused.
        g.Do("wait 3", "tap Button_SlowMotion");
        // A refused tap is detected by the ButtonInvalid sound playing.
        Assert.True(Sounding("ButtonInvalid"));
        g.Do("wait 0.5");
        Assert.Equal(1f, Time.timeScale, 2);
        // The shield (20 s) takes one hit: the run goes on and the bubble is gone.
        for (int i = 0; i < 100 && GameObject.Find("ShieldBubble") != null && GameManager.CurrentState == GameManager.GameState.Playing; i++) g.Do("wait 0.1");
        Assert.True(GameObject.Find("ShieldBubble") == null);
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
        // The 19 s bound leaves a margin under the shield's 20 s, so the shield must have ended
        // through a hit.
        Assert.True(Time.time - shieldOn < 19f, "a hit, not the 20 s, ended the shield");
    }

    [Fact]
    public void CrashAndGameOver()
    {
        var g = GameRun.Launch(() => PlayGamesPlatform.PlayerName = "Tester");
        g.Play();
        float distance = FlyToCrash(g);
        // One life is spent per run: 10 by default, 9 after the crash.
        Assert.Equal(9, Pref("LifesQte", 10));
        // The all-time total is stored as a whole number (the distance truncated by the cast),
        // while the record keeps the exact float.
        Assert.Equal((int)distance, Pref("AllTimeTotalDistance"));
        Assert.Equal(distance, PlayerPrefs.GetFloat("TouchModeRecordDistance"));
        Assert.Contains(Analytics.Events, e => e.name == "GameOver");
        g.Do("wait 1");
        // One second after the crash no CrashText is shown yet; one second later the continue
        // offer shows its first price, 5 gems.
        Assert.False(Seen(g, "CrashText"));
        g.Do("wait 1");
        Assert.Equal("Text \"5\"", g.Under("ContinueGems"));
        Assert.Equal((int)distance, PlayFabServer.LoggedIn.Statistics["TouchMode"]);
        Assert.True(PlayGamesPlatform.Scores.ContainsKey("LEADERBOARD_ID_TOUCH_MODE"));
        // Only the key's presence is checked, not any value stored under it.
        Assert.True(PlayGamesPlatform.Achievements.ContainsKey("ACHIEVEMENT_ID_REACH_5000_METERS"));
    }

    [Fact]
    public void AfterACrash_RestartAndHome()
    {
        var g = GameRun.Launch();
        // Waiting 100 s first gets past the interstitial cooldown checked in
        // MyAdsManager_KeepsTheInterstitialCooldownAndReportsNoAd, so the restart can show an ad.
        g.Do("wait 100");
        g.Play();
        float crash = FlyToCrash(g);
        g.Do("wait 2", "tap RestartButton", "wait 1.5");
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
        // A restart starts a new run, so the distance is back under the crash distance.
        Assert.True(GameManager.LevelManager.TotalDistance < crash);
        FlyToCrash(g);
        g.Do("wait 2", "tap HomeButton", "wait 2");
        Assert.Equal(GameManager.GameState.InMenus, GameManager.CurrentState);
        Assert.True(Seen(g, "PlayButton"));
    }

    [Fact]
    public void AfterACrash_ContinueAndTryMode()
    {
        var g = GameRun.Launch();
        g.Play();
        float crash = FlyToCrash(g);
        // Continuing through the ad costs neither a life nor gems: lives stay 10 and gems 20, and
        // the run resumes at or past the crash distance.
        g.Do("wait 2", "tap ContinueAd", "wait 0.5");
        Assert.Contains("rewarded Crosspromo1", Chartboost.Shown);
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
        Assert.Equal(10, LifesManager.GetQte());
        Assert.Equal(20, CurrencyManager.getSpacegems());
        Assert.True(GameManager.LevelManager.TotalDistance >= crash);
        crash = FlyToCrash(g);
        // The ad continue counts toward the doubling, so this second continue costs 10 gems: 20 -
        // 10 = 10 left.
        g.Do("wait 2", "tap ContinueGems", "wait 0.5");
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
        Assert.Equal(10, LifesManager.GetQte());
        Assert.Equal(10, Pref("Spacegems"));
        Assert.True(GameManager.LevelManager.TotalDistance >= crash);
        FlyToCrash(g);
        g.Do("wait 2");
        // TryMode is called directly; it is expected to switch to Gyromode and start a new run
        // from a lower distance.
        GameManager.instance.TryMode(GameManager.Gyromode);
        g.Do("wait 1.5");
        Assert.Same(GameManager.Gyromode, GameManager.CurrentMode);
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
        Assert.True(GameManager.LevelManager.TotalDistance < crash);
    }

    [Fact]
    public void Lives()
    {
        // Seeded state: no lives, the last life given 7 minutes ago, and 15 gems.
        var g = GameRun.Launch(() => { PlayerPrefs.SetInt("LifesQte", 0); PlayerPrefsManager.SetDate("LastLifeGivenTime", DateTime.Now.AddMinutes(-7)); PlayerPrefs.SetInt("Spacegems", 15); });
        Assert.Equal("LifesText \"0\"", g.Line("LifesText"));
        Assert.True(Seen(g, "TimerText"));
        g.Do("tap PlayButton", "wait 1");
        Assert.True(Seen(g, "NoLifesText"));
        Assert.False(Seen(g, "StartButton"));
        // Eight minutes pass while the app is away.
        g.Do("background");
        // Backdating while in the background adds 8 minutes: 7 + 8 = 15 minutes, one whole
        // 8-minute tick (see the LifesManager test below), so one life with 7 minutes left over.
        PlayerPrefsManager.SetDate("LastLifeGivenTime", PlayerPrefsManager.GetDate("LastLifeGivenTime").AddMinutes(-8));
        g.Do("foreground", "wait 0.5");
        Assert.Equal("LifesText \"1\"", g.Line("LifesText"));
        Assert.False(Seen(g, "TimerText"));
        // A refill with gems costs 10 here: 15 - 10 = 5 gems, and lives go to 10.
        g.Do("tap RefillLivesGems", "wait 1");
        Assert.Equal(10, Pref("LifesQte"));
        Assert.Equal(5, Pref("Spacegems"));
        Assert.Equal("LifesText \"10\"", g.Line("LifesText"));

        // The 5 gems left from the refill above are the balance here: too few for another refill,
        // which shows NoMoneyText and gives no life.
        g = GameRun.Relaunch(() => { PlayerPrefs.SetInt("TutoPowerUps", 1); PlayerPrefs.SetInt("LifesQte", 0); PlayerPrefsManager.SetDate("LastLifeGivenTime", DateTime.Now); });
        g.Do("tap PlayButton", "wait 1", "tap RefillLivesGems", "wait 1");
        Assert.True(Seen(g, "NoMoneyText"));
        Assert.Equal(0, Pref("LifesQte"));
        // BuyLivesGems is expected to take those 5 gems for 5 lives.
        g.Do("tap NoMoneyCloseButton", "tap BuyLivesGems", "wait 1");
        Assert.Equal(5, Pref("LifesQte"));
        Assert.Equal(0, Pref("Spacegems"));
    }

    [Fact]
    public void Shop()
    {
        var g = GameRun.Launch();
        // From the fresh balances of 20 gems and 250 gold, the three purchases are expected to
        // leave 15 gems, 180 gold and 4 of each power-up, shown on the matching labels.
        g.Do("tap ShopButton", "wait 1", "tap BuyGold30", "tap BuySlowMo", "tap BuyShield", "wait 2");
        Assert.Equal(15, Pref("Spacegems"));
        Assert.Equal(180, Pref("Gold"));
        Assert.Equal(4, Pref("SlowMotionQty"));
        Assert.Equal(4, Pref("ShieldQty"));
        Assert.Equal("SpacegemsText \"15\"", g.Line("SpacegemsText"));
        Assert.Equal("GoldText \"180\"", g.Line("GoldText"));
        Assert.Equal("SlowMoOwned \"4\"", g.Line("SlowMoOwned"));
        Assert.Equal("ShieldOwned \"4\"", g.Line("ShieldOwned"));
        // BuyGold1000 costs more than the 15 gems left, so it is refused and the balance stays the
        // same.
        g.Do("tap BuyGold1000", "wait 1");
        Assert.True(Seen(g, "NoMoneyText"));
        Assert.Equal(15, Pref("Spacegems"));
    }

    [Fact]
    public void CurrencyManager_RefusesToSpendBeyondTheBalance()
    {
        new GameRun(wait: false);
        int events = 0;
        EventsManager.AddListner(EventsManager.Events.SpacegemsQteChanged, () => events++);
        EventsManager.AddListner(EventsManager.Events.GoldQteChanged, () => events++);
        // One over the fresh balances (21 gems, 251 gold) is refused with no event raised and no
        // key written; spending exactly 20 gems succeeds, saves 0 and raises one event.
        Assert.False(CurrencyManager.removeSpavegems(21));
        Assert.False(CurrencyManager.removeGold(251));
        Assert.Equal(0, events);
        Assert.False(PlayerPrefs.HasKey("Spacegems") || PlayerPrefs.HasKey("Gold"));
        Assert.True(CurrencyManager.removeSpavegems(20));
        Assert.Equal(0, Pref("Spacegems", -1));
        Assert.Equal(1, events);
    }

    [Fact]
    public void PlayerPrefsManager_AddIntClampsWhatItSavesButReturnsTheSum()
    {
        new GameRun(wait: false);
        // The fifth argument serves as the start value when no key exists: 3 + (-5) = -2 is
        // returned, but 0, the minimum, is saved. The next call adds 15 to the saved 0, returns 15
        // and saves the maximum, 10.
        Assert.Equal(-2, PlayerPrefsManager.AddInt("Count", -5, 0, 10, 3));
        Assert.Equal(0, Pref("Count", -1));
        Assert.Equal(15, PlayerPrefsManager.AddInt("Count", 15, 0, 10));
        Assert.Equal(10, Pref("Count"));
    }

    [Fact]
    public void LifesManager_GivesWholeTicksUpToTenAndKeepsTheRemainder()
    {
        DateTime twentyAgo = DateTime.Now.AddMinutes(-20);
        // 3 lives and 20 minutes since the last life: two 8-minute ticks give 5 lives, and the
        // saved time moves forward 16 minutes, keeping the 4-minute remainder.
        var g = GameRun.Launch(() => { PlayerPrefs.SetInt("LifesQte", 3); PlayerPrefsManager.SetDate("LastLifeGivenTime", twentyAgo); });
        Assert.Equal(5, Pref("LifesQte"));
        Assert.Equal(twentyAgo.AddMinutes(16), PlayerPrefsManager.GetDate("LastLifeGivenTime"));
        // Two hours away: fifteen ticks, but no more than 10 lives.
        g.Do("background");
        // Backdating two hours more makes 4 + 120 = 124 minutes, fifteen whole ticks, but lives
        // stop at 10.
        PlayerPrefsManager.SetDate("LastLifeGivenTime", PlayerPrefsManager.GetDate("LastLifeGivenTime").AddHours(-2));
        g.Do("foreground");
        Assert.Equal(10, Pref("LifesQte"));
    }

    [Fact]
    public void GameManager_ContinuePriceDoublesUpTo30AndEndsAfterFive()
    {
        // With 200 gems every continue can be paid; the five prices 5, 10, 20, 30 and 30 add up to
        // 95.
        var g = GameRun.Launch(() => PlayerPrefs.SetInt("Spacegems", 200));
        g.Play();
        var prices = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            FlyToCrash(g);
            g.Do("wait 2");
            prices.Add(g.Under("ContinueGems"));
            g.Do("tap ContinueGems", "wait 0.5");
        }
        Assert.Equal(new[] { 5, 10, 20, 30, 30 }.Select(p => "Text \"" + p + "\""), prices);
        Assert.Equal(200 - 95, Pref("Spacegems"));
        // A sixth crash in the same run offers no continue at all.
        FlyToCrash(g);
        g.Do("wait 2");
        Assert.True(Seen(g, "CrashText"));
        Assert.False(Seen(g, "ContinuePayment"));
        // A new run starts the count again.
        g.Do("tap RestartButton", "wait 1.5");
        FlyToCrash(g);
        g.Do("wait 2");
        Assert.Equal("Text \"5\"", g.Under("ContinueGems"));
    }

    [Fact]
    public void GameManager_SavesTheRecordOnlyWhenBroken()
    {
        var g = GameRun.Launch(() => PlayerPrefs.SetFloat("TouchModeRecordDistance", 100000f));
        g.Play();
        FlyToCrash(g);
        // The seeded record of 100000 is far beyond a short run, so the crash must leave it
        // unchanged.
        Assert.Equal(100000f, PlayerPrefs.GetFloat("TouchModeRecordDistance"));
    }

    [Fact]
    public void MyAdsManager_KeepsTheInterstitialCooldownAndReportsNoAd()
    {
        var g = GameRun.Launch();
        // The last ad counts as 90 s before the start: none until 100 s in, then one per 190 s.
        MyAdsManager.ShowAd();
        Assert.Empty(Advertisement.Shown);
        // At 100 s one ad is shown, and the immediate second call is blocked by the cooldown. At
        // 289 s the gap is 189 s, one short of 190, so the count stays at 1; at 291 s the second
        // ad is shown.
        g.Do("wait 100");
        MyAdsManager.ShowAd();
        MyAdsManager.ShowAd();
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
        g.Do("wait 189");
        MyAdsManager.ShowAd();
        Assert.Single(Advertisement.Shown);
        g.Do("wait 2");
        MyAdsManager.ShowAd();
        Assert.Equal(2, Advertisement.Shown.Count);
        // With NoAds set, no further interstitial is shown even long after the cooldown, while a
        // rewarded ad is still reported ready.
        PlayerPrefs.SetInt("NoAds", 1);
        g.Do("wait 200");
        MyAdsManager.ShowAd();
        Assert.Equal(2, Advertisement.Shown.Count);
        Assert.Empty(Chartboost.Shown);
        Assert.True(MyAdsManager.hasRewardedAd());

        g = GameRun.Launch(() => { Advertisement.Fill = false; Chartboost.Fill = false; });
        // NoAd events are counted relative to those logged before, and two calls with no fill are
        // expected to add just one.
        int noAd = Analytics.Events.Count(e => e.name == "NoAd");
        Assert.False(MyAdsManager.hasRewardedAd());
        Assert.False(MyAdsManager.hasRewardedAd());
        Assert.Equal(noAd + 1, Analytics.Events.Count(e => e.name == "NoAd"));
    }

    [Fact]
    public void PaymentButton_OffersTheAdOnlyAtFiveGemsOrLessWithARewardedAdReady()
    {
        var g = GameRun.Launch();
        g.Play();
        FlyToCrash(g);
        g.Do("wait 2");
        Assert.Equal("Text \"5\"", g.Under("ContinueGems"));
        Assert.True(Seen(g, "ContinueAd"));
        // After a continue the price is 10: gems only.
        g.Do("tap ContinueGems", "wait 0.5");
        FlyToCrash(g);
        g.Do("wait 2");
        Assert.Equal("Text \"10\"", g.Under("ContinueGems"));
        Assert.False(Seen(g, "ContinueAd"));
        // A new run prices it at 5 again, but no rewarded ad is ready.
        Advertisement.Fill = false;
        Chartboost.Fill = false;
        g.Do("tap RestartButton", "wait 1.5");
        FlyToCrash(g);
        g.Do("wait 2");
        Assert.Equal("Text \"5\"", g.Under("ContinueGems"));
        Assert.False(Seen(g, "ContinueAd"));
    }

    [Fact]
    public void GameManager_RestartWithoutLivesShowsNoInterstitialButTheLivesPanel()
    {
        // One life and a fresh timer: the crash uses the last life, so the restart tap meets the
        // no-lives panel.
        var g = GameRun.Launch(() => { PlayerPrefs.SetInt("LifesQte", 1); PlayerPrefsManager.SetDate("LastLifeGivenTime", DateTime.Now); });
        // Past the interstitial cooldown (as in AfterACrash_RestartAndHome).
        g.Do("wait 100");
        g.Play();
        FlyToCrash(g);
        Assert.Equal(0, LifesManager.GetQte());
        g.Do("wait 2", "tap RestartButton", "wait 1");
        // Neither ad network shows an ad, and the state stays Dead instead of a new run starting.
        Assert.Empty(Advertisement.Shown);
        Assert.Empty(Chartboost.Shown);
        Assert.True(Seen(g, "NoLifesText"));
        Assert.Equal(GameManager.GameState.Dead, GameManager.CurrentState);
    }
}
