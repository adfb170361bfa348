/*
 * Wraps a delegate and its arguments as a Unity yield instruction that a coroutine can wait on
 * while the delegate runs on a thread-pool worker. Each async task constructor stores its action
 * and arguments, then immediately hands itself to CoroutineThread.RunAsyncTask, which later calls
 * Excute on a worker; Excute invokes the action and then sets the flag that keepWaiting reads.
 * CoroutineDelayTask and CoroutineWaitStateTask use no threads: Unity polls keepWaiting, their
 * clock starts on the first poll, and DateTime ticks are compared against a wait length. The
 * wait-state task also polls a state callback and can fire a timeout callback.
 */
using System;
using UnityEngine;

namespace VELLAVO.Utils
{
    public class CoroutineAsynTask : CustomYieldInstruction, IAsyncTask
    {
        bool _taskFinished = false;
        System.Action _action;

        /// <summary>
        /// Stays true until Excute has returned; if the action throws, the flag is never set and
        /// keepWaiting stays true.
        /// </summary>
        override public bool keepWaiting{ get { return !_taskFinished;} }

        public CoroutineAsynTask(System.Action a)
        {
            _action = a;
            // Fields are assigned before queuing so the worker sees them; this call can block the
            // constructing thread while the task limit is reached.
            CoroutineThread.RunAsyncTask(this);
        }
        
        public void Excute()
        {
            _action.Invoke();
            _taskFinished = true;
        }
    }

    public class CoroutineAsynTask<T> : CustomYieldInstruction, IAsyncTask
    {
        bool _taskFinished = false;
        System.Action<T> _action;
        T _args1;
        override public bool keepWaiting { get { return !_taskFinished; } }

        public CoroutineAsynTask(System.Action<T> a, T args1)
        {
            _action = a;
            _args1 = args1;
            CoroutineThread.RunAsyncTask(this);
        }
        public void Excute()
        {
            _action.Invoke(_args1);
            _taskFinished = true;
        }
    }

    public class CoroutineAsynTask<T1,T2> : CustomYieldInstruction,IAsyncTask
    {
        bool _taskFinished = false;
        System.Action<T1,T2> _action;
        T1 _args1;
        T2 _args2;
        override public bool keepWaiting{ get { return !_taskFinished;} }

        public CoroutineAsynTask(System.Action<T1,T2> a, T1 args1 ,T2 args2)
        {
            _action = a;
            _args1 = args1;
            _args2 = args2;
            CoroutineThread.RunAsyncTask(this);
        }
        
        public void Excute()
        {
            _action.Invoke(_args1,_args2);
            _taskFinished = true;
        }
    }

    public class CoroutineDelayTask : CoroutineSynTask
    {
        /// <summary>
        /// Stays at -1 until the first keepWaiting poll, so the delay counts from when a coroutine
        /// first yields the task, not from Create.
        /// </summary>
        long _taskTimestamp = -1;//ticks value of taskbegin time
        long _waitTimes = 0;//the value of waitmilliseconds convert to ticks

        public override bool keepWaiting
        {
            get
            {
                if (_taskTimestamp <= 0)
                    _taskTimestamp = DateTime.Now.Ticks;
                return !IsTimeUp();
            }
        }

        /// <summary>
        /// Seconds become ticks: 1.5 s is 1500 ms times 10,000 ticks per millisecond, giving
        /// 15,000,000 ticks.
        /// </summary>
        protected CoroutineDelayTask(float s)
        {
            // make float s => ms
             _waitTimes = (long)(s * 1000 * TimeSpan.TicksPerMillisecond);
        }
        ~CoroutineDelayTask()
        {
        }

        public static CoroutineDelayTask Create(float s)
        {
            return new CoroutineDelayTask(s);
        }

        bool IsTimeUp()
        {
            var deltaTicks = DateTime.Now.Ticks;
            // A zero or negative delay is already up on the first poll.
            return _taskTimestamp + _waitTimes <= deltaTicks;
        }
    }

    public class CoroutineWaitStateTask : CoroutineSynTask
    {
        public delegate bool StateCallback(object param);
        public delegate void TimeoutCallback(object param, float time);

        #region 变量

        long _taskTimestamp = -1;//ticks value of taskbegin time
        /// <summary>
        /// Left at -1 unless WaitTimeout is called, which disables the timeout branch in IsTimeUp.
        /// </summary>
        long _waitTimes = -1;//the value of waitmilliseconds convert to ticks

        #region CallBack
        StateCallback _stateCallback = null;
        object _stateParam = null;

        TimeoutCallback _timeoutCallback = null;
        object _timeoutParam = null;
        #endregion CallBack

        #endregion 变量

        #region Property
        public override bool keepWaiting
        {
            get
            {
                if (_taskTimestamp <= 0)
                    _taskTimestamp = DateTime.Now.Ticks;

                return !IsFinished();
            }
        }
        #endregion

        #region Public
        protected CoroutineWaitStateTask()
        {

        }

        ~CoroutineWaitStateTask()
        {
        }

        public static CoroutineWaitStateTask Create()
        {
            var stateTask = new CoroutineWaitStateTask();
            return stateTask;
        }

        //设置检测完成时的回调
        public CoroutineWaitStateTask SetStateCallback(StateCallback callback, object param = null)
        {
            _stateCallback = callback;
            _stateParam = param;
            return this;
        }

        //设置时间耗尽时的回调
        public CoroutineWaitStateTask SetTimeoutCallback(TimeoutCallback callback, object param = null)
        {
            _timeoutCallback = callback;
            _timeoutParam = param;
            return this;
        }
        #endregion

        #region Settings
        /// <summary>
        /// 等待超时(超时之后会返回TRUE)
        /// </summary>
        /// <param name="timeOut">此值为负数表示不使用超时检测</param>
        public CoroutineWaitStateTask WaitTimeout(float timeOut = -1)
        {
            // A negative or zero timeOut gives a wait of zero or less, which IsTimeUp treats as no
            // timeout, so only the state callback can end the wait.
            _waitTimes = (long)(timeOut * 1000 * TimeSpan.TicksPerMillisecond);
            return this;
        }
        #endregion
        #region OtherInterface
        //是否已经完成
        bool IsFinished()
        {
            // Caches the result in the inherited flag, so once true, TryTrigger returns early and
            // no callback runs again.
            _taskFinished = TryTrigger();
            return _taskFinished;
        }

        bool TryTrigger()
        {
            if (_taskFinished)
                return true;

            //匹配状态
            bool flag = true;
            // With no state callback the flag stays true, so the task finishes on its first poll;
            // otherwise the callback runs on every poll until the task ends.
            if (_stateCallback != null)
                flag = _stateCallback(_stateParam);
            // A met state ends the wait before the timeout check, so the timeout callback is not
            // called then.
            if (flag)
                return true;

            #region 超时判断
            //超时判断
            bool isTimeUp = IsTimeUp();
            if (isTimeUp)
            {
                // Runs once, because the finished flag is set right after; it receives the wait
                // converted back to seconds, e.g. 15,000,000 ticks / 10,000,000 = 1.5.
                if (_timeoutCallback != null)
                    _timeoutCallback(_timeoutParam, (float)(_waitTimes / (double)TimeSpan.TicksPerSecond));
            }
            return isTimeUp;
            #endregion
        }

        bool IsTimeUp()
        {
            var curTicks = DateTime.Now.Ticks;
            // The positive-wait guard is what lets a negative or zero wait mean "never time out".
            return _waitTimes > 0 && (_taskTimestamp + _waitTimes <= curTicks);
        }
        #endregion

    }

}
