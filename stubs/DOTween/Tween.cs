// Stand-in for the DOTween library: tweens, sequences and their settings, advanced each frame on the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Imitates DOTween's tween engine. Creating a tween registers it with TweenManager, whose
    /// hidden runner advances each active, playing tween in its list by the frame's delta time. A
    /// tween first counts down its delay. GotoTime then walks its loops, applying values and
    /// raising the start, update, step and complete callbacks. A sequence removes its nested tweens
    /// from that list and moves them, along with its interval callbacks, by its own eased local
    /// time.
    /// </summary>
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
                internal Sequence parent;
        internal bool active = true, isPlaying = true, started, isComplete;
        internal float elapsedDelay, elapsed;
        internal int completedLoops;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal int TotalLoops => loops < 0 ? int.MaxValue : Math.Max(loops, 1);
        internal float FullDuration => delay + (loops < 0 ? duration : duration * TotalLoops);

        protected Tween() { TweenManager.Add(this); }

        internal abstract void Startup();
        // Applies the state at `time` seconds into loop number `loop`; fireCallbacks is false when jumping (Complete).
        internal abstract void ApplyAt(int loop, float time, bool fireCallbacks);

        // Moves to `to` seconds after the delay (all loops included), calling the callbacks crossed on the way.
        internal void GotoTime(float to, bool fireCallbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            var total = TotalLoops;
            var end = total == int.MaxValue ? float.PositiveInfinity : duration * total;
            to = Mathf.Clamp(to, 0, end);
            var loop = duration > 0 ? Math.Min((int)(to / duration), total) : total;
            if (to < elapsed)
            {
                isComplete = false;
                completedLoops = Math.Min(loop, total - 1);
                elapsed = to;
                ApplyAt(completedLoops, to - completedLoops * duration, false);
                onUpdate?.Invoke();
                return;
            }
            elapsed = to;
            while (completedLoops < loop)
            {
                ApplyAt(completedLoops, duration, fireCallbacks);
                completedLoops++;
                if (completedLoops < total)
                    onStepComplete?.Invoke();
            }
            if (completedLoops >= total)
            {
                if (isComplete)
                    return;
                isComplete = true;
                onUpdate?.Invoke();
                onStepComplete?.Invoke();
                onComplete?.Invoke();
                return;
            }
            ApplyAt(completedLoops, to - completedLoops * duration, fireCallbacks);
            onUpdate?.Invoke();
        }

        // Called each frame for root tweens (and by a sequence for nested ones, with the time since its start).
        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                    return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoTime(elapsed + dt, true);
            AfterGoto();
        }

        internal void AfterGoto()
        {
            // A completed root tween is always killed here. DOTween kills it only while autoKill
            // is on, which is its default.
            if (parent == null && isComplete && active)
                DoKill();
        }

        internal void Rewind()
        {
            elapsedDelay = 0;
            isComplete = false;
            if (started)
            {
                GotoTime(0, false);
                completedLoops = 0;
            }
        }

        internal void DoKill()
        {
            if (!active)
                return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }

        internal float Evaluate(float time)
        {
            return duration <= 0 ? 1 : EaseManager.Evaluate(ease, curve, time, duration);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tweener driven by functions: `startup` captures start values and returns what applies an eased fraction.
    internal sealed class FuncTweener : Tweener
    {
        private readonly Func<FuncTweener, Action<float>> startup;
        private Action<float> apply;
        internal Vector3? lookAt;

        public FuncTweener(object target, float duration, Func<FuncTweener, Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        internal override void Startup() { apply = startup(this); }

        internal override void ApplyAt(int loop, float time, bool fireCallbacks)
        {
            // Only Yoyo changes the direction. Incremental loops replay from the captured start
            // value like Restart, whereas DOTween adds the whole change again on each new loop.
            var backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            apply(Evaluate(backwards ? duration - time : time));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public float End => tween == null ? at : at + tween.FullDuration;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastInsert, local = -1;
        private int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Insert(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (tween.parent != null || tween.started || !tween.active)
                {
                    Debug.LogWarning("DOTween: a tween can be added to one sequence only, before it starts");
                    return this;
                }
                TweenManager.Remove(tween);
                tween.parent = this;
            }
            items.Add(new Item { at = at, tween = tween, callback = callback });
            items.Sort((a, b) => a.at.CompareTo(b.at));
            duration = Math.Max(duration, tween == null ? at : at + tween.FullDuration);
            if (tween != null)
                lastInsert = at;
            return this;
        }

        internal float LastInsert => lastInsert;
        internal float Length => duration;

        internal override void Startup() { }

        internal override void ApplyAt(int loop, float time, bool fireCallbacks)
        {
            var backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            var t = backwards ? duration - time : time;
            if (ease != Ease.Linear || curve != null)
                t = duration * Evaluate(t);
            if (loop != lastLoop)
            {
                if (loopType != LoopType.Yoyo)
                {
                    Move(local, 0, false);
                    local = -1;
                }
                lastLoop = loop;
            }
            Move(local, t, fireCallbacks);
            local = t;
        }

        private void Move(float from, float to, bool fireCallbacks)
        {
            if (to >= from)
            {
                foreach (var item in items.ToList())
                {
                    if (item.tween == null)
                    {
                        if (fireCallbacks && from < item.at && item.at <= to)
                            item.callback?.Invoke();
                    }
                    else if (to >= item.at && from < item.End)
                        GotoChild(item.tween, to - item.at, fireCallbacks);
                }
            }
            else
            {
                for (var i = items.Count - 1; i >= 0; i--)
                {
                    var item = items[i];
                    if (item.tween != null && item.tween.started && to < item.End && from >= item.at)
                        GotoChild(item.tween, Math.Max(0, to - item.at), false);
                }
            }
        }

        private static void GotoChild(Tween tween, float time, bool fireCallbacks)
        {
            if (time < tween.delay && !tween.started)
                return;
            tween.GotoTime(Math.Min(time - tween.delay, tween.duration * (tween.loops < 0 ? 1 : tween.TotalLoops)), fireCallbacks);
        }

        internal void KillChildren()
        {
            foreach (var item in items)
            {
                if (item.tween != null && item.tween.active)
                {
                    (item.tween as Sequence)?.KillChildren();
                    item.tween.active = false;
                    item.tween.onKill?.Invoke();
                }
            }
        }

        internal void RewindChildren()
        {
            Move(local, 0, false);
            local = -1;
            lastLoop = 0;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Shortcuts.To(getter, setter, endValue, duration, null, Mathf.LerpUnclamped); }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return Shortcuts.To(getter, setter, endValue, duration, null, Vector2.LerpUnclamped); }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Shortcuts.To(getter, setter, endValue, duration, null, Vector3.LerpUnclamped); }

        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Tweener SetLookAt(this Tweener t, Vector3 lookAtPosition)
        {
            if (t is FuncTweener f)
                f.lookAt = lookAtPosition;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.Length, t, null); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Insert(s.LastInsert, t, null); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s.Insert(s.Length + interval, null, null); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.Insert(s.Length, null, callback); }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null)
                return;
            if (complete)
                t.Complete();
            (t as Sequence)?.KillChildren();
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            if (!t.active || t.parent != null || t.loops < 0)
                return;
            t.elapsedDelay = t.delay;
            t.GotoTime(t.duration * t.TotalLoops, false);
            t.AfterGoto();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active || t.parent != null)
                return;
            (t as Sequence)?.RewindChildren();
            t.Rewind();
            t.elapsed = 0;
            if (!includeDelay)
                t.elapsedDelay = t.delay;
            t.isPlaying = true;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Keeps the live tweens and advances them once a frame from a hidden, persistent behaviour.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        internal sealed class Runner : MonoBehaviour
        {
            private void Update() { Tick(Time.deltaTime); }
        }

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static int KillTarget(object targetOrId, bool complete)
        {
            var killed = tweens.Where(t => t.active && Equals(t.target, targetOrId)).ToList();
            foreach (var t in killed)
                t.Kill(complete);
            return killed.Count;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.active || !t.isPlaying)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.DoKill();
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogWarning($"DOTween: a tween (target {t.target}) threw and was killed: {e}");
                    t.DoKill();
                }
            }
        }
    }
}
