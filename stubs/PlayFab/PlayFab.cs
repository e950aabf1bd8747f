// Stand-in for the PlayFab SDK for Unity (PlayFab): the client API the game calls, answered on a later
// frame by a title server kept in memory; other players come from PLAYFAB_PLAYERS (example: players.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Facebook.Unity;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        InvalidFacebookToken = 1013,
        NameNotAvailable = 1058,
        ServiceUnavailable = 1123,
    }

    /// <summary>
    /// Only the code and message are kept, while the SDK's PlayFabError also has HttpCode,
    /// ErrorDetails and GenerateErrorReport.
    /// </summary>
    public class PlayFabError { public PlayFabErrorCode Error; public string ErrorMessage; }

    public class PlayFabException : Exception { public PlayFabException(string message) : base(message) { } }

    public static class PlayFabSettings
    {
        public static string TitleId;
        /// <summary>The device's id (DEVICE_ID at reset, else one made from the machine's name).</summary>
        public static string DeviceUniqueIdentifier;

        static PlayFabSettings() { Host.OnReset(Reset); Reset(); }
        static void Reset()
        {
            // Reset sets a fixed title id, where the SDK reads it from its settings asset.
            TitleId = "7A3C";
            DeviceUniqueIdentifier = Environment.GetEnvironmentVariable("DEVICE_ID")
                ?? Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        }
    }

    /// <summary>The title's server, in memory: its players (the PLAYFAB_PLAYERS file's, then those created by logins).</summary>
    public static class PlayFabServer
    {
        public class Player
        {
            public string PlayFabId, CustomId, DisplayName, FacebookId;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        /// <summary>The other players' file (PLAYFAB_PLAYERS at reset), read at the first call after it is set.</summary>
        public static string PlayersFile { get => file; set { file = value; players = null; } }
        static string file;
        /// <summary>The player this client is logged in as, or null.</summary>
        public static Player LoggedIn;
        static List<Player> players;
        public static List<Player> Players => players ?? (players = PlayersFile != null && File.Exists(PlayersFile)
            ? JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(PlayersFile), new JsonSerializerOptions { IncludeFields = true })
            : new List<Player>());

        static PlayFabServer() { Host.OnReset(Reset); Reset(); }
        static void Reset() { PlayersFile = Environment.GetEnvironmentVariable("PLAYFAB_PLAYERS"); LoggedIn = null; }

        // The players linked to the Facebook friends of the player's linked Facebook user.
        internal static List<Player> FacebookFriends(Player me)
        {
            List<string> ids = me.FacebookId == null ? new List<string>() : FB.FriendIds(me.FacebookId);
            return Players.Where(p => p != me && p.FacebookId != null && ids.Contains(p.FacebookId)).ToList();
        }

        // Players with a value, highest first (ties in the order players joined), positions from 0;
        // the caller, when given and without a value, comes last with 0.
        internal static List<PlayerLeaderboardEntry> Board(string stat, IEnumerable<Player> among, Player me)
        {
            List<Player> ranked = among.Where(p => p.Statistics.ContainsKey(stat)).OrderByDescending(p => p.Statistics[stat]).ToList();
            if (me != null && !ranked.Contains(me)) ranked.Add(me);
            return ranked.Select((p, i) => new PlayerLeaderboardEntry {
                PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, StatValue = p.Statistics.TryGetValue(stat, out int v) ? v : 0, Position = i }).ToList();
        }
    }

    public static class PlayFabClientAPI
    {
        class Refusal : Exception
        {
            public readonly PlayFabErrorCode Code;
            public Refusal(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        // As the SDK: a call that needs a session throws at once without one; the server answers on a
        // later frame with the session the call was made in.
        static void Call<T>(Action<T> ok, Action<PlayFabError> fail, Func<PlayFabServer.Player, T> answer, bool needsLogin = true)
        {
            PlayFabServer.Player me = PlayFabServer.LoggedIn;
            if (needsLogin && me == null) throw new PlayFabException("Must be logged in to call this method");
            Host.Later(() =>
            {
                T result;
                try
                {
                    if (!Host.InternetReachable) throw new Refusal(PlayFabErrorCode.ServiceUnavailable, "Cannot resolve destination host");
                    result = answer(me);
                }
                catch (Refusal e)
                {
                    if (fail != null) fail(new PlayFabError { Error = e.Code, ErrorMessage = e.Message });
                    return;
                }
                if (ok != null) ok(result);
            });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, _ =>
            {
                // The request's TitleId is never read here, so a login goes to this one in-memory
                // title whatever the request names.
                PlayFabServer.Player p = PlayFabServer.Players.Find(x => x.CustomId == request.CustomId);
                bool created = p == null;
                if (created)
                {
                    if (request.CreateAccount != true) throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
                    p = new PlayFabServer.Player { CustomId = request.CustomId,
                        PlayFabId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(request.CustomId)), 0, 8) };
                    PlayFabServer.Players.Add(p);
                }
                PlayFabServer.LoggedIn = p;
                GetPlayerCombinedInfoRequestParams info = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                return new LoginResult { PlayFabId = p.PlayFabId, NewlyCreated = created, InfoResultPayload = new GetPlayerCombinedInfoResultPayload {
                    AccountInfo = !info.GetUserAccountInfo ? null : new UserAccountInfo { PlayFabId = p.PlayFabId,
                        TitleInfo = new UserTitleInfo { DisplayName = p.DisplayName } },
                    PlayerStatistics = !info.GetPlayerStatistics ? null
                        : p.Statistics.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() } };
            }, false);

        // Ties the player to the Facebook user the token was given to; ForceLink takes that user from another player.
        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me =>
            {
                string fb = FB.UserOf(request.AccessToken);
                if (fb == null) throw new Refusal(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token");
                if (me.FacebookId != null && me.FacebookId != fb)
                    throw new Refusal(PlayFabErrorCode.AccountAlreadyLinked, "The player is already linked to another Facebook account");
                PlayFabServer.Player other = PlayFabServer.Players.Find(p => p != me && p.FacebookId == fb);
                if (other != null && request.ForceLink != true)
                    throw new Refusal(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another player");
                if (other != null) other.FacebookId = null;
                me.FacebookId = fb;
                return new LinkFacebookAccountResult();
            });

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me =>
            {
                string name = request.DisplayName;
                if (name == null || name.Length < 3 || name.Length > 25)
                    throw new Refusal(PlayFabErrorCode.InvalidParams, "Invalid input parameters: the display name must be between 3 and 25 characters");
                if (PlayFabServer.Players.Any(p => p != me && p.DisplayName == name))
                    throw new Refusal(PlayFabErrorCode.NameNotAvailable, "Name not available");
                me.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });

        /// <summary>
        /// Only players linked to Facebook friends are listed, and only when IncludeFacebookFriends
        /// is true, whereas the service also returns friends added through AddFriend.
        /// </summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me => new GetFriendsListResult {
                Friends = (request.IncludeFacebookFriends == true ? PlayFabServer.FacebookFriends(me) : new List<PlayFabServer.Player>())
                    .Select(p => new FriendInfo { FriendPlayFabId = p.PlayFabId, TitleDisplayName = p.DisplayName,
                        FacebookInfo = new UserFacebookInfo { FacebookId = p.FacebookId } }).ToList() });

        // Each statistic keeps the last value sent.
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me =>
            {
                // The service can set a statistic to keep the maximum, minimum or sum instead, and
                // versions its statistics, but here neither exists.
                foreach (StatisticUpdate s in request.Statistics) me.Statistics[s.StatisticName] = s.Value;
                return new UpdatePlayerStatisticsResult();
            });

        /// <summary>
        /// MaxResultsCount is taken as given, with 10 when unset, while the service caps it at 100.
        /// </summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me => new GetLeaderboardResult {
                Leaderboard = PlayFabServer.Board(request.StatisticName, PlayFabServer.Players, null)
                    .Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() });

        // A window of MaxResultsCount entries with the caller in its middle where the board allows.
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me =>
            {
                List<PlayerLeaderboardEntry> board = PlayFabServer.Board(request.StatisticName, PlayFabServer.Players, me);
                int n = request.MaxResultsCount ?? 10;
                int at = board.FindIndex(e => e.PlayFabId == me.PlayFabId);
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(Math.Max(0, Math.Min(at - n / 2, board.Count - n))).Take(n).ToList() };
            });

        // The caller and its friends (the players linked to its Facebook friends).
        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback) =>
            Call(resultCallback, errorCallback, me =>
            {
                // Friends here are only Facebook-linked players, whereas the service's friend
                // leaderboard also takes in friends added with AddFriend.
                List<PlayFabServer.Player> among = request.IncludeFacebookFriends == true ? PlayFabServer.FacebookFriends(me) : new List<PlayFabServer.Player>();
                among.Add(me);
                return new GetLeaderboardResult { Leaderboard = PlayFabServer.Board(request.StatisticName, among, me)
                    .Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() };
            });
    }
}
