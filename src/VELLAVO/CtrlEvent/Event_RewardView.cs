/*
 * Names the events for free chips, daily task rewards and login rewards. Each value is the same as
 * its constant's name.
 */
namespace VELLAVO.CtrlEvent
{
    public static class RewardEvent
    {
        public const string ShowFreeChipsView = "ShowFreeChipsView";

        public const string GetFreeChips = "GetFreeChips";

        public const string UpdateFreeChips = "UpdateFreeChips";

        public const string ReceiveDailyTaskReward = "ReceiveDailyTaskReward";

        public const string LoadDailyTaskList = "LoadDailyTaskList";

        public const string GetLoginReward = "GetLoginReward";

        /// <summary>
        /// The full login reward is a separate key from GetLoginReward.
        /// </summary>
        public const string GetLoginFullReward = "GetLoginFullReward";
    }
}
