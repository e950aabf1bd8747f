/*
 * Keeps a PlayFab session for the device. Start logs in with the device's unique identifier as the
 * custom ID and caches the account info and player statistics returned with the login. After login
 * the code links Facebook when a token is already held, gives the account a display name if it has
 * none, and raises PlayFabLoggedIn through EventsManager. A successful link in turn loads friends.
 * UpdatePlayerStatistics compares each mode's record and the run's total distance with the cached
 * statistics, sends only improvements in one request, and patches the cache on success.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Linq;
using System.Collections.Generic;
using VelnoLia.TunnelRush;

public class PlayFabManager : MonoBehaviour {

	/// <summary>
	/// This is non-null only after a successful login, and IsLoggedIn tests it.
	/// </summary>
	public static UserAccountInfo accountInfo = null;
	/// <summary>
	/// Holds the statistics cached from login and kept current by UpdatePlayerStatistics, so
	/// unchanged or lower values are not sent again.
	/// </summary>
	static List<StatisticValue> myStats;
	public static List<FriendInfo> friends = null;
	public static bool linkedToFB = false;
	/// <summary>
	/// Must be set before LinkToFacebook does anything. Because Login also calls LinkToFacebook, a
	/// token set before login is linked automatically.
	/// </summary>
	public static string FBAccessToken = null;

	public const string amountSpentLeaderboardName = "Lifetime_Spending";

	void Start () {
		Login ();
	}

	public static bool IsLoggedIn()
	{
		return accountInfo != null;
	}

	public static void Login(bool checkInternetConnection = false)
	{
		// The connectivity check is opt-in. The call from Start passes no argument and so skips
		// it.
		if (checkInternetConnection && Application.internetReachability == NetworkReachability.NotReachable) 
		{
			Debug.Log ("No internet connection. Not Logging in PlayFab.");
			GameManager.ShowInfo("No internet");
			return;
		}
		var request = new GetPlayerCombinedInfoRequestParams {
			GetUserAccountInfo = true,
			GetPlayerStatistics = true
		};
		
		// With CreateAccount set, the first login on a device creates a new PlayFab account, which
		// NewlyCreated then reports.
		var requestPlayfab = new LoginWithCustomIDRequest { TitleId = PlayFabSettings.TitleId, CreateAccount = true, CustomId = PlayFabSettings.DeviceUniqueIdentifier, InfoRequestParameters = request};
		PlayFabClientAPI.LoginWithCustomID(requestPlayfab, (result) => {
			Debug.Log("Got PlayFabID: " + result.PlayFabId);
			accountInfo = result.InfoResultPayload.AccountInfo;
			myStats = result.InfoResultPayload.PlayerStatistics;
			if (result.NewlyCreated)
				Debug.Log ("(new account)");
			else
				Debug.Log ("(existing account)");
			// Linking is retried here because LinkToFacebook returns early while accountInfo is
			// still null.
			LinkToFacebook();
			// An empty display name is filled from the Google Play user name when signed in there,
			// otherwise from "User" followed by the PlayFab ID.
			if (String.IsNullOrEmpty(accountInfo.TitleInfo.DisplayName))
			{
				if (Social.localUser.authenticated && !String.IsNullOrEmpty(Social.localUser.userName))
				{
					Debug.Log ("User is logged in to Google. Setting Playfab's default name.");
					UpdateNickname(Social.localUser.userName);
				}
				else
				{
					UpdateNickname("User" + result.PlayFabId);
				}
			}
			// Raised once accountInfo and myStats are set, which may be before the nickname update
			// above has completed.
			EventsManager.TriggerEvent (EventsManager.Events.PlayFabLoggedIn);
		}, (error) => 
			{
				Debug.Log ("Error logging in player with custom ID:");
				Debug.Log (error.ErrorMessage);
				GameManager.ShowInfo(error.ErrorMessage);
			});
	}

	public static void LinkToFacebook()
	{
		// Skips when already linked, when no token is held, or when not yet logged in.
		if (linkedToFB || string.IsNullOrEmpty(FBAccessToken) || accountInfo == null)
			return;
		var request = new LinkFacebookAccountRequest{AccessToken = FBAccessToken, ForceLink = true, };
		PlayFabClientAPI.LinkFacebookAccount(request, (result) =>
		{
			Debug.Log("Facebook account linked");
			linkedToFB = true;
			// Friends are loaded only after linking, since the request asks for Facebook friends.
			LoadFriends();
			EventsManager.TriggerEvent (EventsManager.Events.PlayFabFBLinked);
		},
			(error) =>
			{
				Debug.Log ("Error linking facebook account:");
				Debug.Log (error.ErrorMessage);
			});
	}

	public static void SendPurchase(string itemID)
	{
		if (!IsLoggedIn())
			return;
	}

	public static void UpdateNickname(string nickname)
	{
		if (string.IsNullOrEmpty(nickname))
			return;
		var request = new UpdateUserTitleDisplayNameRequest{DisplayName = nickname};
		PlayFabClientAPI.UpdateUserTitleDisplayName (request, (result) => {
			Debug.Log ("New nickname set");
			// The cached name changes only on success, followed by PlayFabNicknameChanged, so
			// listeners read the new value from accountInfo.
			accountInfo.TitleInfo.DisplayName = nickname;
			EventsManager.TriggerEvent (EventsManager.Events.PlayFabNicknameChanged);
		}, 
			(error) => {
				Debug.Log ("Error setting new nickname:");
				Debug.Log (error.ErrorMessage);
			});
	}

	public static void LoadFriends()
	{
		var request = new GetFriendsListRequest{IncludeFacebookFriends = true};
		PlayFabClientAPI.GetFriendsList(request, (result) => 
		{
			Debug.Log("Retrieved friends count: " + result.Friends.Count);
			friends = result.Friends;
			EventsManager.TriggerEvent (EventsManager.Events.PlayFabFriendsLoaded);
		}, 
			(error) => 
			{
				Debug.Log("Error retreiving freinds list:");
				Debug.Log(error.ErrorMessage);
			});
	}

	public static void UpdatePlayerStatistics()
	{
		if (!IsLoggedIn())
			return;
		List<StatisticUpdate> newStats = new List<StatisticUpdate> ();
		StatisticValue stat;
		// Each mode's record is truncated to int and zero is skipped. A stat is sent only when it
		// is missing from the cache or beaten: 1234.9 m against a cached 1200 sends 1234.
		var distance = (int)GameManager.TouchMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.TouchMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.TouchMode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.Gyromode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.Gyromode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.Gyromode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.LeftMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.LeftMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.LeftMode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.RightMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.RightMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.RightMode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.SwitchMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.SwitchMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.SwitchMode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.ReverseMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.ReverseMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.ReverseMode.PlayfabStatName, Value = distance});
		}
		distance = (int)GameManager.HardMode.RecordDistance ;
		if (distance > 0)
		{
			stat = myStats.Where(t => t.StatisticName == GameManager.HardMode.PlayfabStatName).FirstOrDefault();
			if (stat == null || distance > stat.Value)
				newStats.Add(new StatisticUpdate{StatisticName = GameManager.HardMode.PlayfabStatName, Value = distance});
		}
		// The weekly statistic uses the current mode's name plus "_Weekly" and the run's total
		// distance. It has no zero check, so a 0 is sent when no cached value exists.
		stat = myStats.Where(t => t.StatisticName == GameManager.CurrentMode.PlayfabStatName + "_Weekly").FirstOrDefault();
		int totalDist = (int)GameManager.LevelManager.TotalDistance;
		if (stat == null || totalDist > stat.Value)
			newStats.Add(new StatisticUpdate{StatisticName = GameManager.CurrentMode.PlayfabStatName + "_Weekly", Value = totalDist});
		
		// No request is made when nothing improved.
		if (newStats.Count > 0)
		{
			var request = new UpdatePlayerStatisticsRequest{Statistics = newStats};
			PlayFabClientAPI.UpdatePlayerStatistics (request, (result) => 
				{
					Debug.Log("Stats updated");
					foreach (var updatedStat in newStats)
					{
						// On success the cache takes the sent values, adding entries that were
						// missing, so the next call compares against them without a new login.
						StatisticValue oldStat = myStats.Where(t => t.StatisticName == updatedStat.StatisticName).FirstOrDefault();
						if (oldStat == null)
						{
							myStats.Add (new StatisticValue{StatisticName = updatedStat.StatisticName, Value = updatedStat.Value});
						}
						else
						{
							oldStat.Value = updatedStat.Value;
						}
					}
				}, 
				(error) => 
				{
					Debug.Log("Error updating stats");
					Debug.Log(error.ErrorMessage);
				});
		}
		else
		{
			Debug.Log ("All stats are up to date.");
		}
	}

	/// <summary>
	/// The amount is sent as given in a single update, without the IsLoggedIn check, and myStats is
	/// left untouched.
	/// </summary>
	public static void addAmountSpent(int amout)
	{
		var request = new UpdatePlayerStatisticsRequest {
			Statistics = new List<StatisticUpdate>{
				new StatisticUpdate {StatisticName = amountSpentLeaderboardName, Value = amout}
			}
		};
		PlayFabClientAPI.UpdatePlayerStatistics (request, (result) => 
			{
				Debug.Log("AmountSpent updated");
			}, 
			(error) => 
			{
				Debug.Log("Error updating AmountSpent");
				Debug.Log(error.ErrorMessage);
			});
	}
}
