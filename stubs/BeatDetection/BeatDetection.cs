// Stand-in for the BeatDetection audio analyser: no audio is analysed here, so beats come only from Raise().
using UnityEngine;

public class BeatDetection : MonoBehaviour
{
    public enum EventType { Energy, HitHat, Kick, Snare }

    public class EventInfo { public EventType messageInfo; }

    public delegate void CallbackEventHandler(EventInfo eventInfo);

    public CallbackEventHandler CallBackFunction;

    // Raises one beat of the given kind through CallBackFunction (for a run or a test).
    public void Raise(EventType type)
    {
        if (CallBackFunction != null) CallBackFunction(new EventInfo { messageInfo = type });
    }
}
