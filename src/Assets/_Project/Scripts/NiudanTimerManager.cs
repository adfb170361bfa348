/*
 * Runs one free-draw countdown per niudan id, each one a NiudanTimer that is created on first
 * lookup and kept in a dictionary. StartTimer walks NiudanModel's info list and registers a
 * one-second TimerManager tick for each id. Each tick writes the remaining seconds back into that
 * id's NiudanInfo and passes a localized time string to listeners. On finish the info is marked
 * free and "RefreshNiudanRedPoint" is dispatched, so Init must supply the dispatcher before any
 * timer is created, because each timer captures it at construction. On resume, the seconds spent
 * paused are subtracted from every timer.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

public class NiudanTimerManager : MonoBehaviour
{
    private static NiudanTimerManager _instance;
    Dictionary<string, NiudanTimer> niudanTimerDict = new Dictionary<string, NiudanTimer>();
    private int _enterBackgroundTime;
    IEventDispatcher dispatcher;

    /// <summary>
    /// The first call creates a GameObject that persists across scene loads and hosts the
    /// component.
    /// </summary>
    public static NiudanTimerManager Instance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("NiudanTimerManager");
            _instance = go.AddComponent<NiudanTimerManager>();
            DontDestroyOnLoad(go);
        }
        return _instance;
    }
     
    void OnDestroy()
    {
        foreach (NiudanTimer timer in niudanTimerDict.Values)
        {
            timer.StopTimer();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            _enterBackgroundTime = FormatUtil.GetTimeStamp();
        else
        {
            // Each timer subtracts the paused seconds from its own remaining free time and
            // finishes at once if that drops below zero.
            int passTime = FormatUtil.GetTimeStamp() - _enterBackgroundTime;
            foreach (NiudanTimer timer in niudanTimerDict.Values)
            {
                timer.AppFocus(passTime);
            }
        }
    }

    public void Init(IEventDispatcher disp)
    {
        dispatcher = disp;
    }

    public void StartTimer()
    {
        if (NiudanModel.Instance._niudanInfos != null)
        {
            for (int i = 0; i < NiudanModel.Instance._niudanInfos.Count; i++)
            {
                NiudanInfo niudanInfo = NiudanModel.Instance._niudanInfos[i];
                NiudanTimer timer = GetNiudanTimer(niudanInfo._niudanId);
                timer.StartTimer(niudanInfo._niudanId);
            }
        }
    }

    public void StopTimer(string niudanId)
    {
        NiudanTimer timer = GetNiudanTimer(niudanId);
        timer.StopTimer();
    }

    /// <summary>
    /// 重置计时器，并减少免费次数
    /// </summary>
    public void ResetFreeTime(string niudanId)
    {
        NiudanTimer timer = GetNiudanTimer(niudanId);
        timer.ResetFreeTime();
    }

    public void UpdateListener(string niudanId, bool toAdd, Action<string> handleCallback, Action finishCallback)
    {
        NiudanTimer timer = GetNiudanTimer(niudanId);
        timer.UpdateListener(toAdd, handleCallback, finishCallback);
    }

    private NiudanTimer GetNiudanTimer(string niudanId)
    {
        NiudanTimer niudanTimer = null;
        // An id not yet in the dictionary gets a new NiudanTimer bound to the current dispatcher,
        // so listeners can be added before StartTimer reaches that id.
        if (niudanTimerDict.TryGetValue(niudanId, out niudanTimer))
        {
            niudanTimer = niudanTimerDict[niudanId];
        }
        else
        {
            niudanTimer = new NiudanTimer(dispatcher);
            niudanTimerDict.Add(niudanId, niudanTimer);
        }
        return niudanTimer;
    }

    private class NiudanTimer
    {
        private Action<string> _secondCallBack;
        private Action _finishCallBack;
        private NiudanInfo _info;
        private string _name;//计时器名称
        private string _dayUnit;
        private string _hourUnit;
        private string _minuteUnit;
        private string _secondUnit;
        IEventDispatcher dispatcher;

        public NiudanTimer(IEventDispatcher disp)
        {
            dispatcher = disp;
            // Unit labels are localized once here and reused by GetUnlockTimeStr on every tick.
            _dayUnit = LocalizationManager.Instance().GetLocalizationText("Day");
            _hourUnit = LocalizationManager.Instance().GetLocalizationText("Hour");
            _minuteUnit = LocalizationManager.Instance().GetLocalizationText("Minute");
            _secondUnit = LocalizationManager.Instance().GetLocalizationText("Second");
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void StartTimer(string niudanId)
        {
            // _info and _name are only set here, and StopTimer, AppFocus and ResetFreeTime rely on
            // them.
            _info = NiudanModel.Instance.GetNiudanInfo(niudanId);
            _name = GetTimerName(niudanId);
            StartNextTimer();
        }

        /// <summary>
        /// 停止当前计时器
        /// </summary>
        public void StopTimer()
        {
            TimerManager.Instance.UnRegister(_name);
        }

        /// <summary>
        /// 添加或移除监听
        /// </summary>
        public void UpdateListener(bool toAdd, Action<string> handleCallback, Action finishCallback)
        {
            if (handleCallback != null)
            {
                if (toAdd)
                    _secondCallBack += handleCallback;
                else
                    _secondCallBack -= handleCallback;
            }

            if (finishCallback != null)
            {
                if (toAdd)
                    _finishCallBack += finishCallback;
                else
                    _finishCallBack -= finishCallback;
            }
        }

        /// <summary>
        /// switch到前台
        /// </summary>
        public void AppFocus(int timeDelta)
        {
            // Example: 100 seconds left and 150 seconds paused gives -50, so the timer is
            // unregistered and finishes immediately. A result of exactly 0 does not finish here.
            _info._freeTime -= timeDelta;
            if (_info._freeTime < 0)
            {
                StopTimer();
                TimerFinished();
            }
        }

        /// <summary>
        /// 重置计时器，并减少免费次数
        /// </summary>
        public void ResetFreeTime()
        {
            // Example: with 3 free draws left the count drops to 2 and a fresh interval countdown
            // starts. With 1 left it drops to 0, no timer restarts and _isFree stays false. The
            // red-point event is dispatched in both cases.
            StopTimer();
            _info._isFree = false;
            _info._freeLeftCount--;
            if (_info._freeLeftCount > 0)
            {
                _info._freeTime = _info._intervalTime;
                StartNextTimer();
            }
            dispatcher.Dispatch("RefreshNiudanRedPoint");
        }

        void StartNextTimer()
        {
            // A remaining time of zero or less registers nothing and triggers no finish callback.
            if (_info._freeTime > 0)
            {
                // Unregistering the name first means a restart counts down from the new time.
                TimerManager.Instance.UnRegister(_name);
                TimerManager.Instance.Register(_name,
                _info._freeTime, 1f, TimerHandle, TimerFinished);
            }
        }

        /// <summary>
        /// 获取每个计时器的唯一名称
        /// </summary>
        private string GetTimerName(string niudanId)
        {
            // The id suffix gives each niudan its own name within TimerManager.
            return "NiudanTimerManager" + niudanId;
        }

        void TimerHandle(int time)
        {
            _info._freeTime = time;
            if (_secondCallBack != null)
                _secondCallBack(GetUnlockTimeStr(time));
        }

        void TimerFinished()
        {
            _info._isFree = true;
            if (_finishCallBack != null)
                _finishCallBack();
            dispatcher.Dispatch("RefreshNiudanRedPoint");
        }

        string GetUnlockTimeStr(int time)
        {
            // Above SecondPerDay the string shows days and hours, above SecondPerHour it shows
            // hours and minutes, above SecondPerMinute it shows minutes and seconds, and anything
            // else is bare seconds with the unit appended.
            if (time > TimeConst.SecondPerDay) return FormatUtil.SecondsToDH_WithUnit(time, _dayUnit, _hourUnit);
            else if (time > TimeConst.SecondPerHour && time <= TimeConst.SecondPerDay) return FormatUtil.SecondsToHM_WithUnit(time, _hourUnit, _minuteUnit);
            else if (time > TimeConst.SecondPerMinute && time <= TimeConst.SecondPerHour) return FormatUtil.SecondsToMS_WithUnit(time, _minuteUnit, _secondUnit);
            else if (time <= TimeConst.SecondPerMinute) return time + _secondUnit;
            else return "";
        }
    }
}
