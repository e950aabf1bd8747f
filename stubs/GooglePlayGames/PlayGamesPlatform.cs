// Stand-in for Google Play Games services for Unity (GooglePlayGames): the platform behind Social,
// signing in the player GOOGLE_PLAYER names, keeping reported scores and progress, printing its screens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        /// <summary>
        /// The builder takes no options, and Build gives an empty configuration, while the plugin's
        /// builder has settings such as EnableSavedGames.
        /// </summary>
        public class Builder { public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>The player signed in to Google Play on the device (GOOGLE_PLAYER at reset); none: sign-in fails.</summary>
        public static string PlayerName;
        /// <summary>The best value reported per leaderboard id and per achievement id (percent).</summary>
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        internal static string signedIn;   // the signed-in player's name, or null

        public static PlayGamesPlatform Instance { get; private set; }

        static PlayGamesPlatform() { Host.OnReset(Reset); Reset(); }
        static void Reset()
        {
            PlayerName = Environment.GetEnvironmentVariable("GOOGLE_PLAYER");
            Scores.Clear(); Achievements.Clear();
            signedIn = null; Instance = null;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        public ILocalUser localUser => user;

        internal static void Authenticate(Action<bool> callback)
        {
            if (signedIn != null) { callback(true); return; }
            Host.Later(() =>
            {
                signedIn = string.IsNullOrEmpty(PlayerName) ? null : PlayerName;
                if (signedIn != null) Host.Print("Google Play Games: welcome, " + signedIn);
                callback(signedIn != null);
            });
        }

        public void ReportScore(long score, string board, Action<bool> callback) => Report(callback, () =>
        {
            // Only a higher score replaces the kept one, as on a larger-is-better board, though
            // Play Games leaderboards can also be set so that smaller scores rank higher.
            if (!Scores.TryGetValue(board, out long best) || score > best) Scores[board] = score;
        });

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Report(callback, () =>
        {
            Achievements.TryGetValue(achievementID, out double best);
            if (progress >= 100 && best < 100) Host.Print("Google Play Games: achievement unlocked " + achievementID);
            Achievements[achievementID] = Math.Max(best, progress);
        });

        static void Report(Action<bool> callback, Action keep) => Host.Later(() =>
        {
            if (signedIn != null) keep();
            callback(signedIn != null);
        });

        public void ShowLeaderboardUI() =>
            Show("leaderboards", Scores.Select(s => s.Key + ": " + s.Value));

        public void ShowAchievementsUI() =>
            Show("achievements", Achievements.Select(a => a.Key + ": " + a.Value + "%"));

        static void Show(string what, IEnumerable<string> lines)
        {
            if (signedIn == null) { Host.Print("Google Play Games: not signed in, no " + what + " screen"); return; }
            Host.Print("Google Play Games " + what + " of " + signedIn + ":");
            foreach (string line in lines) Host.Print("  " + line);
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) => PlayGamesPlatform.Authenticate(callback);
        public bool authenticated => PlayGamesPlatform.signedIn != null;
        public bool underage => false;
        public string userName => PlayGamesPlatform.signedIn ?? "";
        // A player id as Google gives it: "g" and 20 digits, the same for the same player.
        public string id => PlayGamesPlatform.signedIn == null ? ""
            : "g" + BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(PlayGamesPlatform.signedIn)), 0).ToString("D20");
    }
}
