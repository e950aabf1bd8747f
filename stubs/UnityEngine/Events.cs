// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems (EventTrigger, pointer data).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) { calls.Add(call); }
        protected void Remove(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }
        // Invoke calls the listeners present when it began, even one removed meanwhile.
        protected Delegate[] Current() { return calls.ToArray(); }
        public void RemoveAllListeners() { calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction c in Current()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Current()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public enum EventTriggerType { PointerDown, PointerUp, PointerClick }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    /// <summary>
    /// Entries default to PointerClick as in Unity, but only OnPointerDown and OnPointerUp exist
    /// here, so this stub never invokes a PointerClick entry, while Unity's EventTrigger also
    /// handles clicks through OnPointerClick.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
    }
}
