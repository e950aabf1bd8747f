/*
 * Offers a fixed price that can be paid in spacegems or, for prices of 5 or less when a rewarded
 * ad is ready, by watching an ad; listeners on OnPaid run after a payment succeeds. Awake finds
 * its child objects by path, and changing Price or enabling the object redraws the options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using UnityEngine.Analytics;

public class PaymentButton : MonoBehaviour
{
    public delegate void PaidAction();

    public event PaidAction OnPaid;

    private Text txtSpacegems;

    private GameObject goOr;    
    private GameObject goAd;

    private int price;

    public int Price {
        get { return price; }
        set { price = value; refreshUI(); }
    }

    void Awake()
    {
        // These paths must exist under this object or Find returns null and Awake throws.
        txtSpacegems = transform.Find("Panel_Options/BtnSpacegems").GetComponentInChildren<Text>();

        goOr = transform.Find("Panel_Options/txt_OR").gameObject;
        goAd = transform.Find("Panel_Options/BtnAd").gameObject;
    }

    void OnEnable()
    {
        refreshUI();
    }

    private void refreshUI()
    {
        // Example: price 5 with an ad loaded shows the "or" text and ad button, while price 6
        // hides both.
        bool showAd = (price <= 5 && MyAdsManager.hasRewardedAd());
        goOr.SetActive(showAd);
        goAd.SetActive(showAd);
        
        txtSpacegems.text = price.ToString();
    }

    public void OnSpacegemsClick()
    {
        Debug.Log("Paying with Spacegems");
        // Only a successful deduction leads to payment; otherwise the no-money menu opens.
        if (CurrencyManager.removeSpavegems(price))
        {
            OnPaymentSuccess(price, false);
        }
        else
        {
            Debug.Log("Tryed to pay with spacegems, doesn't have enough");
            GameManager.instance.ShowNoMoneyMenu();
        }
    }

    public void OnAdClick()
    {
        Debug.Log("Paying with ads");
        // Payment runs only in the callback with success true; a failed or skipped ad does
        // nothing, and analytics records 0 spacegems.
        MyAdsManager.ShowRewardedAd((success) =>
        {
            if (success)
            {
                OnPaymentSuccess(0, true);
            }
        });
    }

    private void OnPaymentSuccess(int amountPaid, bool paidWithAds)
    {        
        Analytics.CustomEvent("PaymentButton", new Dictionary<string, object>
        {
            { "Spacegems", amountPaid },
            { "PaidWithAds", paidWithAds }
        });

        SoundManager.PlaySfx("PaymentSuccess");
        OnPaid();
    }
}
