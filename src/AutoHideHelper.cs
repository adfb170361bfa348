/*
 * Hides its object, or calls a callback instead, once the set time has passed, checked each frame
 * against Time.time. Every enable restarts the countdown from the full duration, so a pooled
 * object times out anew on each reuse.
 */
using System;
using UnityEngine;

// 挂在特效/气泡上：显示一段时间后自动隐藏(或回调回收)；每次重新激活时重新计时
public class AutoHideHelper : MonoBehaviour
{
    private float _duration = 0f;
    private float _endTime = 0f;
    private bool _counting = false;
    private Action _freeCallback = null;

    // 到时隐藏；bStartNow为false时等下次激活才开始计时
    public void InitHideTime(float hideTime, bool bStartNow = false)
    {
        _freeCallback = null;
        Init(hideTime, bStartNow);
    }

    // 到时回调(通常是回收到对象池)
    public void InitFreeTime(float freeTime, Action freeCallback, bool bStartNow)
    {
        _freeCallback = freeCallback;
        Init(freeTime, bStartNow);
    }

    private void Init(float time, bool bStartNow)
    {
        _duration = time;
        _counting = bStartNow;
        // The end time is set here too, so a countdown started now for 2 s at Time.time 10 ends at
        // 12.
        _endTime = Time.time + time;
    }

    private void OnEnable()
    {
        _counting = true;
        _endTime = Time.time + _duration;
    }

    private void Update()
    {
        if (!_counting || Time.time < _endTime)
        {
            return;
        }
        _counting = false;
        if (_freeCallback != null)
        {
            Action callback = _freeCallback;
            callback();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
