// Stand-in for the PlayFab SDK for Unity: the request and result models (PlayFab.ClientModels) the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo, GetPlayerStatistics; }
    public class GetPlayerCombinedInfoResultPayload { public UserAccountInfo AccountInfo; public List<StatisticValue> PlayerStatistics; }
    public class LoginWithCustomIDRequest
    {
        public string TitleId, CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    /// <summary>
    /// Carries no SessionTicket, unlike the SDK's LoginResult.
    /// </summary>
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
    public class UserAccountInfo { public string PlayFabId; public UserTitleInfo TitleInfo; }
    public class UserTitleInfo { public string DisplayName; }
    public class UserFacebookInfo { public string FacebookId; }
    /// <summary>
    /// Has no Version field, unlike the SDK's StatisticValue.
    /// </summary>
    public class StatisticValue { public string StatisticName; public int Value; }
    public class StatisticUpdate { public string StatisticName; public int Value; }

    public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
    public class LinkFacebookAccountResult { }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class GetFriendsListRequest { public bool? IncludeFacebookFriends; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class FriendInfo { public string FriendPlayFabId, TitleDisplayName; public UserFacebookInfo FacebookInfo; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetFriendLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public bool? IncludeFacebookFriends;
    }
}
