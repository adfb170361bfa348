/*
 * Hands out shared yield instructions so coroutines can reuse them instead of allocating new ones
 * for each wait; WaitForSeconds objects are cached by exact float duration, so 0.5f and 0.25f each
 * get their own entry.
 */
using System.Collections.Generic;
using UnityEngine;

// 协程里复用的等待对象
public static class Yielders
{
    private static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
    private static Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();

    public static WaitForEndOfFrame EndOfFrame
    {
        get { return _endOfFrame; }
    }

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        lock (_waitForSeconds)
        {
            WaitForSeconds wait;
            if (!_waitForSeconds.TryGetValue(seconds, out wait))
            {
                wait = new WaitForSeconds(seconds);
                _waitForSeconds[seconds] = wait;
            }
            return wait;
        }
    }
}
