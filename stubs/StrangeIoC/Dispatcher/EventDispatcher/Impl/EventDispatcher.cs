// Stands in for StrangeIoC's EventDispatcher: listeners by key (enums, strings, any object), triggerables
// (the context's command binder) told first; a listener removed during a dispatch is not called by it.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class EventDispatcher : IEventDispatcher, ITriggerProvider, ITriggerable
    {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();
        private readonly List<ITriggerable> _triggerables = new List<ITriggerable>();

        public void Dispatch(object eventType) { Dispatch(eventType, null); }

        public void Dispatch(object eventType, object data)
        {
            IEvent evt = ConformToEvent(eventType, data);
            object key = evt.type;

            foreach (var trigger in _triggerables.ToArray())
            {
                // A triggerable removed by an earlier one during this dispatch is skipped at once,
                // unlike StrangeIoC, which defers such removals until every triggerable has been
                // told.
                if (!_triggerables.Contains(trigger)) continue;
                if (!trigger.Trigger(key, evt)) return;
            }

            if (key == null || !_listeners.TryGetValue(key, out var list)) return;
            foreach (var callback in list.ToArray())
            {
                if (!Has(key, callback)) continue;
                if (callback is EventCallback eventCallback) eventCallback(evt);
                else ((EmptyCallback)callback)();
            }
        }

        private IEvent ConformToEvent(object eventType, object data)
        {
            // Throws ArgumentNullException here, unlike StrangeIoC, which throws an
            // EventDispatcherException for a null key.
            if (eventType == null) throw new ArgumentNullException(nameof(eventType), "Attempt to Dispatch to null. data: " + data);
            if (eventType is IEvent e) return e;
            if (data is IEvent d)
            {
                d.type = eventType;
                return d;
            }
            return new TmEvent(eventType, this, data);
        }

        public void AddListener(object evt, EventCallback callback) { Add(evt, callback); }
        public void AddListener(object evt, EmptyCallback callback) { Add(evt, callback); }
        public void RemoveListener(object evt, EventCallback callback) { Remove(evt, callback); }
        public void RemoveListener(object evt, EmptyCallback callback) { Remove(evt, callback); }
        public bool HasListener(object evt, EventCallback callback) { return Has(evt, callback); }
        public bool HasListener(object evt, EmptyCallback callback) { return Has(evt, callback); }

        public void UpdateListener(bool toAdd, object evt, EventCallback callback)
        {
            if (toAdd) Add(evt, callback); else Remove(evt, callback);
        }

        public void UpdateListener(bool toAdd, object evt, EmptyCallback callback)
        {
            if (toAdd) Add(evt, callback); else Remove(evt, callback);
        }

        /// <summary>
        /// Empty here: each dispatch makes a new event and none is pooled, unlike StrangeIoC, which
        /// takes its events from a pool and gives them back here once nothing retains them.
        /// </summary>
        public void ReleaseEvent(IEvent evt) { }

        private void Add(object evt, Delegate callback)
        {
            if (evt == null || callback == null) return;
            if (!_listeners.TryGetValue(evt, out var list))
            {
                list = new List<Delegate>();
                _listeners[evt] = list;
            }
            if (!list.Contains(callback)) list.Add(callback);
        }

        private void Remove(object evt, Delegate callback)
        {
            if (evt == null || callback == null || !_listeners.TryGetValue(evt, out var list)) return;
            list.Remove(callback);
            if (list.Count == 0) _listeners.Remove(evt);
        }

        private bool Has(object evt, Delegate callback)
        {
            return evt != null && _listeners.TryGetValue(evt, out var list) && list.Contains(callback);
        }

        public void AddTriggerable(ITriggerable target)
        {
            if (target != null && !_triggerables.Contains(target)) _triggerables.Add(target);
        }

        public void RemoveTriggerable(ITriggerable target) { _triggerables.Remove(target); }

        public int Triggerables => _triggerables.Count;

        /// <summary>As a triggerable of another dispatcher: re-dispatches what did not come from this one.</summary>
        public bool Trigger(object key, object data)
        {
            if (!(data is IEvent e) || !ReferenceEquals(e.target, this)) Dispatch(key, data);
            return true;
        }
    }
}
