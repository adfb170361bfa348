/*
 * Schedules keyed delayed callbacks on DOTween sequences and keeps at most one sequence per key.
 * Scheduling under a key already in use kills the old sequence first, and CancelInvoke kills one
 * key or all of them. Every callback runs through Call, which skips null and logs exceptions
 * instead of letting them escape. One-shot and finite sequences remove their own key when they
 * finish.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace VELLAVO.Utils
{
    // 按key管理的延迟调用，用DOTween的Sequence计时
    public class DelayInvoker
    {
        private Dictionary<string, Sequence> _invokes = new Dictionary<string, Sequence>();

        public void Invoke(string key, Action callback, float delayTime)
        {
            // Any earlier sequence under this key is replaced, not added to.
            CancelInvoke(key);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delayTime);
            seq.AppendCallback(() =>
            {
                // The key is removed before the callback runs. A callback that schedules again
                // under the same key then does not cancel a sequence that is still running.
                _invokes.Remove(key);
                Call(key, callback);
            });
            _invokes[key] = seq;
        }

        // 延迟delayTime后调用，之后每隔repeatInterval调用，共loops次，最后调用endCallback
        public void InvokeRepeating(string key, Action callback, float delayTime, float repeatInterval, int loops, Action endCallback = null)
        {
            // A loop count of zero or less means repeat without end.
            if (loops <= 0)
            {
                InvokeRepeatingForever(key, callback, delayTime, repeatInterval);
                return;
            }
            CancelInvoke(key);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delayTime);
            // Example: delay 1, interval 2, loops 3 gives calls at 1, 3 and 5 s, and endCallback
            // runs right after the third.
            for (int i = 0; i < loops; i++)
            {
                if (i > 0)
                {
                    seq.AppendInterval(repeatInterval);
                }
                seq.AppendCallback(() => Call(key, callback));
            }
            seq.AppendCallback(() =>
            {
                _invokes.Remove(key);
                Call(key, endCallback);
            });
            _invokes[key] = seq;
        }

        public void InvokeRepeatingForever(string key, Action callback, float delayTime, float repeatInterval)
        {
            CancelInvoke(key);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delayTime);
            seq.AppendCallback(() =>
            {
                Call(key, callback);
                // If the callback cancelled this key, no repeating sequence is started.
                if (!_invokes.ContainsKey(key))
                {
                    return;
                }
                // The repeating sequence takes over the key, so CancelInvoke on it stops the loop.
                Sequence loop = DOTween.Sequence();
                loop.AppendInterval(repeatInterval);
                loop.AppendCallback(() => Call(key, callback));
                // With -1 loops the sequence repeats until it is killed, which here happens only
                // through CancelInvoke.
                loop.SetLoops(-1);
                _invokes[key] = loop;
            });
            _invokes[key] = seq;
        }

        public void CancelInvoke(string key)
        {
            Sequence seq;
            if (_invokes.TryGetValue(key, out seq))
            {
                // Kill stops the sequence without completing it, so its pending callbacks do not
                // run.
                _invokes.Remove(key);
                seq.Kill();
            }
        }

        public void CancelInvoke()
        {
            // The sequences are copied and the map is cleared before any Kill runs.
            List<Sequence> all = new List<Sequence>(_invokes.Values);
            _invokes.Clear();
            for (int i = 0; i < all.Count; i++)
            {
                all[i].Kill();
            }
        }

        private void Call(string key, Action callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("DelayInvoker | key:{0} ex:{1}", key, e);
            }
        }
    }
}
