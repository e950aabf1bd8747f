/*
 * Connects the game to Google Play Games through Unity's Social API. Awake creates every
 * achievement and leaderboard definition, and Start optionally signs in. The static Show methods
 * open the achievements or leaderboards UI, authenticating first when the user is not signed in.
 * The Report methods submit achievement progress or leaderboard scores, and only on a confirmed
 * success store the submitted value as reported.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayManager : MonoBehaviour {

	/// <summary>
	/// When false, sign-in waits until Login or one of the Show methods is called.
	/// </summary>
	[SerializeField] bool autoLogin = true;

	// Initialization

	void Awake ()
	{
		// Definitions are assigned in Awake so they hold real codes before Start logs in and
		// before game code sets progress. Until then the static fields are default values with no
		// code.
		AchievementsManager.Achievements.reach_5000_meters = new AchievementsManager.Achievement("Reach 5000 meters", "ACHIEVEMENT_ID_REACH_5000_METERS");
		AchievementsManager.Achievements.reach_10000_meters = new AchievementsManager.Achievement("Reach 10000 meters", "ACHIEVEMENT_ID_REACH_10000_METERS");
		AchievementsManager.Achievements.reach_25000_meters = new AchievementsManager.Achievement("Reach 25000 meters", "ACHIEVEMENT_ID_REACH_25000_METERS");
		AchievementsManager.Achievements.unlock_5_ships = new AchievementsManager.Achievement("Unlock 5 ships", "ACHIEVEMENT_ID_UNLOCK_5_SHIPS");
		AchievementsManager.Achievements.unlock_8_ships = new AchievementsManager.Achievement("Unlock 8 ships", "ACHIEVEMENT_ID_UNLOCK_8_SHIPS");

		LeaderboardsManager.Leaderboards.travel_distance_touch_mode = new LeaderboardsManager.Leaderboard("Travel distance touch mode", "LEADERBOARD_ID_TOUCH_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_gyro_mode = new LeaderboardsManager.Leaderboard("Travel distance gyro mode", "LEADERBOARD_ID_GYRO_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_left_mode = new LeaderboardsManager.Leaderboard("Travel distance left only mode", "LEADERBOARD_ID_LEFT_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_right_mode = new LeaderboardsManager.Leaderboard("Travel distance right only mode", "LEADERBOARD_ID_RIGHT_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_switch_mode = new LeaderboardsManager.Leaderboard("Travel distance switch mode", "LEADERBOARD_ID_SWITCH_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_reverse_mode = new LeaderboardsManager.Leaderboard("Travel distance reverse mode", "LEADERBOARD_ID_REVERSE_MODE");
		LeaderboardsManager.Leaderboards.travel_distance_hard_mode = new LeaderboardsManager.Leaderboard("Travel distance hard mode", "LEADERBOARD_ID_HARD_MODE");
	}

	void Start ()
	{
		if (autoLogin)
			Login ();
	}

	public static void Login ()
	{
		// Returns early when already signed in, so the platform is not configured and activated
		// again.
		if (Social.localUser.authenticated)
			return;
		// A default client configuration is built and Activate makes Play Games the platform
		// behind Social, which the following Authenticate call and the other Social calls in this
		// class then use.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate ((bool success) => {
			// Only logging happens in the callback. Callers get no result, so code that needs a
			// signed-in user must check Social.localUser.authenticated itself.
			if (success)
			{
				Debug.Log("Authentication successful");
				string userInfo =    "Username: " + Social.localUser.userName +
					"\nUser ID: " + Social.localUser.id +
					"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log(userInfo);
			}
			else
				Debug.Log("Authentication failed");
		});
	}

	public static void ShowLeaderboards ()
	{
		ShowLeaderboard (String.Empty);
	}

	public static void ShowLeaderboard (string leaderboardID)
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI ();
		}
		else
		{
			// When not signed in, authentication is tried, and the leaderboard UI opens only if it
			// succeeds. A failure just logs.
			Social.localUser.Authenticate ((bool success) => {
				if (success)
				{
					Debug.Log("Authentication successful");
					string userInfo =    "Username: " + Social.localUser.userName +
						"\nUser ID: " + Social.localUser.id +
						"\nIsUnderage: " + Social.localUser.underage;
					Debug.Log(userInfo);
					Social.ShowLeaderboardUI (); 
				}
				else
					Debug.Log("Authentication failed");
			});
		}
	}

	public static void ReportLeaderboard (LeaderboardsManager.Leaderboard _Leaderboard)
	{
		// The score sent is Progress truncated to a whole number, under the leaderboard's Code as
		// its platform ID.
		Social.ReportScore (
			(long) _Leaderboard.Progress,
			_Leaderboard.Code,
			(bool success) => {
				if (success)
				{
					Debug.Log("Leaderboard report successful");
					// The value is marked as reported only after the platform confirms, so a
					// failed report leaves ReportedProgress unchanged.
					_Leaderboard.ReportedProgress = _Leaderboard.Progress;
				}
				else
					Debug.Log("Leaderboard report failed");
			});
	}

	public static void ShowAchievements ()
	{
		ShowAchievement (String.Empty);
	}

	public static void ShowAchievement (string achievementID)
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI ();
		}
		else
		{
			// Same flow as the leaderboard path: authenticate, then open the achievements UI only
			// on success.
			Social.localUser.Authenticate ((bool success) => {
				if (success)
				{
					Debug.Log("Authentication successful");
					string userInfo =    "Username: " + Social.localUser.userName +
						"\nUser ID: " + Social.localUser.id +
						"\nIsUnderage: " + Social.localUser.underage;
					Debug.Log(userInfo);
					Social.ShowAchievementsUI (); 
				}
				else
					Debug.Log("Authentication failed");
			});
		}
	}

	public static void ReportAchievement (AchievementsManager.Achievement _Achievement)
	{
		// _Achievement is a copy of the struct, but ReportedProgress writes to PlayerPrefs under
		// the same code, so the update made in the callback is seen by every copy.
		Social.ReportProgress (
			_Achievement.Code,
			_Achievement.Progress,
			(bool success) => {
				if (success)
				{
					// Only a confirmed report moves ReportedProgress. After a failure, Report
					// sends again the next time Progress is set.
					_Achievement.ReportedProgress = _Achievement.Progress;
					Debug.Log("Achievement report successful");
				}
				else
					Debug.Log("Achievement report failed");
			});
	}
}
