// Stand-in for DOTween's Sequence: a timeline of nested tweens, intervals and callbacks, itself a tween.
using System.Collections.Generic;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps nested tweens and callbacks as items ordered by start. Inserting takes over a tween:
    /// its delay is folded into the start, infinite loops become one, and autokill is turned off.
    /// The sequence's duration is stretched to the item's end. Render eases the time, then replays
    /// the items forwards up to it, or backwards in reverse order. Each callback fires as its start
    /// is crossed. Render stops early if a callback kills or rewinds the sequence.
    /// </summary>
    public sealed class Sequence : Tween
    {
        // A nested tween or callback at its place on the timeline; the list is kept ordered by start.
        private class Item
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public float End => Tween == null ? Start : Start + Tween.FullDuration;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastInsertTime;
        private float _prev = -1;

        internal Sequence() { _ease = Ease.Linear; }

        internal void InsertTween(float atPosition, Tween t)
        {
            if (t == null || !t._active || t._parent != null || t == this || t._startupDone) return;
            atPosition += t._delay;
            t._delay = t._elapsedDelay = 0;
            if (t._loops < 0) t._loops = 1;
            t._autoKill = false;
            t._parent = this;
            _lastInsertTime = atPosition;
            Add(new Item { Start = atPosition, Tween = t });
        }

        internal void AddCallback(float atPosition, TweenCallback callback)
        {
            if (callback == null) return;
            Add(new Item { Start = atPosition, Callback = callback });
        }

        internal void AddInterval(float interval) { _duration += interval; }

        internal float LastInsertTime => _lastInsertTime;

        private void Add(Item item)
        {
            int i = _items.Count;
            while (i > 0 && _items[i - 1].Start > item.Start) i--;
            _items.Insert(i, item);
            if (item.End > _duration) _duration = item.End;
        }

        internal override void Render(float position, int loop, bool fromUpdate, bool withCallbacks)
        {
            int generation = _generation;
            float time = _loopType == LoopType.Yoyo && loop % 2 == 1 ? _duration - position : position;
            if (time >= _duration) time = _duration;
            else if (time > 0)
            {
                time = EaseManager.Evaluate(_ease, time, _duration, _overshoot, _period) * _duration;
                if (time < 0) time = 0;
                if (time > _duration) time = _duration;
            }
            float prev = _prev;
            _prev = time;
            if (time >= prev)
            {
                foreach (var item in _items.ToArray())
                {
                    if (item.Start > time) break;
                    if (item.Tween == null)
                    {
                        if (withCallbacks && item.Start > prev) Invoke(item.Callback);
                    }
                    else if (item.Tween._active)
                    {
                        item.Tween.Goto(time >= item.End ? item.Tween.FullDuration : time - item.Start, fromUpdate, withCallbacks);
                    }
                    if (Interrupted(generation)) return;
                }
            }
            else
            {
                var items = _items.ToArray();
                for (int i = items.Length - 1; i >= 0; i--)
                {
                    var item = items[i];
                    if (item.Tween == null)
                    {
                        if (withCallbacks && item.Start >= time && item.Start < prev) Invoke(item.Callback);
                    }
                    else if (item.Tween._active && item.Tween._startupDone)
                    {
                        item.Tween.Goto(time - item.Start, fromUpdate, withCallbacks);
                    }
                    if (Interrupted(generation)) return;
                }
            }
        }

        internal override void OnLoopChange(bool forward)
        {
            if (_loopType == LoopType.Yoyo) return;
            if (forward) RewindValues();
            else _prev = _duration + 1;
        }

        internal override void RewindValues()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                var t = _items[i].Tween;
                if (t != null && t._active && t._startupDone) t.Rewind(true);
            }
            _prev = -1;
        }

        internal override void Kill()
        {
            if (!_active) return;
            base.Kill();
            foreach (var item in _items) item.Tween?.Kill();
        }

        internal override void Drop()
        {
            base.Drop();
            foreach (var item in _items) item.Tween?.Drop();
        }
    }
}
