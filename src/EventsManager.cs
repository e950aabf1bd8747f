/*
 * Provides a static publish/subscribe hub keyed by the Events enum. Callers register parameterless
 * actions with AddListner and detach them with RemoveListner. TriggerEvent invokes every action
 * registered under that key. The public overloads cast the enum to int and forward to private
 * int-keyed overloads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class EventsManager : MonoBehaviour
{
    /// <summary>
    /// Static, so all EventsManager instances and callers share one table; a UnityEvent is created
    /// for a key only on the first AddListner for it.
    /// </summary>
    private static Dictionary<int, UnityEvent> eventDictionary = new Dictionary<int, UnityEvent>();

    public enum Events
    {
        SpacegemsQteChanged = 0,
        GoldQteChanged = 1,
        LifesQteChanged = 2,
        SpacegemArrived = 3,
        GoldArrived = 4,
        NotEnoughSpacegems = 5,
        NotEnoughGold = 6,
        GameModeChanged = 7,
        FBLoginCompleted = 8,
        FBLoggedOut = 9,
        FBPlayerLoaded = 10,
        FBFriendsLoaded = 11,
        PlayFabLoggedIn = 12,
        PlayFabFBLinked = 13,
        PlayFabNicknameChanged = 14,
        PlayFabFriendsLoaded = 15,
        CrashedShield = 16,
        PowerUpBought = 17,
        ShowingMainMenu = 18,
        LeaderboardTypeChanged = 19,
        GameModeUnlocked = 20,
        EnterStateGame = 21,
    }
    /// <summary>
    /// Clears listeners from every shared event but keeps the entries, so later AddListner calls
    /// reuse them.
    /// </summary>
    void OnDisable()
    {
        foreach (var item in eventDictionary)
        {
            item.Value.RemoveAllListeners();
        }
        Debug.Log("All events removed.");
    }

    public static void AddListner(Events _event, UnityAction listener)
    {
        AddListner((int)_event, listener);
    }
    private static void AddListner(int _event, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(_event, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(_event, thisEvent);
        }
    }

    public static void RemoveListner(Events _event, UnityAction listener)
    {
        RemoveListner((int)_event, listener);
    }
    private static void RemoveListner(int _event, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(_event, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(Events _event)
    {
        TriggerEvent((int)_event);
    }
    /// <summary>
    /// If a key never had a listener added, the trigger does nothing.
    /// </summary>
    private static void TriggerEvent(int _event)
    {
        UnityEvent thisEvent = null;
        if (eventDictionary.TryGetValue(_event, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
