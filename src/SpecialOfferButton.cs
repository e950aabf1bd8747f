/*
 * Offers spacegems for watching a rewarded ad. Display shows the button only when a random roll
 * falls within the given chance and an ad is available, and logs the outcome. A click plays the
 * ad, and its callback grants the gems and hides the button.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
public class SpecialOfferButton : MonoBehaviour
{

    public void Display (float _displayChances)
    {
        Debug.Log("SpecialOfferButton _displayChances: "+_displayChances);
        bool hasRewardedAd = MyAdsManager.hasRewardedAd();
        float roll = UnityEngine.Random.value;
        // Example: chances 0.3 and roll 0.25 show the button if an ad is available; 1 always
        // passes, and 0 passes only on a roll of exactly 0.
        bool display = roll <= _displayChances && hasRewardedAd;
        gameObject.SetActive(display);
        Analytics.CustomEvent("Get5SpacegemsDisplay", new System.Collections.Generic.Dictionary<string, object>
            {
                {"displayChances", _displayChances },
                {"hasRewardedAd", hasRewardedAd },
                {"roll", roll },
                {"display", display }
            }
        );
    }

    public void btn_clicked()
    {
        MyAdsManager.ShowRewardedAd(delegate (bool success)
        {
            Analytics.CustomEvent("Get5Spacegems", new System.Collections.Generic.Dictionary<string, object>
            {
                {"success", success }                
            }
            );
            // On a failed or skipped ad the button stays visible, so the player can try again.
            if (success)
            {
                // Grants 10 spacegems and hides the button, so the offer can be used once per
                // Display.
                CurrencyManager.addSpacegems(10);
                gameObject.SetActive(false);
            }
        });
    }
}
