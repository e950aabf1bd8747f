/*
 * Keeps each game mode's best distance as a PlayerPrefs entry and sends it to GooglePlayManager
 * when it beats the value last marked as reported. ReportRecordDistance feeds every mode's record
 * into its Leaderboard. The Progress setter keeps only higher scores and then calls Report, which
 * compares against a second key, Code plus "_Reported".
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class LeaderboardsManager
{
	/// <summary>
	/// Logs the click as an analytics event before handing off to GooglePlayManager to open the
	/// leaderboards.
	/// </summary>
	public static void ShowLeaderboards() {
		Analytics.CustomEvent("LeaderboardsClick");
		GooglePlayManager.ShowLeaderboards();
	}

	public static void ReportRecordDistance() {
		// Each cast truncates the record toward zero before the Progress setter stores it.
		Leaderboards.travel_distance_touch_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.TouchMode.RecordDistance;
		Leaderboards.travel_distance_gyro_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.Gyromode.RecordDistance;
		Leaderboards.travel_distance_left_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.LeftMode.RecordDistance;
		Leaderboards.travel_distance_right_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.RightMode.RecordDistance;
		Leaderboards.travel_distance_switch_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.SwitchMode.RecordDistance;
		Leaderboards.travel_distance_reverse_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.ReverseMode.RecordDistance;
		Leaderboards.travel_distance_hard_mode.Progress = (int)VelnoLia.TunnelRush.GameManager.HardMode.RecordDistance;
	}

	public struct Leaderboard
	{
		public string Name;
		public string Code;

		public Leaderboard(string Name, string Code) {
			this.Name = Name;
			this.Code = Code;
		}

		/// <summary>
		/// Reads 0 when Code has no stored value. The setter writes only a strictly higher score,
		/// so the stored value is a running best: with 500 stored, setting 450 leaves 500. Report
		/// still runs, so an unreported 500 can be sent now. An entry with null or empty Code is
		/// ignored.
		/// </summary>
		public int Progress {
			get {
				return PlayerPrefs.GetInt(Code);
			}
			set {
				if (string.IsNullOrEmpty(Code))
					return;

				if (value > this.Progress) {
					PlayerPrefsManager.SetInt(Code, value);
				}
				this.Report();
			}
		}

		public string ReportedCode {
			get {
				return Code + "_Reported";
			}
		}

		public int ReportedProgress {
			get {
				return PlayerPrefs.GetInt(ReportedCode);
			}
			set {
				PlayerPrefsManager.SetInt(ReportedCode, value);
			}
		}

		public void Report() {
			if (string.IsNullOrEmpty(Code))
				return;

			// Sends only when the stored best is ahead: 120 stored with 100 reported sends, 100
			// with 100 does not, and neither does a never-set board at 0.
			if (ReportedProgress >= Progress)
				return;

			Debug.Log(string.Format("Reporting leaderboard {0}", this));

			GooglePlayManager.ReportLeaderboard(this);
		}

		public override string ToString() {
			return string.Format("[{0} {1} {2}]", Code, Name, this.Progress);
		}
	}

	public static class Leaderboards
	{
		public static LeaderboardsManager.Leaderboard travel_distance_touch_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_gyro_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_left_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_right_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_switch_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_reverse_mode;
		public static LeaderboardsManager.Leaderboard travel_distance_hard_mode;

	}
}
