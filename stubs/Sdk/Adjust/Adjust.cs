// Stand-in for the Adjust SDK: it starts and records nothing; the Google advertising id read is this device's stand-in id.
using System;

namespace com.adjust.sdk
{
    public class Adjust
    {
        private static AdjustConfig _config;

        public static void start(AdjustConfig adjustConfig)
        {
            if (adjustConfig == null)
            {
                throw new ArgumentNullException("adjustConfig");
            }
            _config = adjustConfig;
        }

        /// <summary>
        /// Empty, so no event is sent, unlike the Adjust SDK, which sends it.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }

        // The attribution id comes from Adjust's servers; none is ever given here.
        public static string getAdid()
        {
            return null;
        }

        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            if (onDeviceIdsRead != null)
            {
                onDeviceIdsRead("gaid-" + UnityEngine.SystemInfo.deviceUniqueIdentifier);
            }
        }
    }
}
