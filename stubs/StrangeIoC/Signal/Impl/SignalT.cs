// Stands in for StrangeIoC's Signal<T> (one argument): AddListener, AddOnce, RemoveListener, Dispatch.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class Signal<T> : BaseSignal
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();
        private readonly List<Action<T>> _once = new List<Action<T>>();

        public void AddListener(Action<T> callback) { if (!_listeners.Contains(callback)) _listeners.Add(callback); }

        public void AddOnce(Action<T> callback) { if (!_once.Contains(callback)) _once.Add(callback); }

        public void RemoveListener(Action<T> callback)
        {
            _listeners.Remove(callback);
            _once.Remove(callback);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
            _once.Clear();
        }

        public void Dispatch(T arg)
        {
            var once = _once.ToArray();
            _once.Clear();
            // Listeners removed by an earlier listener during this dispatch are skipped, while
            // StrangeIoC's multicast event delegate would still call every listener it held.
            foreach (var listener in _listeners.ToArray())
                if (_listeners.Contains(listener)) listener(arg);
            foreach (var listener in once) listener(arg);
            base.Dispatch(new object[] { arg });
        }
    }
}
