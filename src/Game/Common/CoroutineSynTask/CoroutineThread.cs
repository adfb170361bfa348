/*
 * Runs IAsyncTask instances on the .NET thread pool while capping how many run at once through a
 * shared counter. RunAsyncTask sleeps in 1 ms steps while the counter is at _maxThreads, then
 * increments it and queues RunAction, which calls Excute, logs any exception to the Unity console
 * and decrements the counter.
 */
using System;
using UnityEngine;
using System.Threading;

namespace VELLAVO.Utils
{
    class CoroutineThread
    {
        #region 移植して辞書管理
        public static int _maxThreads = 8;
        public static int _numThreads = 0;
        #endregion
        public static Thread RunAsyncTask(IAsyncTask task)
        {
            try
            {
                // Blocks the calling thread until a running task finishes and frees a slot.
                while (_numThreads >= _maxThreads)
                {
                    Thread.Sleep(1);
                }
                Interlocked.Increment(ref _numThreads);
                ThreadPool.QueueUserWorkItem(RunAction, task);
                // Both paths return null; no Thread object is ever handed back.
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static void RunAction(object state)
        {
            var task = state as IAsyncTask;
            try
            {
                task.Excute();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            finally
            {
                // In finally so the slot is freed even when Excute throws.
                Interlocked.Decrement(ref _numThreads);
            }
        }
    }
}
