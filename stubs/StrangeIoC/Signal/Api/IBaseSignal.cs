// Stands in for StrangeIoC's IBaseSignal: a typed event object with its own listeners.
using System;

namespace strange.extensions.signal.api
{
    public interface IBaseSignal
    {
        void Dispatch(object[] args);
        void AddListener(Action<IBaseSignal, object[]> callback);
        void RemoveListener(Action<IBaseSignal, object[]> callback);
    }
}
