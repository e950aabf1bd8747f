/*
 * Collects public debug actions that pass straight through to FacebookManager, CurrencyManager,
 * PlayerPrefs and the Facebook share dialog, with callbacks that only log the outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using VelnoLia.TunnelRush;
using Facebook.Unity;
using System;

public class Test : MonoBehaviour
{

    void Awake()
    {

    }

    public void FacebookLogout()
    {
        FacebookManager.LogOut();
    }

    public void testShare()
    {
        FB.ShareLink(new System.Uri("http://gph.is/2dC4RFI"), string.Empty, string.Empty, null, ShareCallback);
    }

    public void testShare2()
    {
    }


    public void testShare3()
    {
    }

    public void TestRequestGems()
    {
        FacebookManager.AskForSpacegems();
    }

    public void TestSendGems()
    {
        FacebookManager.SendSpacegems();
    }

    /// <summary>
    /// The checks run in order, so a result with both an error and a cancel flag is logged as an
    /// error. A success also needs a non-empty RawResult.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response: " + result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled Response: " + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success Response:\n" + result.RawResult);
        }
        else
        {
            Debug.Log("Empty Response");
        }
    }

    private void ShareCallback(IShareResult result)
    {
        // Cancelled and failed shares go through one branch, so a cancel is logged with an empty
        // error text. A success is logged by its post id when one is returned.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }

    public void addSpacegems(int qte)
    {
        CurrencyManager.addSpacegems(qte);
    }

    public void addGold(int qte)
    {
        CurrencyManager.addGold(qte);
    }

    public void deletePrefs()
    {
        // Removes every stored preference, including the tutorial flags and launch counters read
        // elsewhere, so the tutorials show again afterwards.
        PlayerPrefs.DeleteAll();
    }

    public void test()
    {
        Debug.Log(string.Format("Screen res: {0}x{1}", Screen.width, Screen.height));
    }
}
