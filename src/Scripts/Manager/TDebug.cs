/*
 * Wraps Unity logging so every message from native services starts with "[Native] "; the format
 * variants build the text first and add the prefix afterwards.
 */
using UnityEngine;

namespace VELLAVO.Manager
{
    // 原生服务的日志，带统一前缀
    public static class TDebug
    {
        private const string C_TAG = "[Native] ";

        public static void Log(object message)
        {
            // A null message still logs and shows only the prefix, because string concatenation
            // treats null as empty.
            Debug.Log(C_TAG + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Debug.Log(C_TAG + string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(C_TAG + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Debug.LogWarning(C_TAG + string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Debug.LogError(C_TAG + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Debug.LogError(C_TAG + string.Format(format, args));
        }
    }
}
