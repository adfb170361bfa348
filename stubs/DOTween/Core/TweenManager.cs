// Stand-in for DOTween's TweenManager: the playing root tweens, advanced once a frame by DOTweenComponent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static void Add(Tween t)
        {
            if (_component == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(t);
        }

        internal static DOTweenComponent Component => _component;

        internal static void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t._active || t._parent != null || !t._isPlaying) continue;
                // Steps by Time.deltaTime only in this stub, while DOTween also applies its global
                // and per-tween timeScale.
                t.Update(Time.deltaTime);
            }
            _tweens.RemoveAll(t => !t._active || t._parent != null);
        }

        /// <summary>Runs an action on each live root tween that matches, returning how many matched.</summary>
        internal static int Filter(Func<Tween, bool> match, Action<Tween> action)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (!t._active || t._parent != null || !match(t)) continue;
                count++;
                action(t);
            }
            return count;
        }

        internal static void Clear(bool destroy)
        {
            foreach (var t in _tweens.ToArray()) t.Drop();
            _tweens.Clear();
            if (!destroy || _component == null) return;
            UnityEngine.Object.Destroy(_component.gameObject);
            _component = null;
        }
    }
}
