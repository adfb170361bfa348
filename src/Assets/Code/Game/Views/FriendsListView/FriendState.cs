/*
 * Names the friend status numbers 0 to 2 held in FriendInfo._state.
 */
namespace VELLAVO.ApiModel
{
    // 好友在线状态
    public enum FriendState
    {
        OffLine = 0,
        OnLine = 1,
        InAk = 2,
    }
}
