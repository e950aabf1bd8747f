// Nickname, online leaderboards, Google Play, PlayFab account, Facebook, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using A = UnityEngine.Analytics.Analytics;

/// <summary>
/// Each test launches the game through GameRun with stubbed services set up in the prepare
/// callback, so stub files and identifiers are in place before the splash scene loads;
/// GameRun.Launch also marks the power-up tutorial as done, so no run stops for it.
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// Both paths come from RepoFile, which walks up from the test binaries to the folder holding
    /// README.md, so they resolve wherever the build output is placed.
    /// </summary>
    static readonly string Account = GameRun.RepoFile("stubs/Facebook/account.json");
    static readonly string Players = GameRun.RepoFile("stubs/PlayFab/players.json");

    // A players file: this device's account ("OldName", 500 m this week).
    static string OwnPlayers()
    {
        // A new temporary file on every call, so each launch that uses it gets its own copy of
        // this one-player list.
        string file = Path.GetTempFileName();
        // The CustomId matches the DeviceUniqueIdentifier that Nickname sets, so the stub logs
        // that device into this existing account and the menu shows OldName.
        File.WriteAllText(file, "[{\"PlayFabId\":\"TD0001\",\"CustomId\":\"td-device\",\"DisplayName\":\"OldName\",\"Statistics\":{\"TouchMode_Weekly\":500}}]");
        return file;
    }

    /// <summary>
    /// Counts matching lines, not occurrences: two matches on one printed line count once; the
    /// progress test uses it to prove a report was printed exactly once.
    /// </summary>
    static int Count(string text, string part) => text.Split('\n').Count(l => l.Contains(part));

    [Fact]
    public void Nickname()
    {
        // Prepare runs before the splash loads, so the players file and device id are in place
        // before the game's first PlayFab login.
        var g = GameRun.Launch(() => { PlayFabServer.PlayersFile = OwnPlayers(); PlayFabSettings.DeviceUniqueIdentifier = "td-device"; });
        Assert.Contains("Nickname \"OldName\"", g.Show());
        // The first send is made without typing anything into NicknameInput, and the stub refuses
        // it.
        g.Do("tap OptionsButton", "wait 1", "tap ChangeNicknameButton", "wait 1", "tap SendNicknameButton");
        // Checked before any frame runs: the loading marker shows as soon as the request is sent,
        // and the reply comes only after the following wait.
        Assert.NotNull(g.Line("NicknameLoading"));
        g.Do("wait 1");
        // Refused: its error shows, the menu and the old name stay.
        Assert.StartsWith("Error \"*Invalid input parameters", g.Line("Error"));
        Assert.Null(g.Line("NicknameLoading"));
        Assert.Null(g.Line("InfoText"));
        Assert.Equal("OldName", PlayFabManager.accountInfo.TitleInfo.DisplayName);
        // The analytics event of the refused attempt carries success false and the PlayFab error
        // code cast to int.
        var ev = A.Events.Last(e => e.name == "NicknameChanged").data;
        Assert.Equal(false, ev["success"]);
        Assert.Equal((int)PlayFabErrorCode.InvalidParams, ev["error"]);
        g.Do("tap NicknameCloseButton", "wait 1", "tap ChangeNicknameButton", "wait 1");
        // An empty Error line after reopening shows that the previous refusal's text was not
        // carried over.
        Assert.Equal("Error \"\"", g.Line("Error"));   // a new form each time it opens
        g.Do("type NicknameInput Zed", "tap SendNicknameButton", "wait 1");
        // The stub's logged-in record holds the new name; the options text shows it after an
        // escaped newline, the main menu's Nickname line shows it too, and the nickname menu
        // closes on success.
        Assert.Equal("Zed", PlayFabServer.LoggedIn.DisplayName);
        Assert.Equal("InfoText \"Nickname changed\"", g.Line("InfoText"));
        Assert.Equal("NicknameText \"Current nickname:\\nZed\"", g.Line("NicknameText"));
        Assert.Contains("Nickname \"Zed\"", g.Show());
        Assert.Null(g.Line("NicknameMenu"));
    }

    [Fact]
    public void OnlineLeaderboards()
    {
        // The internet is unreachable at launch, so the leaderboard shows its PlayFab login
        // button; the typed online command restores reachability before that button is tapped.
        var g = GameRun.Launch(() => { FB.AccountFile = Account; PlayFabServer.PlayersFile = Players; Host.InternetReachable = false; });
        Assert.NotNull(g.Line("LbPlayFabLogin"));   // launched offline: no PlayFab login yet
        g.Do("online", "tap LbPlayFabLogin", "wait 2");
        Assert.Null(g.Line("LbPlayFabLogin"));
        // The expected top distance for a statistic: the stub player with the highest value among
        // those who have that statistic at all.
        Func<string, PlayFabServer.Player> best = s => PlayFabServer.Players.Where(p => p.Statistics.ContainsKey(s)).OrderByDescending(p => p.Statistics[s]).First();
        string s0 = g.Show();
        Assert.Contains("Label \"Top 10\"", s0);
        Assert.Contains("Label \"Near you\"", s0);
        Assert.Contains("Distance \"" + best("TouchMode_Weekly").Statistics["TouchMode_Weekly"] + "m\"", s0);
        // WeeklyButton switches the board to all-time: its toggle then reads AllTimeButton and the
        // top distance is the best TouchMode value.
        g.Do("tap WeeklyButton", "wait 1");
        Assert.NotNull(g.Line("AllTimeButton"));
        Assert.Contains("Distance \"" + best("TouchMode").Statistics["TouchMode"] + "m\"", g.Show());

        // The friends board needs a Facebook login: until LbFacebookLogin is tapped it shows the
        // login button and no friend rows.
        g.Do("tap WorldButton", "wait 1");
        Assert.NotNull(g.Line("FriendsButton"));
        Assert.NotNull(g.Line("LbFacebookLogin"));
        Assert.DoesNotContain("LeaderboardFriendUI", g.Show());
        g.Do("tap LbFacebookLogin", "wait 2");
        Assert.Contains("RealName \"Sam Okafor\"", g.Show());
        Assert.Contains("RealName \"Lena Kowalski\"", g.Show());
        // Every friend row must have a texture loaded into the RawImage of its Image child, that
        // is, its picture has arrived.
        Assert.All(UnityEngine.Object.FindObjectsOfType<LeaderboardFriendUI>(), r => Assert.NotNull(r.transform.Find("Image").GetComponent<RawImage>().texture));
        Assert.Null(g.Line("LbFacebookLogin"));

        // After a run, Home brings the main menu back: the default name opens the nickname menu.
        g.Do("tap PlayButton", "wait 1", "tap StartButton");
        g.WaitForRestartMenu();
        g.Do("tap HomeButton", "wait 2");
        // The expected default name is built as in PlayFabAccount: User followed by the logged-in
        // PlayFab id.
        Assert.Equal("CurrentNickname \"Current nickname: User" + PlayFabServer.LoggedIn.PlayFabId + "\"", g.Line("CurrentNickname"));
    }

    [Fact]
    public void GooglePlay()
    {
        // With a player name set on the Google Play stub, the two buttons print the stub's
        // leaderboard and achievement screens titled with that name.
        var g = GameRun.Launch(() => PlayGamesPlatform.PlayerName = "Ace Pilot");
        string shown = g.Do("tap GPLeaderboardsButton", "tap GPAchievementsButton", "wait 0.5");
        Assert.Contains("Google Play Games leaderboards of Ace Pilot:", shown);
        Assert.Contains("Google Play Games achievements of Ace Pilot:", shown);

        // Buying the next ship with gold leaves two comma-separated entries in the UnlockedShips
        // pref.
        g.Do("tap NextShipButton", "wait 0.5", "tap BuyShipGold", "wait 0.5");
        int ships = PlayerPrefs.GetString("UnlockedShips").Split(',').Length;
        Assert.Equal(2, ships);
        // Ship achievements are reported as a percentage of their goal: 2 ships give 2*100/5 = 40
        // toward five ships and 2*100/8 = 25 toward eight.
        Assert.Equal(ships * 100 / 5.0, PlayGamesPlatform.Achievements["ACHIEVEMENT_ID_UNLOCK_5_SHIPS"]);
        Assert.Equal(ships * 100 / 8.0, PlayGamesPlatform.Achievements["ACHIEVEMENT_ID_UNLOCK_8_SHIPS"]);

        g.Do("tap PlayButton", "wait 1", "tap StartButton");
        g.WaitForRestartMenu();
        g.Do("wait 0.5");
        // The crash record is truncated to whole metres for both the pref named after the
        // leaderboard id and the stub's score table; the 5000-metre achievement gets
        // record/5000*100 percent, compared to three decimal places.
        float record = VelnoLia.TunnelRush.GameManager.TouchMode.RecordDistance;
        Assert.True(record > 0);
        Assert.Equal((int)record, PlayerPrefs.GetInt("LEADERBOARD_ID_TOUCH_MODE"));
        Assert.Equal((int)record, PlayGamesPlatform.Scores["LEADERBOARD_ID_TOUCH_MODE"]);
        Assert.Equal(record / 5000 * 100, PlayGamesPlatform.Achievements["ACHIEVEMENT_ID_REACH_5000_METERS"], 3);
    }

    [Fact]
    public void PlayFabAccount()
    {
        // A first launch with only a Google player and a device id: the stub creates the PlayFab
        // account under that device id and gives it the Google player's name.
        GameRun.Launch(() => { PlayGamesPlatform.PlayerName = "Ace Pilot"; PlayFabSettings.DeviceUniqueIdentifier = "td-device"; });
        Assert.Equal("td-device", PlayFabServer.LoggedIn.CustomId);
        Assert.Equal("Ace Pilot", PlayFabServer.LoggedIn.DisplayName);

        // A second launch resets the process again; without a Google player the account's display
        // name is User followed by its PlayFab id.
        var g = GameRun.Launch(() => { FB.AccountFile = Account; PlayFabServer.PlayersFile = Players; });
        Assert.Equal("User" + PlayFabServer.LoggedIn.PlayFabId, PlayFabServer.LoggedIn.DisplayName);
        // Logging in to Facebook from Options links the stub's Facebook id to the PlayFab account
        // and loads the PlayFab friends, whose names are sorted before the compare.
        g.Do("tap OptionsButton", "wait 1", "tap OptionsFBLogin", "wait 2");
        Assert.Equal("100001", PlayFabServer.LoggedIn.FacebookId);
        Assert.Equal(new[] { "LenaK", "SamO" }, PlayFabManager.friends.Select(f => f.TitleDisplayName).OrderBy(n => n));
    }

    [Fact]
    public void Facebook()
    {
        var g = GameRun.Launch(() => FB.AccountFile = Account);
        // Before any Facebook login the ask-gems menu lists no ticked friend.
        Assert.DoesNotContain("[x]", g.Do("tap AskGemsButton", "wait 1", "show", "tap RequestCloseButton", "wait 1"));   // no friend listed yet
        g.Do("tap OptionsButton", "wait 1", "tap OptionsFBLogin", "wait 2", "tap OptionsCloseButton", "wait 1", "tap OptionsButton", "wait 1");
        Assert.Equal("FBNameText \"Logged as:\\nAlex Moreau\"", g.Line("FBNameText"));
        // FB.Sent records each outgoing dialog in order: index 0 is the app invite from
        // LbInviteFriends and index 1 the gems gift to the three friends.
        g.Do("tap OptionsCloseButton", "wait 1", "tap LbInviteFriends", "tap SendGemsButton", "wait 0.5");
        Assert.Equal("AppInvite", FB.Sent[0].Kind);
        Assert.Equal(new[] { "100002", "100003", "100004" }, FB.Sent[1].To);
        Assert.Equal("SpacegemsGift", FB.Sent[1].Data);

        g.Do("tap AskGemsButton", "wait 1");
        Assert.Contains("Name \"Yuki Tanaka\"", g.Show());
        // The first request, sent as the menu opens, goes to all three friends; then BtnSelectAll
        // clears every tick and tapping the first FriendButton(Clone) ticks only that friend, so
        // the second request goes to one id.
        g.Do("tap SendRequestButton", "wait 0.5", "tap AskGemsButton", "wait 1", "tap BtnSelectAll", "tap FriendButton(Clone)", "tap SendRequestButton", "wait 0.5");
        Assert.Equal(new[] { "100002", "100003", "100004" }, FB.Sent[2].To.OrderBy(i => i));
        Assert.Equal(new[] { "100002" }, FB.Sent[3].To);
        Assert.Equal("SpacegemsRequest", FB.Sent[3].Data);

        // Sharing and the publish prompt are called directly, not through the UI; after the wait
        // the shared link is the fifth dialog and the callback has run with publish actions
        // granted.
        FacebookManager.ShareGif("https://example.org/crash.gif");
        bool published = false;
        FacebookManager.PromptForPublish(() => published = true);
        g.Do("wait 0.5");
        Assert.Equal("https://example.org/crash.gif", FB.Sent[4].Link);
        Assert.True(published && FacebookManager.HavePublishActions);

        // Logging out from Options brings the login button back.
        g.Do("tap OptionsButton", "wait 1", "tap FBLogoutButton", "wait 1");
        Assert.False(FB.IsLoggedIn);
        Assert.NotNull(g.Line("OptionsFBLogin"));

        // A new login brings new friend entries: each is asked once, and Select all clears the ticks.
        g.Do("tap OptionsFBLogin", "wait 2", "tap OptionsCloseButton", "wait 1", "tap AskGemsButton", "wait 1", "tap SendRequestButton", "wait 0.5");
        Assert.Equal(new[] { "100002", "100003", "100004" }, FB.Sent[5].To.OrderBy(i => i));
        g.Do("tap AskGemsButton", "wait 1", "tap BtnSelectAll");
        Assert.DoesNotContain("[x]", g.Show());
    }

    [Fact]
    public void Progress_ClampedRisingOnly_ReportedOncePerNewValue()
    {
        var g = GameRun.Launch();   // no Google player: the first reports fail
        // Per the test's name, values are clamped and may only rise: the achievement's 150 is kept
        // as 100 and the later -5 does not lower it, while the leaderboard keeps 250 over 40.
        var ach = AchievementsManager.Achievements.reach_10000_meters;
        var lb = LeaderboardsManager.Leaderboards.travel_distance_gyro_mode;
        ach.Progress = 150; lb.Progress = 250; ach.Progress = -5; lb.Progress = 40;
        g.Do("wait 0.5");
        Assert.Equal(100f, ach.Progress);
        Assert.Equal(250, lb.Progress);
        // With no Google player, none of these values reached the stub's tables.
        Assert.False(PlayGamesPlatform.Achievements.ContainsKey(ach.Code) || PlayGamesPlatform.Scores.ContainsKey(lb.Code));

        // Setting a player name and tapping the achievements button signs in; the next setter
        // calls send the stored values once each, even though 30 is lower than both.
        PlayGamesPlatform.PlayerName = "Ace Pilot";
        g.Do("tap GPAchievementsButton", "wait 0.5");
        string sent = Sent(g, () => { ach.Progress = 30; lb.Progress = 30; });   // a failed report goes again
        Assert.Equal(1, Count(sent, "Reporting achievement [" + ach.Code));
        Assert.Equal(1, Count(sent, "Reporting leaderboard [" + lb.Code));
        Assert.Equal(100, PlayGamesPlatform.Achievements[ach.Code]);
        Assert.Equal(250, PlayGamesPlatform.Scores[lb.Code]);

        // Values equal to or below the last reported ones print nothing, and the achievement's
        // reported value is kept in the pref named by its ReportedCode.
        sent = Sent(g, () => { ach.Progress = 100; lb.Progress = 250; ach.Progress = 120; });
        Assert.DoesNotContain("Reporting", sent);
        Assert.Equal(100f, PlayerPrefs.GetFloat(ach.ReportedCode));
        sent = Sent(g, () => lb.Progress = 300);   // a better distance is reported as it is
        Assert.Equal(1, Count(sent, "Reporting leaderboard [" + lb.Code));
        Assert.Equal(300, PlayGamesPlatform.Scores[lb.Code]);
    }

    /// <summary>
    /// Returns only what was printed while act ran plus half a second of frames, by slicing Printed
    /// from its earlier length, as GameRun.Do does for typed commands.
    /// </summary>
    static string Sent(GameRun g, Action act)
    {
        int from = g.Printed.Length;
        act();
        g.Do("wait 0.5");
        return g.Printed.Substring(from);
    }
}
