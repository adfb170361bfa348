/*
 * Static reconnect flags shared across the process, plus the name of the reconnect state change
 * event.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    public class NetReconnectState
    {
        public const string NetReconnectStateChange = "NetReconnectStateChange";

        public static bool IsRetryConnecting = true;

        public static bool IsShowFailedWindow = false;
    }
}
