/*
 * Fills one row of the friends leaderboard from a PlayFab leaderboard entry and, for other
 * players, a Facebook friend dictionary. isSelf, friendData and FBFriend must be set before Start
 * runs Refresh, and Refresh can be called again after they change. The top three positions get
 * their own frame sprites. The local player's row uses the account display name, the Facebook full
 * name and picture, and a cyan tint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using VelnoLia.TunnelRush;

public class LeaderboardFriendUI : MonoBehaviour {

	[HideInInspector]
	public bool isSelf;
	[HideInInspector]
	public Dictionary<string,object> FBFriend;
	[HideInInspector]
	public PlayFab.ClientModels.PlayerLeaderboardEntry friendData;
	private Color defaultColor;

	[SerializeField]
	private Sprite frameRank1;
	[SerializeField]
	private Sprite frameRank2;
	[SerializeField]
	private Sprite frameRank3;
	[SerializeField]
	private Sprite frameRankDefault;

	private void Awake(){
		defaultColor = GetComponent<Image> ().color;
	}

	private void Start () {
		Refresh ();
	}

	public void Refresh(){
		// Positions are counted from zero, so position 0 shows as "1.".
		transform.Find ("Rank").GetComponent<Text> ().text = string.Format("{0}.", friendData.Position+1);
		transform.Find ("Distance").GetComponent<Text> ().text = string.Format("{0}m", friendData.StatValue.ToString());
		// The player's own row takes the nickname from the logged-in account rather than from the
		// entry.
		transform.Find ("Nickname").GetComponent<Text> ().text = (isSelf) ? PlayFabManager.accountInfo.TitleInfo.DisplayName : friendData.DisplayName;

		if (friendData.Position == 0) {
			transform.Find ("Image/Frame").GetComponent<Image> ().sprite = frameRank1;
		} else if (friendData.Position == 1) {
			transform.Find ("Image/Frame").GetComponent<Image> ().sprite = frameRank2;
		} else if (friendData.Position == 2) {
			transform.Find ("Image/Frame").GetComponent<Image> ().sprite = frameRank3;
		} else {
			transform.Find ("Image/Frame").GetComponent<Image> ().sprite = frameRankDefault;
		}

		if (!isSelf) {
			// Name fields that are missing or not strings format as empty.
			string firstName, lastName;
			Utilities.TryGetValue(FBFriend, "first_name", out firstName);
			Utilities.TryGetValue(FBFriend, "last_name", out lastName);
			transform.Find ("RealName").GetComponent<Text> ().text = string.Format("{0} {1}", firstName, lastName);
			// Going back to the color captured in Awake removes the cyan tint when a row that
			// showed the player is refreshed as a friend.
			GetComponent<Image> ().color = defaultColor;

			// The picture arrives through a callback; if it comes back null, the image keeps its
			// current texture.
			FacebookManager.GetFriendPicture (FBFriend, (pictureTexture) => {
				if (pictureTexture != null) {
					transform.Find ("Image").GetComponent<RawImage> ().texture = pictureTexture;
				}
			});
		} else {
			transform.Find ("RealName").GetComponent<Text> ().text = FacebookManager.FullName;
			transform.Find ("Image").GetComponent<RawImage> ().texture = FacebookManager.UserTexture;
			GetComponent<Image> ().color = Color.cyan;
		}
	}
}
