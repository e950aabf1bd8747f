/*
 * Tracks achievement progress as percentages kept in PlayerPrefs under each achievement's code,
 * and hands any progress above the last confirmed report to GooglePlayManager. Game code calls
 * ReportRecordDistance or ReportShipUnlocked, which turn raw counts into percentages and assign
 * Progress. The setter stores the value and then calls Report.
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class AchievementsManager 
{
	[System.Serializable]
	public struct Achievement
	{
		public Achievement (string Name, string Code)
		{
			this.Name = Name;
			this.Code = Code;
		}
		public string Name;
		public string Code;
		/// <summary>
		/// Progress lives in PlayerPrefs keyed by Code, not in the struct, so every copy of an
		/// Achievement, including the one passed to GooglePlayManager, reads and writes the same
		/// value.
		/// </summary>
		public float Progress
		{
			get
			{
				return PlayerPrefs.GetFloat (Code);
			}
			set
			{
				if (string.IsNullOrEmpty (Code))
					return;
				// Stored progress only grows and values above 100 are clamped, but Report runs
				// even when nothing was stored, so an earlier failed report is retried.
				if (value > Progress)
				{
					PlayerPrefsManager.SetFloat (Code, Mathf.Clamp (value, 0, 100));
				}
				Report ();
			}
		}
		/// <summary>
		/// The last progress confirmed by Google Play is stored under Code plus "_Reported", and
		/// GooglePlayManager sets it after a successful report.
		/// </summary>
		public string ReportedCode { get { return Code + "_Reported"; } }
		public float ReportedProgress
		{
			get { return PlayerPrefs.GetFloat (ReportedCode); }
			set { PlayerPrefsManager.SetFloat (ReportedCode, value); }
		}

		public void Report ()
		{
			if (string.IsNullOrEmpty (Code))
				return;
			// Nothing is sent once the confirmed progress has caught up with the stored progress.
			if (ReportedProgress >= Progress) 
				return;
			Debug.Log (string.Format ("Reporting achievement {0}", this));
			GooglePlayManager.ReportAchievement (this);
		}
		public override string ToString ()
		{
			return string.Format("[{0} {1} {2}%]", Code, Name, Progress);
		}
	}

	public static class Achievements
	{
		/// <summary>
		/// These start as default structs with a null Code, so setting Progress does nothing until
		/// GooglePlayManager.Awake assigns them.
		/// </summary>
		static public Achievement reach_5000_meters;
		static public Achievement reach_10000_meters;
		static public Achievement reach_25000_meters;

		static public Achievement unlock_5_ships;
		static public Achievement unlock_8_ships;
	}

	public static void ShowAchievements ()
	{
		Analytics.CustomEvent ("AchievementsClick");
		GooglePlayManager.ShowAchievements ();
	}

	public static void ReportRecordDistance ()
	{
		var recordDistance = Mathf.Max (
			VelnoLia.TunnelRush.GameManager.TouchMode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.Gyromode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.LeftMode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.RightMode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.SwitchMode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.ReverseMode.RecordDistance,
			VelnoLia.TunnelRush.GameManager.HardMode.RecordDistance);
		
		// Each threshold gets a percentage: a best of 7500 m gives 150 (stored as 100), 75 and 30.
		Achievements.reach_5000_meters.Progress = recordDistance / 5000f * 100f;
		Achievements.reach_10000_meters.Progress = recordDistance / 10000f * 100f;
		Achievements.reach_25000_meters.Progress = recordDistance / 25000f * 100f;
	}

	public static void ReportShipUnlocked ()
	{
		// The default "1" counts as one ship. Three comma-separated entries give 60% of 5 and
		// 37.5% of 8.
		var unlockedShips = PlayerPrefs.GetString ("UnlockedShips", "1").Split(',');
		Achievements.unlock_5_ships.Progress = unlockedShips.Length / 5f * 100f;
		Achievements.unlock_8_ships.Progress = unlockedShips.Length / 8f * 100f;
	}
}
