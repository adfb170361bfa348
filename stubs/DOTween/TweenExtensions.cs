// Stand-in for DOTween's TweenExtensions: controlling a tween (kill, complete, pause, play, restart…) and asking its state.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Controls act only on root tweens: Kill, Pause, Play, Restart and Rewind do nothing for null,
    /// killed or nested tweens. Elapsed without loops gives the position inside the current loop.
    /// </summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t._active || t._parent != null) return;
            if (complete) t.Complete(true);
            t.Kill();
        }

        public static void Complete(this Tween t) { t.Complete(false); }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            t?.Complete(withCallbacks);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t._active && t._parent == null) t._isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t._parent == null) t.Play();
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t._active || t._parent != null) return;
            if (changeDelayTo >= 0) t._delay = changeDelayTo;
            t.Rewind(includeDelay);
            t.Play();
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t._active || t._parent != null) return;
            t.Rewind(includeDelay);
        }

        public static bool IsActive(this Tween t) { return t != null && t._active; }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0;
            if (includeLoops) return t._fullPosition;
            return t._isComplete ? t._duration : t._fullPosition - t._completedLoops * t._duration;
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            if (t == null || TweenManager.Component == null) return null;
            return TweenManager.Component.StartCoroutine(TweenManager.Component.WaitForCompletion(t));
        }
    }
}
