/*
 * Notice events. GetReward's value is GetActivityReward, not its own name.
 */
using UnityEngine;

namespace VELLAVO.CtrlEvent
{
    public static class NoticeEvent
    {
        public const string GetReward = "GetActivityReward";
        public const string SetUIContent = "SetUIContent";

    }
}
