/*
 * Names the rank window events and the loads for its three boards: total chips, daily wins and
 * friends' chips.
 */
namespace VELLAVO.CtrlEvent
{
    public static class RankEvent
    {
        public const string ShowRankWindow = "ShowRankWindow";

        public const string LoadTotalChipsRank = "LoadTotalChipsRank";

        public const string LoadDailyWinRank = "LoadDailyWinRank";

        public const string LoadFriendChipsRank = "LoadFriendChipsRank";
    }
}
