// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Derives from YieldInstruction here and is timed by the scheduler, whereas Unity's
    /// WaitForSecondsRealtime is a CustomYieldInstruction with a settable waitTime.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal bool done;
        internal int frame;
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        // Runs at once up to the first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour b, IEnumerator routine)
        {
            if (!b.gameObject.activeInHier)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine };
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour b)
        {
            foreach (var c in all) if (c.owner == b) c.done = true;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    // A coroutine waiting for this one goes on at once, as in Unity.
                    c.done = true;
                    foreach (var p in all.ToArray()) if (p.wait == c && !p.done && p.owner) Step(p);
                    return;
                }
            }
            catch (Exception e) { Host.LogException(e); c.done = true; return; }
            object y = c.routine.Current;
            if (y is IEnumerator e2 && !(y is CustomYieldInstruction)) y = Start(c.owner, e2);
            c.wait = y;
            if (y is WaitForSeconds w) c.until = Time.t + w.seconds;
            else if (y is WaitForSecondsRealtime r) c.until = Time.ut + r.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.t >= c.until - 1e-6;
                case WaitForSecondsRealtime _: return Time.ut >= c.until - 1e-6;
                case Coroutine k: return k.done;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case WaitForEndOfFrame _: return false;
                default: return true;
            }
        }

        // After Update: each coroutine whose wait is over resumes once (not one that already ran this frame).
        // At the end of the frame: those waiting for it.
        internal static void Run(bool endOfFrame)
        {
            for (int i = 0, n = all.Count; i < n; i++)
            {
                var c = all[i];
                if (c.done) continue;
                if (!c.owner) { c.done = true; continue; }
                if (endOfFrame ? c.wait is WaitForEndOfFrame : c.frame < Time.frameCount && Ready(c)) Step(c);
            }
            if (endOfFrame) all.RemoveAll(c => c.done);
        }
    }
}
