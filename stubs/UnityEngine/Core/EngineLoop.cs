// Stand-in for Unity's player loop: the start program calls RunFrame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> _destroyQueue = new List<(Object, float)>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<AsyncOperation> _watched = new List<AsyncOperation>();
        private static readonly List<Action> _mainThread = new List<Action>();

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }
        internal static void Unregister(MonoBehaviour mb) { _behaviours.Remove(mb); }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) { lock (_mainThread) _mainThread.Add(action); }

        internal static void Watch(AsyncOperation op) { if (!_watched.Contains(op)) _watched.Add(op); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            _coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in _coroutines) if (c.Owner == (object)owner && match(c)) { c.Stop(); return; }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines) if (c.Owner == (object)owner) c.Stop();
        }

        internal static void ScheduleDestroy(Object obj, float delay) { _destroyQueue.Add((obj, Time.time + delay)); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            _invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Exists(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        /// <summary>Ends the running game: every object is destroyed and nothing stays scheduled, as when the player quits.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.Roots()) Object.DestroyNow(go);
            _coroutines.Clear();
            _destroyQueue.Clear();
            _invokes.Clear();
            _watched.Clear();
            lock (_mainThread) _mainThread.Clear();
            SceneManagement.SceneManager.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
        }

        private static bool Live(MonoBehaviour mb) { return !mb._destroyed && mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy; }

        /// <summary>One frame: scene loads, Start, Update, coroutines, Invoke, LateUpdate, end of frame, destruction.</summary>
        public static void RunFrame()
        {
            // No FixedUpdate or OnGUI message is sent in this stub's frame, unlike Unity's player
            // loop, which sends FixedUpdate on its physics steps and OnGUI for GUI events.
            Time.NextFrame();
            List<Action> posted;
            lock (_mainThread) { posted = new List<Action>(_mainThread); _mainThread.Clear(); }
            foreach (var a in posted) Safe(a);
            SceneManagement.SceneManager.ProcessLoads();

            var snapshot = new List<MonoBehaviour>(_behaviours);
            foreach (var mb in snapshot)
            {
                if (Live(mb) && !mb._started) { mb._started = true; mb.CallMessage("Start"); }
            }
            foreach (var mb in snapshot) if (Live(mb) && mb._started && mb.HasMessage("Update")) mb.CallMessage("Update");

            foreach (var inv in _invokes.ToArray())
            {
                if (inv.Time > Time.time || !_invokes.Contains(inv)) continue;
                if (inv.Owner._destroyed) { _invokes.Remove(inv); continue; }
                if (inv.Repeat > 0) inv.Time += inv.Repeat; else _invokes.Remove(inv);
                if (inv.Owner.gameObject.activeInHierarchy) inv.Owner.CallByName(inv.Method, null);
            }

            StepCoroutines(false);
            foreach (var mb in snapshot) if (Live(mb) && mb._started && mb.HasMessage("LateUpdate")) mb.CallMessage("LateUpdate");
            StepCoroutines(true);

            foreach (var op in _watched.ToArray())
            {
                if (!op.isDone) continue;
                _watched.Remove(op);
                op.FireCompleted();
            }

            foreach (var item in _destroyQueue.ToArray())
            {
                if (item.time > Time.time) continue;
                _destroyQueue.Remove(item);
                Object.DestroyNow(item.target);
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.Finished) continue;
                if (c.Owner._destroyed) { c.Stop(); continue; }
                if (endOfFrame != c.WaitsForEndOfFrame) continue;
                c.Step();
            }
            _coroutines.RemoveAll(c => c.Finished);
        }

        private static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
