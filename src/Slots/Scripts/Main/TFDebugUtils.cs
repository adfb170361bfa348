/*
 * Logs and returns the milliseconds elapsed since a realtimeSinceStartup value. For example,
 * startTime 1.25 read at 1.5 gives (1.5 - 1.25) * 1000, logged as "250.0ms".
 */
using UnityEngine;

namespace VELLAVO.Utils
{
    // 启动耗时日志
    public static class TFDebugUtils
    {
        // 打印从startTime(秒)到现在的毫秒数；startTime为0时打印当前时间点
        public static float GetTimeDeltaMs(float startTime, string module, string tag)
        {
            float now = Time.realtimeSinceStartup;
            float deltaMs = (now - startTime) * 1000f;
            Debug.LogFormat("[TFDebug] {0} | {1}: {2:F1}ms", module, tag, deltaMs);
            return deltaMs;
        }
    }
}
