/*
 * Shows how many units of one power-up the player owns, read from PlayerPrefs with PowerUpsUI's
 * default of 3 for a missing key. It refreshes on enable and on each PowerUpBought event while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpShopButton : MonoBehaviour
{
    [SerializeField]
    Text txtQte;

    [SerializeField]
    PowerUp type;

    enum PowerUp {
        Slow,
        Shield
    }

    private void OnEnable() {
        EventsManager.AddListner(EventsManager.Events.PowerUpBought, RefreshUI);
        RefreshUI();
    }

    private void OnDisable() {
        EventsManager.RemoveListner(EventsManager.Events.PowerUpBought, RefreshUI);
    }

    private void RefreshUI() {
        txtQte.text = type == PowerUp.Slow ? PlayerPrefs.GetInt(PlayerPrefsManager.Shop.SlowMotionQty, PowerUpsUI.defaultSlowMotionQte).ToString() : PlayerPrefs.GetInt(PlayerPrefsManager.Shop.ShieldQty, PowerUpsUI.defaultShieldQte).ToString();
    }
}
