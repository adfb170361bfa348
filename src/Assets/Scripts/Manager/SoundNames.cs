/*
 * Holds sound names as constants so callers share one spelling. Each value equals the name of its
 * constant.
 */
namespace VELLAVO.Manager
{
    // 常用音效名
    public static class SoundNames
    {
        public const string CommonClickBtn = "CommonClickBtn";
        public const string CommonClosePopWindow = "CommonClosePopWindow";
        public const string CommonOpenPopWindow = "CommonOpenPopWindow";
        public const string Table_AddFriend = "Table_AddFriend";
        public const string Table_AddFriendComplete = "Table_AddFriendComplete";
    }
}
