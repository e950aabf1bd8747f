/*
 * Keeps the HUD counters for spacegems, gold and lifes in step with CurrencyManager and
 * LifesManager through EventsManager events. Losses show at once with a scale kick. Gains instead
 * spawn pooled flying icons, and each SpacegemArrived or GoldArrived event moves the shown value a
 * share of the way to the stored total. The spawned-icon counters and displayed values are shared
 * between the change and arrival handlers, so a gain already in flight is not spawned twice.
 * Listeners live only between OnEnable and OnDisable, and at zero lifes a coroutine counts down to
 * the next life.
 */
using VelnoLia.TunnelRush;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using UnityEngine.Events;

/// <summary>
/// Updates the UI of the currency and lifes from CurrencyManager and LifesManager
/// </summary>
public class VariablesUI : MonoBehaviour
{
    //SPACEGEM
    [SerializeField] private GameObject PREFAB_SpacegemUI;
    /// <summary>
    /// Spacegem icons spawned but not yet counted off by spacegemArrived; the part of a gain these
    /// cover is not spawned again.
    /// </summary>
    private int spawnedSpacegemUIQte;
    //GOLD
    [SerializeField] private GameObject PREFAB_GoldUI;
    private int spawnedGoldUIQte;
    //
    private Text spacegemsText;
    /// <summary>
    /// Shown value, which trails the stored total while icons are in flight.
    /// </summary>
    private int displayedSpacegems;
    private Text goldText;
    private int displayedGold;
    private Text lifesText;
    private Text lifesTimerText;
    private int displayedLifes;
    private Tween spacegemsTween, goldTween, lifesTween;
    /// <summary>
    /// Running countdown, kept so LifesChanged can stop it before starting another.
    /// </summary>
    private Coroutine CR_LifesTimer;
    //
    [SerializeField] private Image BatteryImage;
    [SerializeField] private Sprite BatterySprite0, BatterySprite1, BatterySprite2;
    //
    private void Awake()
    {
        // Unity calls Awake before OnEnable, so these lookups are ready when OnEnable writes the
        // texts.
        spacegemsText = transform.Find("Spacegems").GetComponentInChildren<Text>();
        goldText = transform.Find("Gold").GetComponentInChildren<Text>();
        lifesText = transform.Find("Lifes/LifesText").GetComponent<Text>();
        lifesTimerText = transform.Find("Lifes/Timer").GetComponentInChildren<Text>();
    }
    private void OnEnable()
    {
        // Start from the stored values so no coins fly for amounts gained while this UI was
        // disabled. The icons in flight are counted from 0 again, as those that arrived while it
        // was disabled were never counted off.
        spawnedSpacegemUIQte = 0;
        spawnedGoldUIQte = 0;
        displayedSpacegems = CurrencyManager.getSpacegems();
        spacegemsText.text = displayedSpacegems.ToString();
        displayedGold = CurrencyManager.getGold();
        goldText.text = displayedGold.ToString();
        displayedLifes = LifesManager.GetQte();
        // displayedLifes already equals the stored value here, so this redraws text, battery and
        // timer without a kick.
        LifesChanged();
        //
        EventsManager.AddListner(EventsManager.Events.SpacegemsQteChanged, SpacegemsChanged);
        EventsManager.AddListner(EventsManager.Events.GoldQteChanged, GoldChanged);
        EventsManager.AddListner(EventsManager.Events.LifesQteChanged, LifesChanged);
        EventsManager.AddListner(EventsManager.Events.SpacegemArrived, spacegemArrived);
        EventsManager.AddListner(EventsManager.Events.GoldArrived, goldArrived);
    }
    private void OnDisable()
    {
        EventsManager.RemoveListner(EventsManager.Events.SpacegemsQteChanged, SpacegemsChanged);
        EventsManager.RemoveListner(EventsManager.Events.GoldQteChanged, GoldChanged);
        EventsManager.RemoveListner(EventsManager.Events.LifesQteChanged, LifesChanged);
        EventsManager.RemoveListner(EventsManager.Events.SpacegemArrived, spacegemArrived);
        EventsManager.RemoveListner(EventsManager.Events.GoldArrived, goldArrived);
    }
    /// <summary>
    /// Recomputes the lifes count, battery sprite and timer when the app regains focus or resumes.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            LifesChanged();
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
            LifesChanged();
    }
    private void SpacegemsChanged()
    {
        Debug.Log("SpacegemsChanged");
        int spacegems = CurrencyManager.getSpacegems();
        // A loss is shown at once, with no icons.
        if (spacegems < displayedSpacegems)
        {
            displayedSpacegems = spacegems;
            spacegemsText.text = displayedSpacegems.ToString();
            // A new kick starts only when none exists or the last one finished, so kicks never
            // overlap.
            if (spacegemsTween == null || spacegemsTween.IsComplete)
            {
                var spacegemsRect = spacegemsText.GetComponent<RectTransform>();
                spacegemsTween = SimpleTweener.AddTween(() => { return spacegemsRect.localScale; }, (x) => { spacegemsRect.localScale = x; }, 1.7f * Vector3.one, 0.3f).Ease(Easing.EaseKick);
            }
        }
        else
        {
            // Part of the gain not yet covered by icons in flight. For example, stored 10, shown 5
            // and 2 in flight give 3, so three more icons spawn.
            int diff = spacegems - displayedSpacegems - spawnedSpacegemUIQte;
            if (diff <= 0)
                return;
            var spacegemUI = spawnSpacegemUI();
            diff--;
            // The loop stops when the pool returns nothing. While at least one icon is in flight,
            // the leftover gain is still reached, because each arrival splits the whole remaining
            // gap.
            while (spacegemUI != null && diff > 0)
            {
                spacegemUI = spawnSpacegemUI();
                diff--;
            }
        }
    }
    private void GoldChanged()
    {
        int gold = CurrencyManager.getGold();
        if (gold < displayedGold)
        {
            displayedGold = gold;
            goldText.text = displayedGold.ToString();
            if (goldTween == null || goldTween.IsComplete)
            {
                var goldRect = goldText.GetComponent<RectTransform>();
                goldTween = SimpleTweener.AddTween(() => { return goldRect.localScale; }, (x) => { goldRect.localScale = x; }, 1.7f * Vector3.one, 0.3f).Ease(Easing.EaseKick);
            }
        }
        else
        {
            // Same as for spacegems: only the gain not covered by gold icons in flight spawns new
            // ones.
            int diff = gold - displayedGold - spawnedGoldUIQte;
            if (diff <= 0)
                return;
            var goldUI = spawnGoldUI();
            diff--;
            while (goldUI != null && diff > 0)
            {
                goldUI = spawnGoldUI();
                diff--;
            }
        }
    }
    private void LifesChanged()
    {
        var lifes = LifesManager.GetQte();
        // A kick plays only on a real change, so refreshes on enable, focus or resume just redraw.
        if (displayedLifes != lifes)
        {
            if (lifesTween == null || lifesTween.IsComplete)
            {
                var lifesRect = lifesText.GetComponent<RectTransform>();
                lifesTween = SimpleTweener.AddTween(() => { return lifesRect.localScale; }, (x) => { lifesRect.localScale = x; }, 1.7f * Vector3.one, 0.3f).Ease(Easing.EaseKick);
            }
        }
        lifesText.text = lifes.ToString();
        displayedLifes = lifes;
        //BATTERY IMAGE
        if (lifes == 0)
        {
            // Battery sprite by count: 0 gives BatterySprite0, 1 to 3 give BatterySprite1, and 4
            // or more give BatterySprite2.
            BatteryImage.sprite = BatterySprite0;
        }
        else if (lifes <= 3)
        {
            BatteryImage.sprite = BatterySprite1;
        }
        else
        {
            BatteryImage.sprite = BatterySprite2;
        }
        // The timer is hidden and any old countdown stopped on every call, so coroutines never
        // stack and only a count of zero shows a running timer.
        lifesTimerText.transform.parent.gameObject.SetActive(false);
        if (CR_LifesTimer != null)
            StopCoroutine(CR_LifesTimer);
        if (lifes == 0)
            CR_LifesTimer = StartCoroutine(lifesTimer_CR());
    }
    private IEnumerator lifesTimer_CR()
    {
        lifesTimerText.transform.parent.gameObject.SetActive(true);
        // The delay is read once, then decremented each second. For example, 125.7 shows 2:05,
        // then 2:04. At 0.7 it shows 0:00 and then ends, leaving that text visible until the next
        // LifesChanged.
        float timer = (float)LifesManager.getNextLifeDelay().TotalSeconds;
        while (timer >= 0)
        {
            lifesTimerText.text = string.Format("{0:0}:{1:00}", (int)timer / 60, (int)timer % 60);
            timer--;
            yield return new WaitForSeconds(1);
        }
    }
    private GameObject spawnSpacegemUI()
    {
        // The icon spawns at the origin and gets the counter's parent RectTransform as its target.
        // Only a non-null spawn is counted.
        var spacegemUI = PoolsManager.instance.Spawn(PREFAB_SpacegemUI, Vector3.zero, Quaternion.identity);
        if (spacegemUI)
        {
            spawnedSpacegemUIQte++;
            spacegemUI.GetComponent<CurrencyObjectUI>().Init(spacegemsText.transform.parent.GetComponent<RectTransform>());
        }
        return spacegemUI;
    }
    private GameObject spawnGoldUI()
    {
        var goldUI = PoolsManager.instance.Spawn(PREFAB_GoldUI, Vector3.zero, Quaternion.identity);
        if (goldUI)
        {
            spawnedGoldUIQte++;
            goldUI.GetComponent<CurrencyObjectUI>().Init(goldText.transform.parent.GetComponent<RectTransform>());
        }
        return goldUI;
    }
    private void spacegemArrived()
    {
        // Arrivals with no counted icon are ignored, such as icons spawned before OnEnable reset
        // the count.
        if (spawnedSpacegemUIQte < 1)
            return;
        int spacegems = CurrencyManager.getSpacegems();
        // Integer share of the remaining gap. For example, stored 10, shown 4 and 3 in flight step
        // 6/3=2 to 6, then 4/2=2 to 8, then 2/1=2 to 10. Any remainder lands on the last icon,
        // whose divisor is 1.
        int diff = (spacegems - displayedSpacegems) / (spawnedSpacegemUIQte);
        displayedSpacegems += diff;
        spacegemsText.text = displayedSpacegems.ToString();
        spawnedSpacegemUIQte--;
        SoundManager.PlaySfx("Collectable");
        //
        if (spacegemsTween == null || spacegemsTween.IsComplete)
        {
            var spacegemsRect = spacegemsText.GetComponent<RectTransform>();
            spacegemsTween = SimpleTweener.AddTween(() => { return spacegemsRect.localScale; }, (x) => { spacegemsRect.localScale = x; }, 1.7f * Vector3.one, 0.2f).Ease(Easing.EaseKick);
        }
    }
    private void goldArrived()
    {
        int gold = CurrencyManager.getGold();
        if (spawnedGoldUIQte <= 0)
            return;
        // Same split as for spacegems; the guard above prevents division by zero.
        int diff = (gold - displayedGold) / spawnedGoldUIQte;
        displayedGold += diff;
        goldText.text = displayedGold.ToString();
        spawnedGoldUIQte--;
        SoundManager.PlaySfx("Collectable");
        //
        if (goldTween == null || goldTween.IsComplete)
        {
            var goldRect = goldText.GetComponent<RectTransform>();
            goldTween = SimpleTweener.AddTween(() => { return goldRect.localScale; }, (x) => { goldRect.localScale = x; }, 1.7f * Vector3.one, 0.2f).Ease(Easing.EaseKick);
        }
    }
}
