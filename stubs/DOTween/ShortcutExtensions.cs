// Stand-in for DOTween's ShortcutExtensions: the DO* tweens on Transform and Material that the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, whose DOMove, DOLocalMove and their X and Y forms take an optional
        /// snapping flag, this stub's moves have no snapping argument.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(() => target.position, x => target.position = x, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(() => target.localPosition, x => target.localPosition = x, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return ToVector3(() => target.localPosition, x => target.localPosition = new Vector3(x.x, target.localPosition.y, target.localPosition.z),
                new Vector3(endValue, 0, 0), duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return ToVector3(() => target.localPosition, x => target.localPosition = new Vector3(target.localPosition.x, x.y, target.localPosition.z),
                new Vector3(0, endValue, 0), duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(() => target.localScale, x => target.localScale = x, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Rotates to world euler angles; Fast takes the shortest way on each axis.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.Create<Quaternion, Vector3, QuaternionOptions>(() => target.rotation, x => target.rotation = x, endValue, duration,
                q => q.eulerAngles,
                (a, b, f) => Quaternion.Euler(a + (mode == RotateMode.Fast ? Shortest(b - a) : b - a) * f),
                (a, b) => a + b);
            t._target = target;
            return t;
        }

        /// <summary>Fades the material's colour alpha; its red, green and blue are left as they are.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration)
        {
            var t = DOTween.Create<Color, Color, ColorOptions>(() => target.color,
                x => { var c = target.color; c.a = x.a; target.color = c; },
                new Color(0, 0, 0, endValue), duration,
                c => c, (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f), (a, b) => a + b);
            t._target = target;
            return t;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        private static TweenerCore<Vector3, Vector3, VectorOptions> ToVector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, Object target)
        {
            var t = DOTween.Create<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, Vector3.LerpUnclamped, (a, b) => a + b);
            t._target = target;
            return t;
        }

        private static Vector3 Shortest(Vector3 change)
        {
            return new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
        }

        private static float Shortest(float angle)
        {
            angle %= 360;
            if (angle > 180) angle -= 360;
            else if (angle < -180) angle += 360;
            return angle;
        }
    }
}
