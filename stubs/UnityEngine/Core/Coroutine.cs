// Stand-in for Unity's coroutines and yield instructions: stepped once a frame by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitFor;
        private int _resumeFrame;
        private float _resumeTime;
        private bool _realtime;

        internal MonoBehaviour Owner { get; }
        internal IEnumerator Routine { get; }
        internal string MethodName { get; }
        internal bool Finished { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop() { Finished = true; }

        internal bool WaitsForEndOfFrame => _waitFor is WaitForEndOfFrame;

        private bool Ready()
        {
            switch (_waitFor)
            {
                case null: return Time.frameCount >= _resumeFrame;
                case WaitForSeconds _: return (_realtime ? Time.realtimeSinceStartup : Time.time) >= _resumeTime;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= _resumeTime;
                case WaitForEndOfFrame _: return true;
                case Coroutine c: return c.Finished;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount >= _resumeFrame;
            }
        }

        /// <summary>Runs the routine until its next yield that must wait; false when it has ended.</summary>
        internal void Step()
        {
            while (!Finished)
            {
                if (!Ready()) return;
                _waitFor = null;
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finished = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Finished = true;
                    continue;
                }
                var y = top.Current;
                _resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case null:
                        _waitFor = null;
                        return;
                    case WaitForSeconds w:
                        _waitFor = w; _realtime = false; _resumeTime = Time.time + w.Seconds;
                        return;
                    case WaitForSecondsRealtime wr:
                        _waitFor = wr; _resumeTime = Time.realtimeSinceStartup + wr.waitTime;
                        return;
                    case CustomYieldInstruction cy:
                        _waitFor = cy;
                        continue;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    case Coroutine c:
                        _waitFor = c;
                        continue;
                    case AsyncOperation op:
                        _waitFor = op;
                        continue;
                    case WaitForEndOfFrame eof:
                        _waitFor = eof;
                        return;
                    default:
                        _waitFor = null;
                        return;
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float Seconds { get; }
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        private bool _done;

        public virtual bool isDone => _done;
        public virtual float progress => _done ? 1f : 0f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else { _completed += value; EngineLoop.Watch(this); } }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            _done = true;
            FireCompleted();
        }

        internal void FireCompleted()
        {
            var c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }
}
