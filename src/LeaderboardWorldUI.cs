/*
 * Fills one row of the world leaderboard from a PlayFab entry: rank shown from one, distance and
 * nickname. The local player's row is named from the account info and tinted cyan. isSelf and
 * friendData must be set before Start calls Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using VelnoLia.TunnelRush;

public class LeaderboardWorldUI : MonoBehaviour {

	[HideInInspector]
	public bool isSelf;
	[HideInInspector]
	public PlayFab.ClientModels.PlayerLeaderboardEntry friendData;
	private Color defaultColor;

	private void Awake(){
		defaultColor = GetComponent<Image> ().color;
	}

	private void Start () {
		Refresh ();
	}

	public void Refresh(){
		transform.Find ("Rank").GetComponent<Text> ().text = string.Format("{0}.", friendData.Position+1);
		transform.Find ("Distance").GetComponent<Text> ().text = string.Format("{0}m", friendData.StatValue.ToString());
		transform.Find ("Nickname").GetComponent<Text> ().text = (isSelf) ? PlayFabManager.accountInfo.TitleInfo.DisplayName : friendData.DisplayName;
		if (isSelf) {
			GetComponent<Image> ().color = Color.cyan;
		} else {
			// Restoring the color from Awake removes the cyan tint when a row is refreshed for
			// another player.
			GetComponent<Image> ().color = defaultColor;
		}
	}
}
