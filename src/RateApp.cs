/*
 * Shows a rate-the-app prompt once several conditions hold and records the player's choice. Awake
 * sets the static instance and hides the prompt. Display returns early if "DidRate" is set, if
 * "Later" was clicked within the last 18 hours, if the app has launched fewer than 3 times or if
 * under 120 seconds have passed since startup; otherwise it enables the Image and the first child.
 * Rate and Never both set "DidRate", so later Display calls return at once; Later stores the
 * current time. Every choice sends analytic code 0, 1 or 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/*
    Proposes to rate the app
    with three choices : rate, later 
    or never
*/
public class RateApp : MonoBehaviour
{

    public static RateApp instance;

    #region parameters
    /// <summary>
    /// Display needs at least 3 launches, 18 hours since the last Later click and 120 seconds of
    /// unscaled time since startup.
    /// </summary>
    const int minAppPlayedCounter = 3;
    const int laterClickDelayHours = 18;
    const int minTimeInAppSeconds = 120;
    
    #endregion
    private void Awake()
    {

        instance = this;
        Hide();
    }

    #region listeners
    public void OnRateClick()
    {
        // Code 0 stands for Rate, 1 for Later and 2 for Never in the RateAppSelection event.
        analytic(0);
        PlayerPrefsManager.SetInt("DidRate", 1);
        Application.OpenURL("market://details?id=com.IxmeRel.SpaceTunnel");
        Hide();
    }

    public void OnLaterClick()
    {
        analytic(1);
        //later: do not display again before the delay has passed
        PlayerPrefsManager.SetDate("LastLaterDate", System.DateTime.Now);

        //close tooltip
        Hide();
    }

    public void OnNeverClick()
    {
        analytic(2);
        PlayerPrefsManager.SetInt("DidRate", 1);
        Hide();
    }


    #endregion
    void analytic(int value)
    {
        Analytics.CustomEvent("RateAppSelection", new Dictionary<string, object>
            {
                { "CounterAppLaunched", PlayerPrefs.GetInt("CounterAppLaunched") },
                { "Selection", value }
            }
        );
    }

    [ContextMenu("Display")]
    public void Display()
    {
        //already rated
        if (PlayerPrefs.GetInt("DidRate") > 0) return;
        //already later clicked
        DateTime lastLaterDate = PlayerPrefsManager.GetDate("LastLaterDate", DateTime.MinValue);
        TimeSpan span = DateTime.Now.Subtract(lastLaterDate);
        double hoursSinceLast = span.TotalHours;        
        // Example: Later clicked 10 hours ago gives 10 < 18, so nothing shows; with no stored date
        // the DateTime.MinValue default makes the span huge and the check passes.
        if (hoursSinceLast < laterClickDelayHours) return;
        // A missing counter defaults to 1, which is below 3, so the prompt does not show.
        int counter = PlayerPrefs.GetInt("CounterAppLaunched",1);
        if (counter < minAppPlayedCounter) return;
        // Time.unscaledTime counts seconds since startup and ignores timeScale, so a paused game
        // still counts.
        if (Time.unscaledTime < minTimeInAppSeconds) return;

        // Counts each time the prompt is actually shown, clamped to 0 through Int32.MaxValue with
        // 0 as the default.
        PlayerPrefsManager.AddInt("CounterRateProposal", 1, 0, Int32.MaxValue, 0);
        
        GetComponent<Image>().enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);        
    }

    [ContextMenu("Hide")]
    public void Hide()
    {
        // Needs an Image on this object and at least one child, as does Display.
        GetComponent<Image>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);        
    }
}
