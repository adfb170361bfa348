// Stands in for StrangeIoC's Signal (no arguments): AddListener, AddOnce, RemoveListener, Dispatch.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class Signal : BaseSignal
    {
        private readonly List<Action> _listeners = new List<Action>();
        private readonly List<Action> _once = new List<Action>();

        public void AddListener(Action callback) { if (!_listeners.Contains(callback)) _listeners.Add(callback); }

        public void AddOnce(Action callback) { if (!_once.Contains(callback)) _once.Add(callback); }

        public void RemoveListener(Action callback)
        {
            _listeners.Remove(callback);
            _once.Remove(callback);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
            _once.Clear();
        }

        public void Dispatch()
        {
            var once = _once.ToArray();
            _once.Clear();
            // Listeners removed by an earlier listener during this dispatch are skipped, while
            // StrangeIoC's multicast event delegate would still call every listener it held.
            foreach (var listener in _listeners.ToArray())
                if (_listeners.Contains(listener)) listener();
            foreach (var listener in once) listener();
            base.Dispatch(new object[0]);
        }
    }
}
