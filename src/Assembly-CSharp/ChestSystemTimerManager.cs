/*
 * Keeps one persistent instance that counts down the chest unlock seconds stored in
 * ChestSystemModel._time, through a TimerManager entry under a fixed name. Each one-second tick
 * writes the remaining seconds back to the model and sends a localized hours/minutes/seconds text
 * to the listeners added with UpdateListener. When the timer finishes, the finish listeners run.
 * On pause it stores a timestamp, and on resume it subtracts the elapsed seconds, then either
 * finishes at once or restarts with what remains.
 */
using System;
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Views;

public class ChestSystemTimerManager : MonoBehaviour
{
    public static ChestSystemTimerManager Instance { get; private set; }

    private Action<string> _handleCallback; //更新计时器的回调
    private Action _finishCallback; //完成计时器的回调

    private const string TIMER_NAME = "ChestSystemTimer";

    /// <summary>
    /// Seconds timestamp taken when the app is paused, compared against the time on resume.
    /// </summary>
    private int _enterBackgroundTime; //进入后台的时间

    /// <summary>
    /// Localized unit texts read once in Awake and reused by every tick.
    /// </summary>
    string _hourUnit, _minuteUnit, _secondUnit;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        _hourUnit = LocalizationManager.Instance().GetLocalizationText("Hour");
        _minuteUnit = LocalizationManager.Instance().GetLocalizationText("Minute");
        _secondUnit = LocalizationManager.Instance().GetLocalizationText("Second");
    }

    private void OnDestroy()
    {
        // Only the live instance unregisters, so a destroyed duplicate does not stop the running
        // countdown.
        if (Instance != this)
        {
            return;
        }
        TimerManager.Instance.UnRegister(TIMER_NAME);
    }


    // 启动和停止计时器
    public void StartTimer()
    {
        //首先停止计时器
        StopTimer();

        // Registers ticks every 1 second for the model's remaining seconds; the earlier StopTimer
        // clears any registration under the same name first.
        if (ChestSystemModel.GetInstance()._time > 0)
        {
            TimerManager.Instance.Register(TIMER_NAME, ChestSystemModel.GetInstance()._time, 1f, TimerHandle, TimerFinished);
        }
    }

    public void StopTimer()
    {
        TimerManager.Instance.UnRegister(TIMER_NAME);
    }

    /// <summary>
    /// Adds the given callbacks when toAdd is true and removes them otherwise; a null argument
    /// leaves that kind of listener unchanged.
    /// </summary>
    public void UpdateListener(bool toAdd, Action<string> handleCallback, Action finishCallback)
    {
        if (handleCallback != null)
        {
            if (toAdd)
            {
                _handleCallback += handleCallback;
            }
            else
            {
                _handleCallback -= handleCallback;
            }
        }

        if (finishCallback != null)
        {
            if (toAdd)
            {
                _finishCallback += finishCallback;
            }
            else
            {
                _finishCallback -= finishCallback;
            }
        }
    }

    private void TimerHandle(int time)
    {
        // Keeping the model current each tick lets a pause/resume or a restart continue from the
        // latest remaining value.
        ChestSystemModel.GetInstance()._time = time;
        _handleCallback?.Invoke(GetUnlockTimeStr(time));
    }

    private void TimerFinished()
    {
        _finishCallback?.Invoke();
    }

    /// <summary>
    /// 3725 seconds uses the hour/minute format, 125 uses minute/second, and 45 gives "45" plus the
    /// second unit. Zero or negative logs a warning and returns an empty string.
    /// </summary>
    private string GetUnlockTimeStr(int time)
    {
        if (time >= 3600)
        {   //大于1小时
            return FormatUtil.SecondsToHM_WithUnit(time, _hourUnit, _minuteUnit);
        }
        else if (time >= 60 && time < 3600)
        {   //大于1分钟小于1小时
            return FormatUtil.SecondsToMS_WithUnit(time, _minuteUnit, _secondUnit);
        }
        else if (time > 0 && time < 60)
        {   //小于1分钟
            return time + _secondUnit;
        }

        Debug.LogWarning("GetUnlockTimeStr Error");
        return "";
    }

    public void OnApplicationPause(bool pause)
    {
        // Pause and resume are ignored when no countdown is left.
        if(ChestSystemModel.GetInstance()._time <= 0){
            return;
        }

        if (pause)
        {
            //进入后台
            _enterBackgroundTime = FormatUtil.GetTimeStamp();

        }
        else
        {
            //回到前台
            var enterForegroundTime = FormatUtil.GetTimeStamp();
            var durationTime = enterForegroundTime - _enterBackgroundTime;

            // With 300 seconds left and 120 seconds in the background, 180 remain and the timer
            // restarts. After 400 seconds away the value drops to -100, the timer stops and the
            // finish listeners fire.
            ChestSystemModel.GetInstance()._time -= durationTime;

            if (ChestSystemModel.GetInstance()._time <= 0)
            {
                StopTimer();
                _finishCallback?.Invoke();
            }
            else{
                StartTimer();
            }
        }
    }

}
