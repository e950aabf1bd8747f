/*
 * Opens the Facebook app invite dialog and records an analytics event.
 */
using UnityEngine;
using UnityEngine.Analytics;


public class BtnInviteFriends : MonoBehaviour
{
    public void OnClicked()
    {
        FacebookManager.AppInvite();
		
		Analytics.CustomEvent("FBAppInvite");
    }
}
