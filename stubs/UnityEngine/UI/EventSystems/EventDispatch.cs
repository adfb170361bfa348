// Stand-in for Unity's ExecuteEvents: sends an event to the handlers on an object, or on the nearest parent that has one.
using System;

namespace UnityEngine.EventSystems
{
    internal static class EventDispatch
    {
        private static bool Receives<T>(Component c) where T : IEventSystemHandler
        {
            if (!(c is T)) return false;
            return !(c is Behaviour b) || b.isActiveAndEnabled;
        }

        /// <summary>Calls each active and enabled T on the object; false when it has none.</summary>
        public static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!Receives<T>(c)) continue;
                any = true;
                try { call((T)(object)c); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }

        /// <summary>The object itself or its nearest parent that has an active and enabled T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (var t = root.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<Component>())
                    if (Receives<T>(c)) return t.gameObject;
            return null;
        }

        /// <summary>Sends the event to the object or its nearest parent that handles it; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : IEventSystemHandler
        {
            var target = GetEventHandler<T>(root);
            Execute(target, call);
            return target;
        }
    }
}
