// Stand-in for Unity's UnityEvent: runtime listeners called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    /// <summary>
    /// Holds runtime listeners only; Unity's UnityEvent also keeps persistent, Inspector-set
    /// listeners, which RemoveAllListeners leaves in place.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }

        public void RemoveListener(UnityAction call) { _calls.RemoveAll(c => c.Equals(call)); }

        public override void RemoveAllListeners() { _calls.Clear(); }

        public void Invoke()
        {
            foreach (var call in _calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { _calls.RemoveAll(c => c.Equals(call)); }

        public override void RemoveAllListeners() { _calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}
