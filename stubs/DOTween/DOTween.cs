// A small replacement for DOTween (namespace DG.Tweening) for the stand-in engine: only the members the game
// calls. Tweens run for real, frame by frame: a hidden runner MonoBehaviour (created on first use, kept
// across scenes) advances every live tween by Time.deltaTime in its Update, starting the frame after the
// tween was made. The start value is read when the tween first advances. Every tween is linear whatever the
// Ease. On its end the value is set exactly to the end value, then OnUpdate and OnComplete run once and the
// tween is dropped. No sequences, loops, delays, speed-based or relative tweens, no other easing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;          // start value captured
        internal bool playing = true;
        internal bool finished;         // reached its end
        internal bool killed;
        internal bool autoKill = true;  // dropped on completion (DOTweenAnimation keeps its tween)
        internal int createdFrame;
        internal UnityEngine.Object target; // a destroyed target kills the tween
        internal TweenCallback onUpdate, onComplete;

        internal abstract void Capture();
        internal abstract void Apply(float t);

        // One frame; returns false when the tween leaves the runner.
        internal bool Advance(float dt)
        {
            if (killed) return false;
            if (!ReferenceEquals(target, null) && target == null) { killed = true; return false; }
            if (!playing || finished) return true;
            if (!started) { Capture(); started = true; }
            elapsed += dt;
            if (elapsed < duration)
            {
                Apply(elapsed / duration);
                onUpdate?.Invoke();
                return true;
            }
            elapsed = duration;
            finished = true;
            if (autoKill) killed = true;
            Apply(1f);
            onUpdate?.Invoke();
            onComplete?.Invoke();
            return !killed;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Capture() { start = getter(); }
        internal override void Apply(float t) { setter(t >= 1f ? end : lerp(start, end, t)); }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenRunner.Add(new TweenerCore<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenRunner.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var t = DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.fillAmount, v => target.fillAmount = v, endValue, duration);
            t.target = target;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    // Control calls; each does nothing on a null tween.
    public static class TweenExtensions
    {
        // Stops the tween where it is, without completing it.
        public static void Kill(this Tween t)
        {
            if (t != null) t.killed = true;
        }

        public static void Pause(this Tween t)
        {
            if (t != null) t.playing = false;
        }

        public static void Play(this Tween t)
        {
            if (t != null) t.playing = true;
        }

        // Back to the start value and playing again (not for a killed tween).
        public static void Restart(this Tween t)
        {
            if (t == null || t.killed) return;
            if (!t.started) { t.Capture(); t.started = true; }
            t.elapsed = 0f;
            t.finished = false;
            t.playing = true;
            t.Apply(0f);
            TweenRunner.Add(t);
        }
    }

    // The hidden MonoBehaviour whose Update advances the live tweens.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            if (!tweens.Contains(t))
            {
                t.createdFrame = Time.frameCount;
                tweens.Add(t);
            }
            return t;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.createdFrame == frame && !t.killed) continue;
                if (!t.Advance(dt)) tweens.Remove(t);
            }
        }
    }
}
