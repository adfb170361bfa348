/*
 * A yield instruction that runs a callback on its first keepWaiting check and then waits the
 * number of seconds that callback returns. The wait is measured with Time.realtimeSinceStartup, so
 * time scale does not stretch it. Build it with Create, chain SetTargetCallback, then yield it.
 * The inherited Finish ends the wait early.
 */
using System;
using UnityEngine;

namespace VELLAVO.Utils
{
    // 定制任务：第一次被检查时执行回调，回调返回需要等待的秒数
    public class CoroutineCustomTask : CoroutineSynTask
    {
        Func<object, float> _targetCallback = null;
        object _targetParam = null;
        bool _executed = false;
        float _endTime = 0f;

        public override bool keepWaiting
        {
            get
            {
                if (_taskFinished)
                {
                    return false;
                }
                // This runs only on the first check. A null callback, or one that throws, leaves
                // the wait at 0, so the task finishes on that same check.
                if (!_executed)
                {
                    _executed = true;
                    float waitTime = 0f;
                    if (_targetCallback != null)
                    {
                        try
                        {
                            waitTime = _targetCallback(_targetParam);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    // Example: a callback returning 2 at realtime 10 gives an end time of 12. A
                    // negative return puts the end in the past, so the task finishes at once.
                    _endTime = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup >= _endTime)
                {
                    _taskFinished = true;
                }
                return !_taskFinished;
            }
        }

        protected CoroutineCustomTask()
        {
        }

        public static new CoroutineCustomTask Create()
        {
            return new CoroutineCustomTask();
        }

        public CoroutineCustomTask SetTargetCallback(Func<object, float> callback, object param = null)
        {
            _targetCallback = callback;
            _targetParam = param;
            return this;
        }
    }
}
