// Stand-in for DOTween's TweenSettingsExtensions: the chained Set*/On* settings and the Sequence builders.
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Setters return the tween for chaining and ignore null. SetLoops is refused on nested tweens,
    /// SetDelay on nested or started ones, and SetRelative on started ones. Append and
    /// AppendCallback place at the sequence's current duration and Join at the last tween's insert
    /// position, so intervals move later appends but not joins.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween { return t.SetAutoKill(true); }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null) t._autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t._parent != null) return t;
            t._loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t._parent != null) return t;
            t._loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t._ease = ease;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t._target = target;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t._parent != null || t._startupDone) return t;
            t._delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t is Tweener tweener && !t._startupDone) tweener._isRelative = isRelative;
            return t;
        }

        /// <summary>Makes the tween go from its end value (or the current value plus it, if relative) to the current value.</summary>
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, bool isRelative = false) where TPlugOptions : struct
        {
            t?.MakeFrom(isRelative);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t._onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t._onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.InsertTween(s._duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.InsertTween(s.LastInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.InsertTween(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(s._duration, callback);
            return s;
        }

    }
}
