/*
 * Sequential group: keepWaiting polls only the child at _curIndex and moves on when that child
 * stops waiting. A later CoroutineCustomTask's callback therefore starts only after every earlier
 * child has finished.
 */
using System.Collections.Generic;

namespace VELLAVO.Utils
{
    // 顺序任务：子任务一个接一个完成
    public class MultiSequenceSyncTask : CoroutineSynTask
    {
        List<CoroutineSynTask> _tasks = new List<CoroutineSynTask>();
        int _curIndex = 0;

        public override bool keepWaiting
        {
            get
            {
                if (_taskFinished)
                {
                    return false;
                }
                // Several finished or null children can be skipped in one check. Example: with
                // children [done, done, waiting], the index advances to 2 and the check returns
                // true in the same frame.
                while (_curIndex < _tasks.Count)
                {
                    CoroutineSynTask task = _tasks[_curIndex];
                    if (task != null && task.keepWaiting)
                    {
                        return true;
                    }
                    _curIndex++;
                }
                // This latches, so tasks appended after the group finishes are never run.
                _taskFinished = true;
                return false;
            }
        }

        protected MultiSequenceSyncTask()
        {
        }

        public static new MultiSequenceSyncTask Create()
        {
            return new MultiSequenceSyncTask();
        }

        public MultiSequenceSyncTask Append(CoroutineSynTask task)
        {
            _tasks.Add(task);
            return this;
        }
    }
}
