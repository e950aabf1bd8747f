/*
 * Disables the login button while the Facebook login is pending, then re-enables it. It then logs
 * whether login succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Facebook.Unity;


public class FBLoginButton : MonoBehaviour
{
    public void OnLoginClick()
    {
        Debug.Log ("OnLoginClick");

        GetComponent<Button>().interactable = false;

        // PromptForLogin runs this callback after login succeeds, fails or is cancelled.
        FacebookManager.PromptForLogin(() =>
        {
            GetComponent<Button>().interactable = true;
        Analytics.CustomEvent("FBLoginClick", new Dictionary<string, object>
            {
                {"IsLoggedIn", FB.IsLoggedIn},
            });
        });
    }
}
