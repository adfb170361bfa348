/*
 * Runs named countdown timers on the real-time clock. Register stores a timer under a name,
 * replacing any timer already there. Update fires each due timer's handle with the remaining
 * seconds and, at zero, removes the timer and calls finish. A negative total passes -1 to the
 * handle on every tick and never ends. The manager is created lazily and kept across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 按名字注册的倒计时器：每interval秒回调一次剩余秒数，到0时回调完成
public class TimerManager : MonoBehaviour
{
    private class Timer
    {
        public int _totalTime;          // <0 表示不限时
        public float _interval;
        public float _nextTime;
        public int _ticks;
        public Action<int> _handle;
        public Action _finish;
    }

    private static TimerManager _instance;

    public static TimerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("TimerManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TimerManager>();
            }
            return _instance;
        }
    }

    private Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();

    public void Register(string name, int totalTime, float interval, Action<int> handle, Action finish = null)
    {
        Timer timer = new Timer();
        timer._totalTime = totalTime;
        // A zero or negative interval is replaced by one second so a timer cannot fire every
        // frame.
        timer._interval = interval > 0 ? interval : 1f;
        timer._nextTime = Time.realtimeSinceStartup + timer._interval;
        timer._handle = handle;
        timer._finish = finish;
        _timers[name] = timer;
    }

    public void UnRegister(string name)
    {
        _timers.Remove(name);
    }

    private void Update()
    {
        if (_timers.Count == 0)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        // Keys are copied first because handles may register or unregister timers during the loop,
        // which would break enumeration of the dictionary.
        List<string> names = new List<string>(_timers.Keys);
        for (int i = 0; i < names.Count; i++)
        {
            Timer timer;
            if (!_timers.TryGetValue(names[i], out timer) || now < timer._nextTime)
            {
                continue;
            }
            timer._nextTime += timer._interval;
            timer._ticks++;

            int outTime = -1;
            if (timer._totalTime >= 0)
            {
                // Example: total 10 with interval 3 gives 7, 4 and 1, then 0 on the fourth tick
                // (10 - 12 clamped), which ends the timer.
                outTime = Mathf.Max(0, timer._totalTime - (int)(timer._ticks * timer._interval));
            }
            try
            {
                if (timer._handle != null)
                {
                    timer._handle(outTime);
                }
                if (outTime == 0)
                {
                    // The timer is removed only if the name still maps to this same timer, so a
                    // replacement registered inside the handle survives.
                    if (_timers.ContainsKey(names[i]) && _timers[names[i]] == timer)
                    {
                        _timers.Remove(names[i]);
                    }
                    if (timer._finish != null)
                    {
                        timer._finish();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
