// Stand-in for the Editor Console Pro plugin's ConsoleProDebug: a filtered log line goes to the engine's log.
public static class ConsoleProDebug
{
    public static void LogToFilter(string inLog, string inFilterName, UnityEngine.Object inContext = null)
    {
        // inContext is dropped; the plugin passes it on to Debug.Log.
        UnityEngine.Debug.Log("[" + inFilterName + "] " + inLog);
    }
}
