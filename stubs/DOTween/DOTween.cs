// Stand-in for DOTween's DOTween class: creates sequences and generic tweens, kills, completes and clears tweens.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Create<T1, T2, TPlugOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toValue, Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add) where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>(getter, setter, endValue, duration, toValue, evaluate, add);
            TweenManager.Add(t);
            return t;
        }

        /// <summary>Kills the tweens with this target or id; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Filter(t => Matches(t, targetOrId), t =>
            {
                if (complete) t.Complete(true);
                t.Kill();
            });
        }

        /// <summary>Completes the tweens with this target or id; returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            return TweenManager.Filter(t => Matches(t, targetOrId), t => t.Complete(withCallbacks));
        }

        /// <summary>Drops every tween without firing any callback.</summary>
        public static void Clear(bool destroy = false)
        {
            TweenManager.Clear(destroy);
        }

        private static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            return ReferenceEquals(t._target, targetOrId);
        }
    }
}
