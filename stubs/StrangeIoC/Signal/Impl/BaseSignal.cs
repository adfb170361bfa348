// Stands in for StrangeIoC's BaseSignal: listeners told of each dispatch with the arguments as objects.
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{
    public class BaseSignal : IBaseSignal
    {
        private readonly List<Action<IBaseSignal, object[]>> _baseListeners = new List<Action<IBaseSignal, object[]>>();

        public virtual void Dispatch(object[] args)
        {
            // Listeners removed by an earlier listener during this dispatch are skipped, while
            // StrangeIoC's multicast event would still call them.
            foreach (var listener in _baseListeners.ToArray())
                if (_baseListeners.Contains(listener)) listener(this, args);
        }

        public void AddListener(Action<IBaseSignal, object[]> callback)
        {
            if (!_baseListeners.Contains(callback)) _baseListeners.Add(callback);
        }

        public void RemoveListener(Action<IBaseSignal, object[]> callback) { _baseListeners.Remove(callback); }
    }
}
