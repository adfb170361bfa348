/*
 * Parallel group: each keepWaiting check polls every added child and keeps waiting while any one
 * of them still waits. Null children count as done.
 */
using System.Collections.Generic;

namespace VELLAVO.Utils
{
    // 组合任务：子任务同时进行，全部完成才完成
    public class MultiCombSyncTask : CoroutineSynTask
    {
        List<CoroutineSynTask> _tasks = new List<CoroutineSynTask>();

        public override bool keepWaiting
        {
            get
            {
                if (_taskFinished)
                {
                    return false;
                }
                bool waiting = false;
                // The loop does not stop at the first waiting child, so each child's keepWaiting
                // runs on every check. This matters for CoroutineCustomTask children, whose
                // callbacks start on their first check.
                for (int i = 0; i < _tasks.Count; i++)
                {
                    if (_tasks[i] != null && _tasks[i].keepWaiting)
                    {
                        waiting = true;
                    }
                }
                // Once all children are done the result latches, and children added later are
                // ignored. An empty group finishes on its first check.
                _taskFinished = !waiting;
                return waiting;
            }
        }

        protected MultiCombSyncTask()
        {
        }

        public static new MultiCombSyncTask Create()
        {
            return new MultiCombSyncTask();
        }

        public MultiCombSyncTask Add(CoroutineSynTask task)
        {
            _tasks.Add(task);
            return this;
        }
    }
}
