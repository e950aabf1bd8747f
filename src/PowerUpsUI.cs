/*
 * Runs the slow-motion and shield power-ups during play. Each has a bar that refills while its
 * effect is off; when the bar is full, the button turns interactable and shows the owned count. A
 * click spends one stored unit, sets the GameManager or player flag and starts a coroutine that
 * drains the bar. Its Stop method then clears the flag and the refill begins again. A
 * CrashedShield event ends the shield early.
 */
using System.Collections;
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpsUI : MonoBehaviour
{
    public static PowerUpsUI instance;

    Coroutine SlowMotionCR, ShieldCR;

    [SerializeField]
    ProgressBarFilled PB_SlowMotion;

    [SerializeField]
    ProgressBarFilled PB_Shield;

    [SerializeField]
    GameObject shieldBubble;

    public const int defaultShieldQte = 3;
    public const int defaultSlowMotionQte = 3;

    [HideInInspector]
    public int SloMoUsed;
    [HideInInspector]
    public int ShieldsUsed;


    private void Awake() {
        instance = this;
    }
    private void Start () {
        Restart();
	}

    private void OnEnable() {
        EventsManager.AddListner(EventsManager.Events.CrashedShield, StopShield);
    }
    private void OnDisable() {
        EventsManager.RemoveListner(EventsManager.Events.CrashedShield, StopShield);
    }

    /// <summary>
    /// Refills at 100/3 per second, so an empty bar needs three seconds. The last step usually
    /// overshoots, but CurrentValue clamps to MaxValue, which lets the equality test below hit
    /// exactly and re-arm the button.
    /// </summary>
    private void Update() {
        if(!GameManager.instance.isSlowMotion && PB_SlowMotion.CurrentValue < 100)
        {
            PB_SlowMotion.CurrentValue += 100f / 3f * Time.deltaTime;
            if(PB_SlowMotion.CurrentValue == PB_SlowMotion.MaxValue)
            {
                RestartSlowMo();
            }
        }
        if(!GameManager.Player.isShielded && PB_Shield.CurrentValue < 100)
        {
            PB_Shield.CurrentValue += 100f / 3f * Time.deltaTime;
            if (PB_Shield.CurrentValue == PB_Shield.MaxValue)
            {
                RestartShield();
            }
        }
        // Input Manager buttons give keyboard or controller access to the same click handlers.
        if (Input.GetButtonDown("Submit"))
        {
            ShieldClick();
        }
        if (Input.GetButtonDown("SlowMotion"))
        {
            SlowMoClick();
        }
    }
    /// <summary>
    /// Acts only while playing and only when the button is armed, meaning the bar has refilled and
    /// no slow motion is running. A count of 0 plays the invalid sound; AddInt's minimum of 0 keeps
    /// the count from going negative.
    /// </summary>
    public void SlowMoClick() {
        if(GameManager.CurrentState!= GameManager.GameState.Playing)
        {
            return;
        }

        if (!PB_SlowMotion.GetComponent<Button>().interactable)
        {
            return;
        }
        if (PlayerPrefs.GetInt(PlayerPrefsManager.Shop.SlowMotionQty, defaultSlowMotionQte) == 0) {
            SoundManager.PlaySfx("ButtonInvalid");
            return;
        }

        PlayerPrefsManager.AddInt(PlayerPrefsManager.Shop.SlowMotionQty, -1, 0, int.MaxValue, defaultSlowMotionQte);
        // No default is needed here because AddInt has just written the key.
        PB_SlowMotion.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt(PlayerPrefsManager.Shop.SlowMotionQty).ToString();
        PB_SlowMotion.GetComponent<Button>().interactable = false;
        PopSlowMotion();
    }
    public void ShieldClick() {
        if (GameManager.CurrentState != GameManager.GameState.Playing)
        {
            return;
        }

        if (!PB_Shield.GetComponent<Button>().interactable)
        {
            return;
        }
        if (PlayerPrefs.GetInt(PlayerPrefsManager.Shop.ShieldQty, defaultShieldQte) == 0) {
            SoundManager.PlaySfx("ButtonInvalid");
            return;
        }
        PlayerPrefsManager.AddInt(PlayerPrefsManager.Shop.ShieldQty, -1, 0, int.MaxValue, defaultShieldQte);
        PB_Shield.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt(PlayerPrefsManager.Shop.ShieldQty).ToString();
        PB_Shield.GetComponent<Button>().interactable = false;
        PopShield();
    }

    void PopSlowMotion() {
        SloMoUsed++;
        SoundManager.PlaySfxUncut("PowerUp");
        GameManager.instance.isSlowMotion = true;
        SlowMotionCR = StartCoroutine(CR_SlowMotion());
    }
    void PopShield() {
        ShieldsUsed++;
        SoundManager.PlaySfxUncut("PowerUp");
        GameManager.Player.isShielded = true;
        shieldBubble.SetActive(true);
        ShieldCR = StartCoroutine(CR_Shield());
    }

    /// <summary>
    /// The null check covers the first call from Restart at Start, before any coroutine exists.
    /// Resetting the bar to 0 starts the three-second refill, and the button stays disabled until
    /// Update re-arms it.
    /// </summary>
    void StopSlowMo() {
        GameManager.instance.isSlowMotion = false;
        PB_SlowMotion.GetComponent<Button>().interactable = false;
        if (SlowMotionCR != null) {
            StopCoroutine(SlowMotionCR);
        }
        PB_SlowMotion.CurrentValue = 0;
    }
    void StopShield() {
        GameManager.Player.isShielded = false;
        PB_Shield.GetComponent<Button>().interactable = false;
        shieldBubble.SetActive(false);
        if (ShieldCR != null)
        {
            StopCoroutine(ShieldCR);
        }
        PB_Shield.CurrentValue = 0;
    }

    /// <summary>
    /// Stopping first cancels any running effect before the bar is forced full and the button is
    /// re-armed with the current count.
    /// </summary>
    void RestartSlowMo() {
        StopSlowMo();
        int qte = PlayerPrefs.GetInt(PlayerPrefsManager.Shop.SlowMotionQty, defaultSlowMotionQte);
        PB_SlowMotion.GetComponentInChildren<Text>().text = qte.ToString();
        PB_SlowMotion.CurrentValue = 100;
        PB_SlowMotion.GetComponent<Button>().interactable = true;
    }

    void RestartShield() {
        StopShield();
        int qte = PlayerPrefs.GetInt(PlayerPrefsManager.Shop.ShieldQty, defaultShieldQte);
        PB_Shield.GetComponentInChildren<Text>().text = qte.ToString();
        PB_Shield.CurrentValue = 100;
        PB_Shield.GetComponent<Button>().interactable = true;
    }

    public void Restart() {
        RestartSlowMo();
        RestartShield();
    }
    public void Stop() {
        StopSlowMo();
        StopShield();
    }

    /// <summary>
    /// Drains over 6 seconds. The bar shows the remaining share truncated to an int, so 4.5 seconds
    /// left gives 75; a negative last value is clamped to 0 by the bar.
    /// </summary>
    IEnumerator CR_SlowMotion() {
        float TotalTime = 6;
        float timer = TotalTime;
        while (timer > 0) {
            timer -= Time.deltaTime;
            PB_SlowMotion.CurrentValue = (int)((timer/TotalTime) * 100);
            yield return new WaitForEndOfFrame();
        }
        StopSlowMo();
    }
    IEnumerator CR_Shield()
    {
        // The shield lasts 20 seconds; after 5 seconds the bar reads 75.
        float TotalTime = 20;
        float timer = TotalTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            PB_Shield.CurrentValue = (int)((timer / TotalTime) * 100);
            yield return new WaitForEndOfFrame();
        }
        StopShield();
    }
}
