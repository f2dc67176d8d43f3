// Stand-in for DOTween's DG.Tweening core (DOTween, Tween, Tweener, Sequence, Ease, DOVirtual) (package stand-in; see README).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        /// <summary>
        /// This stub has only six eases. DOTween's Ease has many more, such as InOutSine and
        /// OutBack, and code that uses them will not compile against this stub.
        /// </summary>
        Linear, InSine, OutSine, OutQuad, OutCubic, OutQuint
    }

    public abstract partial class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal bool nested;
        internal float pos;

        internal abstract float Duration { get; }

        // Moves the tween to local time t; false when a target was destroyed.
        internal abstract bool Goto(float t, bool withCallbacks);

        public void Kill(bool complete = false)
        {
            if (!active || nested)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            active = false;
            TweenManager.Remove(this);
        }

        public void Complete()
        {
            Complete(false);
        }

        public void Complete(bool withCallbacks)
        {
            if (!active || completed || nested)
            {
                return;
            }
            Goto(Duration, withCallbacks);
            completed = true;
            Kill();
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitForTweenCompletion(this);
        }

        internal static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InSine: return 1f - (float)Math.Cos(f * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(f * Math.PI / 2);
                case Ease.OutCubic: return 1f - (1f - f) * (1f - f) * (1f - f);
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - f, 5);
                default: return f * (2f - f);
            }
        }
    }

    public partial class Tweener : Tween
    {
        internal float duration;
        internal Action startup;
        internal Action<float> apply;

        internal override float Duration => duration;

        internal override bool Goto(float t, bool withCallbacks)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                startup();
            }
            pos = t;
            float f = duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, t / duration));
            apply(Evaluate(ease, f));
            return true;
        }

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener { target = target, duration = duration };
            t.startup = () => start = getter();
            t.apply = f => setter(lerp(start, endValue, f));
            TweenManager.Add(t);
            return t;
        }
    }

    public partial class Sequence : Tween
    {
        private class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration;
        private float lastInsert;

        internal override float Duration => duration;

        public Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.nested || t == this)
            {
                return this;
            }
            TweenManager.Remove(t);
            t.nested = true;
            items.Add(new Item { start = atPosition, tween = t });
            lastInsert = atPosition;
            duration = Math.Max(duration, atPosition + t.Duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        internal override bool Goto(float t, bool withCallbacks)
        {
            // The sequence's own ease is never applied here: child tweens get the raw time t.
            // DOTween eases a sequence's whole timeline.
            started = true;
            pos = t;
            foreach (Item item in items)
            {
                if (t < item.start)
                {
                    continue;
                }
                if (item.tween != null)
                {
                    Tween c = item.tween;
                    if ((!c.started || c.pos < c.Duration) && !c.Goto(Math.Min(t - item.start, c.Duration), withCallbacks))
                    {
                        return false;
                    }
                }
                else if (!item.fired)
                {
                    item.fired = true;
                    if (withCallbacks && item.callback != null)
                    {
                        item.callback();
                    }
                }
            }
            return true;
        }
    }

    internal partial class WaitForTweenCompletion : CustomYieldInstruction
    {
        private readonly Tween tween;

        public WaitForTweenCompletion(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting => tween.active && !tween.completed;
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }

    public static partial class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
        }
    }

    public static partial class DOVirtual
    {
        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            return Tweener.Make(null, () => from, x => onVirtualUpdate(x), to, duration, (a, b, f) => (int)Math.Round(a + (b - a) * (double)f));
        }
    }

    // Advances every root tween once a frame from the engine's tick.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Ticking += Update;
            Engine.Resetting += tweens.Clear;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && Equals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        private static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.nested || !t.playing)
                {
                    continue;
                }
                float end = t.Duration;
                float next = Math.Min(end, t.pos + (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime));
                bool ok;
                try
                {
                    ok = t.Goto(next, true);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: tween killed after an error in its target: " + e.Message);
                    ok = false;
                }
                if (!ok)
                {
                    t.Kill();
                }
                else if (next >= end)
                {
                    t.completed = true;
                    t.Kill();
                }
            }
        }
    }
}
