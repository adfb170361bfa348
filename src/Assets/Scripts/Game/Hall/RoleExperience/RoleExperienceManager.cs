/*
 * Counts down the remaining time of a time-limited role and raises dispatcher events when it runs
 * low or runs out. OnRoleChangeEvent loads the remaining value from the current role info and
 * starts a repeating timer, each tick of which subtracts one. On resume, OnApplicationPause
 * subtracts the time spent in the background. At zero the timer stops and EventRequestUsingRole
 * plus a TimeOut tip are dispatched. Round-limited roles instead dispatch
 * ExperienceCardTimerMinusOne when a game starts.
 */
using System;
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.Manager;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public class RoleExperienceManager : MonoBehaviour {
    private string C_EXP_TIME_KEY = "C_EXP_TIME_KEY";

    public class ExperienceTimeOutTip
    {
        public ExperienceTimeOutType _type; 
        public string _roleName;
    }

    public enum ExperienceTimeOutType : int
    {
        LessThanThreeMins,
        LessThanOnce,
        TimeOut
    }

    public IEventDispatcher _dispatcher;
    private int m_LeftExpireTime;
    private static RoleExperienceManager m_Instance;

    /// <summary>
    /// Creates the manager lazily on a new GameObject kept across scene loads; if creation throws,
    /// the exception is logged and null can be returned.
    /// </summary>
    public static RoleExperienceManager GetInstance()
    {
        if (null == m_Instance)
        {
            try
            {
                GameObject gObject = new GameObject("RoleExperienceManager");
                DontDestroyOnLoad(gObject);
                m_Instance = gObject.AddComponent<RoleExperienceManager>();
            }
            catch (Exception _e)
            {
                Debug.LogException(_e);
            }
        }

        return m_Instance;
    }

    public void OnRoleChangeEvent()
    {
        if (UserInfoManager.Instance()._roleInfo.GetIsExpireTimeType())
        {
            m_LeftExpireTime = UserInfoManager.Instance()._roleInfo.ExpireTime;
            // A value of zero or less neither starts nor stops the timer.
            if (m_LeftExpireTime > 0)
            {
                StartTimer();
            }
        }
        else
        {
            StopTimer();
        }
    }

    public void OnGameStartEvent()
    {
        if (UserInfoManager.Instance()._roleInfo.GetIsExpireRoundType() && _dispatcher != null)
        {
            _dispatcher.Dispatch("ExperienceCardTimerMinusOne");
        }
    }

    void OnDestroy()
    {
        StopTimer();
    }

    private int _enterBackgroundTime = 0;
    protected void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            _enterBackgroundTime = FormatUtil.GetUTCTimestamp();
        }
        else
        {
            int time = FormatUtil.GetUTCTimestamp() - _enterBackgroundTime;
            // The difference between the two timestamps comes off the countdown. If that uses it
            // all up, only EventRequestUsingRole is dispatched here, and the timer is not stopped.
            int leftTime = m_LeftExpireTime - time;
            if (leftTime > 0)
            {
                m_LeftExpireTime = leftTime;
            }
            else
            {
                if(_dispatcher != null)
                {
                    _dispatcher.Dispatch("EventRequestUsingRole");
                }
            }
        }
    }

    private void StartTimer()
    {
        // Unregisters any earlier countdown under the same key before registering a new one.
        StopTimer();
        TimerManager.Instance.Register(C_EXP_TIME_KEY, -1, 1, TimerHandle, null);
    }

    private void StopTimer()
    {
        TimerManager.Instance.UnRegister(C_EXP_TIME_KEY);
    }

    private void TimerHandle(int outTime)
    {
        m_LeftExpireTime -= 1;

        if(m_LeftExpireTime <= 0)
        {
            StopTimer();
            if (_dispatcher != null)
            {
                _dispatcher.Dispatch("EventRequestUsingRole");
                ExperienceTimeOutTip tip = new ExperienceTimeOutTip();
                tip._roleName = UserInfoManager.Instance()._roleInfo.RoleName;
                tip._type = ExperienceTimeOutType.TimeOut;
                _dispatcher.Dispatch("EventExperienceCardTimeOut", tip);
            }
        }

        // This tip is sent only when a tick lands exactly on 180, so a resume that jumps the count
        // past 180 skips it.
        if(m_LeftExpireTime == 180)
        {
            ExperienceTimeOutTip tip = new ExperienceTimeOutTip();
            tip._roleName = UserInfoManager.Instance()._roleInfo.RoleName;
            tip._type = ExperienceTimeOutType.LessThanThreeMins;
            _dispatcher.Dispatch("EventExperienceCardTimeOut", tip);
        }
    }
};
