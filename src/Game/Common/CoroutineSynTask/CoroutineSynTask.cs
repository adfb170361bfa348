/*
 * Base yield instruction: a coroutine that yields it stays suspended until some code calls Finish.
 * Nothing in this class resets the flag afterwards.
 */
using UnityEngine;

namespace VELLAVO.Utils
{
    // 协程同步任务：yield return 它，直到 Finish()
    public class CoroutineSynTask : CustomYieldInstruction
    {
        protected bool _taskFinished = false;

        public override bool keepWaiting { get { return !_taskFinished; } }

        protected CoroutineSynTask()
        {
        }

        public static CoroutineSynTask Create()
        {
            return new CoroutineSynTask();
        }

        public virtual void Finish()
        {
            _taskFinished = true;
        }
    }
}
