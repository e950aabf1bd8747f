/*
 * Spends spacegems on gold and gold on power-ups. Each buy method asks CurrencyManager to remove
 * the price; on success it grants the item, plays a sound and sends a ShopItemBought analytics
 * event, and otherwise opens the no-money menu. OnEnable scrolls the list back to the top each
 * time the shop opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using VelnoLia.TunnelRush;

public class Shop : MonoBehaviour {
    [SerializeField] ScrollRect listScrollRect;

    void OnEnable()
    {
        // A normalized vertical position of 1 is the top of the scroll area.
        listScrollRect.verticalNormalizedPosition = 1;
    }

    #region gold
    public void BuyGold_30()
    {
        // The grant runs only when removeSpavegems returns true. Bigger packs give more gold per
        // gem: 5 to 30 is 6 each, then 7, 7.5, 8, and 100 to 1000 is 10.
        if (CurrencyManager.removeSpavegems(5))
        {
            CurrencyManager.addGold(30);
            SoundManager.PlaySfx("PaymentSuccess");
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Gold_30" }
            });
        }                               
        else{
            GameManager.instance.ShowNoMoneyMenu();
        }                
    }
    public void BuyGold_70()
    {
        if (CurrencyManager.removeSpavegems(10))
        {
            CurrencyManager.addGold(70);
            SoundManager.PlaySfx("PaymentSuccess");
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Gold_70" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    public void BuyGold_150()
    {
        if (CurrencyManager.removeSpavegems(20))
        {
            CurrencyManager.addGold(150);
            SoundManager.PlaySfx("PaymentSuccess");
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Gold_150" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    public void BuyGold_400()
    {
        if (CurrencyManager.removeSpavegems(50))
        {
            CurrencyManager.addGold(400);
            SoundManager.PlaySfx("PaymentSuccess");
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Gold_400" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    public void BuyGold_1000()
    {
        if (CurrencyManager.removeSpavegems(100))
        {
            CurrencyManager.addGold(1000);
            SoundManager.PlaySfx("PaymentSuccess");
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Gold_1000" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    #endregion

    #region power-ups
    public void BuySlowMo()
    {
        if (CurrencyManager.removeGold(50))
        {
            // Adds one to the stored count, clamped to 0 to Int32.MaxValue, from the same default
            // as PowerUpsUI when nothing is stored.
            PlayerPrefsManager.AddInt("SlowMotionQty", 1, 0, Int32.MaxValue, PowerUpsUI.defaultSlowMotionQte);
            SoundManager.PlaySfx("PaymentSuccess");
            // Raised only after the new count is stored, so the stored count is already up to date
            // when this event fires.
            EventsManager.TriggerEvent(EventsManager.Events.PowerUpBought);
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "SlowMo" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    public void BuyShield()
    {
        if (CurrencyManager.removeGold(50))
        {
            // Same rule as BuySlowMo, with the shield key and PowerUpsUI's shield default.
            PlayerPrefsManager.AddInt("ShieldQty", 1, 0, Int32.MaxValue, PowerUpsUI.defaultShieldQte);
            SoundManager.PlaySfx("PaymentSuccess");
            EventsManager.TriggerEvent(EventsManager.Events.PowerUpBought);
            Analytics.CustomEvent("ShopItemBought", new Dictionary<string, object>
            {
                { "itemName", "Shield" }
            });
        }
        else
        {
            GameManager.instance.ShowNoMoneyMenu();
        }
    }
    #endregion
}
