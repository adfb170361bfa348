// Stand-in for Unity's Debug and its logger: writes to standard error.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        internal void Write(LogType type, object message)
        {
            if (!logEnabled) return;
            if (type != LogType.Exception && type > filterLogType) return;
            // Handlers get an empty stack trace; Unity passes the stack of the logging call.
            Application.Report(message?.ToString(), type);
            if (Debug.Quiet && type == LogType.Log) return;
            Console.Error.WriteLine("[" + type + "] " + message);
        }
    }

    public static class Debug
    {
        private static readonly Logger _logger = new Logger();

        /// <summary>Set by the start program to keep plain log lines off the console.</summary>
        public static bool Quiet { get; set; }

        public static ILogger unityLogger => _logger;
        public static ILogger logger => _logger;

        public static void Log(object message) { _logger.Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { _logger.Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { _logger.Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { _logger.Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) _logger.Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) _logger.Write(LogType.Assert, message); }
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
