using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.SimpleTween
{
    public delegate void Callback();

    /// <summary>
    /// Easing curves: time 0..1 in, progress out. A kick goes to the target and back.
    /// </summary>
    public static class Easing
    {
        public static float Linear(float t) { return t; }
        public static float EaseIn(float t) { return t * t; }
        public static float EaseKick(float t) { return t < 0.5f ? 2f * t : 2f - 2f * t; }
    }

    /// <summary>
    /// A running tween. Ease, Delay and OnCompleted are set right after AddTween and chain.
    /// </summary>
    public abstract class Tween
    {
        float duration, delay, elapsed;
        bool started;
        Func<float, float> easing = Easing.Linear;
        Callback onCompleted;

        public bool IsComplete { get; internal set; }

        protected Tween(float duration) { this.duration = duration; }

        public Tween Ease(Func<float, float> easing) { this.easing = easing; return this; }
        public Tween Delay(float seconds) { delay = seconds; return this; }
        public Tween OnCompleted(Callback callback) { onCompleted = callback; return this; }

        protected abstract void Begin();
        protected abstract void Apply(float progress);

        // Advances by dt seconds; true once finished.
        internal bool Step(float dt)
        {
            if (delay > 0f && (delay -= dt) > 0f)
                return false;
            if (!started)
            {
                // The start value is read only now, after the delay.
                started = true;
                Begin();
            }
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            Apply(easing(t));
            return t >= 1f;
        }

        internal void Complete()
        {
            IsComplete = true;
            if (onCompleted != null)
                onCompleted();
        }
    }

    public static class SimpleTweener
    {
        class ValueTween<T> : Tween
        {
            readonly Func<T> getter;
            readonly Action<T> setter;
            readonly Func<T, T, float, T> lerp;
            readonly T target;
            T start;

            public ValueTween(Func<T> getter, Action<T> setter, T target, float duration) : base(duration)
            {
                this.getter = getter;
                this.setter = setter;
                this.target = target;
                lerp = (Func<T, T, float, T>)lerps[typeof(T)];
            }

            protected override void Begin() { start = getter(); }
            protected override void Apply(float progress) { setter(lerp(start, target, progress)); }
        }

        // Interpolation per tweened type.
        static readonly Dictionary<Type, Delegate> lerps = new Dictionary<Type, Delegate>
        {
            { typeof(float), (Func<float, float, float, float>)((a, b, t) => a + (b - a) * t) },
            { typeof(Vector2), (Func<Vector2, Vector2, float, Vector2>)((a, b, t) => a + (b - a) * t) },
            { typeof(Vector3), (Func<Vector3, Vector3, float, Vector3>)((a, b, t) => a + (b - a) * t) },
            { typeof(Color), (Func<Color, Color, float, Color>)((a, b, t) => a + (b - a) * t) },
        };

        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        public static Tween AddTween<T>(Func<T> getter, Action<T> setter, T target, float duration)
        {
            if (!runner)
            {
                // First use, or the runner was destroyed with everything else: its old tweens go too.
                tweens.Clear();
                GameObject go = new GameObject("SimpleTweener");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            Tween tween = new ValueTween<T>(getter, setter, target, duration);
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Stops a tween where it is, without its completed callback.
        /// </summary>
        public static void RemoveTween(Tween tween)
        {
            if (tweens.Remove(tween))
                tween.IsComplete = true;
        }

        internal static void Update(float dt)
        {
            // Callbacks may add or remove tweens, so step over a copy.
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.IsComplete && tween.Step(dt))
                {
                    tweens.Remove(tween);
                    tween.Complete();
                }
            }
        }
    }

    /// <summary>
    /// Hidden object that drives the tweens on unscaled time, so they run while the game is paused.
    /// </summary>
    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            SimpleTweener.Update(Time.unscaledDeltaTime);
        }
    }
}
