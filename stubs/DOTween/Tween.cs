// Stand-in for DOTween's Tween: the timeline every tween and sequence shares (delay, loops, ease, callbacks, play state).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object _target;
        internal float _duration;
        internal float _delay;
        internal int _loops = 1;
        internal LoopType _loopType = LoopType.Restart;
        internal Ease _ease;
        internal float _overshoot = 1.70158f;
        internal float _period;
        internal bool _autoKill = true;

        internal TweenCallback _onComplete;
        internal TweenCallback _onKill;

        internal Sequence _parent;
        internal bool _active = true;
        internal bool _isPlaying = true;
        internal bool _isComplete;
        internal bool _startupDone;
        internal float _elapsedDelay;
        internal float _fullPosition;
        internal int _completedLoops;
        internal int _generation;

        internal float FullDuration => _loops < 0 ? float.PositiveInfinity : _duration * _loops;

        /// <summary>Reads start values the first time the tween is rendered.</summary>
        internal virtual void Startup() { }

        /// <summary>Shows the tween at a position inside one loop.</summary>
        internal abstract void Render(float position, int loop, bool fromUpdate, bool withCallbacks);

        /// <summary>Called as the timeline enters another loop, forwards or backwards.</summary>
        internal virtual void OnLoopChange(bool forward) { }

        /// <summary>Puts the values back at the start of the first loop, firing nothing.</summary>
        internal abstract void RewindValues();

        internal bool TargetDestroyed => _target is UnityEngine.Object o && o == null;

        /// <summary>One frame of a playing root tween.</summary>
        internal void Update(float dt)
        {
            if (TargetDestroyed) { Kill(); return; }
            if (_elapsedDelay < _delay)
            {
                _elapsedDelay += dt;
                if (_elapsedDelay < _delay) return;
                dt = _elapsedDelay - _delay;
                _elapsedDelay = _delay;
            }
            Goto(_fullPosition + dt, true, true);
        }

        /// <summary>Moves the timeline to a position (loops included), rendering each loop it crosses.</summary>
        internal void Goto(float to, bool fromUpdate, bool withCallbacks)
        {
            int generation = _generation;
            float full = FullDuration;
            if (to > full) to = full;
            if (to < 0) to = 0;
            if (!_startupDone)
            {
                _startupDone = true;
                Startup();
                if (Interrupted(generation)) return;
            }
            if (_isComplete && to >= full) return;

            bool done = false;
            if (to >= _fullPosition)
            {
                while (true)
                {
                    int loop = _completedLoops;
                    if (to < (loop + 1) * _duration)
                    {
                        Render(to - loop * _duration, loop, fromUpdate, withCallbacks);
                        if (Interrupted(generation)) return;
                        break;
                    }
                    Render(_duration, loop, fromUpdate, withCallbacks);
                    if (Interrupted(generation)) return;
                    _completedLoops++;
                    if (_loops >= 0 && _completedLoops >= _loops) { done = true; break; }
                    OnLoopChange(true);
                    if (_duration <= 0) break;
                }
            }
            else
            {
                _isComplete = false;
                if (_loops >= 0 && _completedLoops >= _loops) _completedLoops = _loops - 1;
                while (true)
                {
                    int loop = _completedLoops;
                    if (to > loop * _duration || loop == 0)
                    {
                        Render(to - loop * _duration, loop, fromUpdate, withCallbacks);
                        if (Interrupted(generation)) return;
                        break;
                    }
                    Render(0, loop, fromUpdate, withCallbacks);
                    if (Interrupted(generation)) return;
                    _completedLoops--;
                    OnLoopChange(false);
                }
            }
            _fullPosition = to;
            if (!done) return;
            _isComplete = true;
            if (_parent == null) _isPlaying = false;
            Invoke(_onComplete);
            if (!Interrupted(generation) && _autoKill && _parent == null) Kill();
        }

        /// <summary>True when a callback killed, rewound or restarted the tween while it was moving.</summary>
        internal bool Interrupted(int generation) { return !_active || generation != _generation; }

        internal void Complete(bool withCallbacks)
        {
            if (!_active || _parent != null || _loops < 0 || _isComplete) return;
            _elapsedDelay = _delay;
            Goto(FullDuration, false, withCallbacks);
        }

        internal void Rewind(bool includeDelay)
        {
            _generation++;
            if (_startupDone) RewindValues();
            _fullPosition = 0;
            _completedLoops = 0;
            _isComplete = false;
            _isPlaying = false;
            if (includeDelay) _elapsedDelay = 0;
        }

        internal void Play()
        {
            if (!_active || _isPlaying) return;
            if (_isComplete) return;
            _isPlaying = true;
        }

        /// <summary>Stops the tween for good: it leaves the manager and fires OnKill (nested tweens too).</summary>
        internal virtual void Kill()
        {
            if (!_active) return;
            _active = false;
            _isPlaying = false;
            Invoke(_onKill);
        }

        /// <summary>Drops the tween without firing anything, as DOTween.Clear does.</summary>
        internal virtual void Drop()
        {
            _active = false;
            _isPlaying = false;
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }
}
