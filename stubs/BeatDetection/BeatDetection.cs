// Stand-in for the BeatDetection audio analyser: no audio is analysed here, so the music's beat is a steady
// 120 bpm of game time: every 0.5 s an Energy and a Kick beat (none while paused, slower in slow motion).
using UnityEngine;

public class BeatDetection : MonoBehaviour
{
    public enum EventType { Energy, HitHat, Kick, Snare }

    public class EventInfo { public EventType messageInfo; }

    public delegate void CallbackEventHandler(EventInfo eventInfo);

    public CallbackEventHandler CallBackFunction;

    const float BeatTime = 0.5f;
    float sinceBeat;

    void Update()
    {
        sinceBeat += Time.deltaTime;
        if (sinceBeat < BeatTime) return;
        sinceBeat -= BeatTime;
        Raise(EventType.Energy);
        Raise(EventType.Kick);
    }

    // Raises one beat of the given kind through CallBackFunction.
    void Raise(EventType type)
    {
        if (CallBackFunction != null) CallBackFunction(new EventInfo { messageInfo = type });
    }
}
