/*
 * Raises myEvent through EventsManager in Awake, in Start, or only when TriggerEvent is called, as
 * triggerOn selects; the default is Call.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour {
    public enum TriggerOptions { Awake,Start,Call};
    public EventsManager.Events myEvent;
    public TriggerOptions triggerOn=TriggerOptions.Call;
	// Use this for initialization
	void Awake () {
        if (triggerOn == TriggerOptions.Awake)
            EventsManager.TriggerEvent(myEvent);
    }
	void Start () {
        if (triggerOn == TriggerOptions.Start)
            EventsManager.TriggerEvent(myEvent);
    }

    public void TriggerEvent()
    {
        EventsManager.TriggerEvent(myEvent);
    }
}
