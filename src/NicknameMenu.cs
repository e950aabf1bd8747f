/*
 * Runs the nickname panel. Each time it is enabled, it clears the input and error text and, when
 * logged in to PlayFab, shows the current display name. Send submits the typed text as the new
 * title display name and shows a loading panel. On success it stores the returned name in
 * PlayFabManager.accountInfo, raises PlayFabNicknameChanged, records analytics and closes through
 * GameManager. On failure it shows the error message, hides the loading panel and records the
 * error code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using VelnoLia.TunnelRush;

public class NicknameMenu : MonoBehaviour {

	[SerializeField]
	private GameObject panelLoading;

	private Text currentNickname;
	private Text errorTxt;

	[SerializeField]
	private InputField input;

	private void Awake(){
		currentNickname = transform.Find ("Panel/CurrentNickname").GetComponent<Text> ();
		errorTxt = transform.Find ("Panel/Error").GetComponent<Text> ();
	}

	private void OnEnable(){
		panelLoading.SetActive (false);
		input.text = string.Empty;
		errorTxt.text = string.Empty;

		if (PlayFabManager.IsLoggedIn ()) {
			currentNickname.text = string.Format ("Current nickname: {0}", PlayFabManager.accountInfo.TitleInfo.DisplayName);
		}
	}

	public void Send(){
		string newNickname = input.text;

		// The text is sent as typed, with no local check, and the loading panel stays up until one
		// of the two callbacks runs.
		panelLoading.SetActive (true);

		UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest () {
			DisplayName = newNickname
		};
		PlayFabClientAPI.UpdateUserTitleDisplayName (request, 
			(UpdateUserTitleDisplayNameResult result)=>{
				Debug.Log("New nickname set");
				GameManager.ShowInfo("Nickname changed");
				// The name echoed back in the result is stored, not the typed text.
				PlayFabManager.accountInfo.TitleInfo.DisplayName = result.DisplayName;

				EventsManager.TriggerEvent(EventsManager.Events.PlayFabNicknameChanged);

				UnityEngine.Analytics.Analytics.CustomEvent("NicknameChanged", new Dictionary<string, object> {
					{ "success", true }
				});

				Close();
			}, (PlayFabError error)=>{
				Debug.Log("Error setting new nickname:");
				Debug.Log(error.ErrorMessage);
				errorTxt.text=string.Format("*{0}", error.ErrorMessage);
				panelLoading.SetActive (false);

				UnityEngine.Analytics.Analytics.CustomEvent("NicknameChanged", new Dictionary<string, object> {
					{ "success", false },
					{ "error", (int)error.Error }
				});
			});
	}

	public void Close(){
		GameManager.instance.CloseNicknamePanel ();
	}
}
