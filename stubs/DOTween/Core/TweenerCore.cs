// Stand-in for DOTween's TweenerCore: moves a value read by a getter and written by a setter from its start to an end value.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly Func<T1, T2> _toValue;
        private readonly Func<T2, T2, float, T1> _evaluate;
        private readonly Func<T2, T2, T2> _add;
        private T2 _startValue;
        private T2 _endValue;
        private bool _isFrom;

        /// <param name="toValue">turns what the getter reads into a start value</param>
        /// <param name="evaluate">the value at an eased fraction between start and end (beyond 1 for incremental loops)</param>
        /// <param name="add">adds two values, for relative tweens</param>
        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toValue, Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration < 0 ? 0 : duration;
            _toValue = toValue;
            _evaluate = evaluate;
            _add = add;
        }

        internal override void Startup()
        {
            if (_isFrom) return;
            if (!TryGet(out var current)) return;
            _startValue = _toValue(current);
            if (_isRelative) _endValue = _add(_startValue, _endValue);
        }

        internal override void MakeFrom(bool isRelative)
        {
            if (_startupDone || !TryGet(out var current)) return;
            _isFrom = true;
            _startValue = isRelative ? _add(_toValue(current), _endValue) : _endValue;
            _endValue = _toValue(current);
            Set(_evaluate(_startValue, _endValue, 0));
        }

        internal override void Render(float position, int loop, bool fromUpdate, bool withCallbacks)
        {
            if (TargetDestroyed) { Kill(); return; }
            float time = _loopType == LoopType.Yoyo && loop % 2 == 1 ? _duration - position : position;
            float eased = time >= _duration ? 1f : time <= 0 ? 0f : Easing.EaseManager.Evaluate(_ease, time, _duration, _overshoot, _period);
            if (_loopType == LoopType.Incremental) eased += loop;
            Set(_evaluate(_startValue, _endValue, eased));
        }

        internal override void RewindValues()
        {
            Set(_evaluate(_startValue, _endValue, 0));
        }

        private bool TryGet(out T1 value)
        {
            try
            {
                value = _getter();
                return true;
            }
            catch (Exception e)
            {
                value = default;
                Fail(e);
                return false;
            }
        }

        private void Set(T1 value)
        {
            if (!_active) return;
            try { _setter(value); }
            catch (Exception e) { Fail(e); }
        }

        // Safe mode: a tween whose target or field went missing is killed, with a warning.
        private void Fail(Exception e)
        {
            if (!TargetDestroyed) Debug.LogWarning("DOTween: a tween's target or field is missing, the tween was killed: " + e.Message);
            Kill();
        }
    }
}
