/*
 * Static slots for startup timestamps in seconds; each holds 0 until it is assigned.
 */
namespace VELLAVO.Utils
{
    // 启动各阶段的开始时间(realtimeSinceStartup)
    public static class TFDebugTimeRecord
    {
        public static float LauncherStartTime;
        public static float LoginRootStartTime;
    }
}
