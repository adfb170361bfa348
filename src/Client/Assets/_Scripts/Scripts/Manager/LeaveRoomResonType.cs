/*
 * Reason codes for leaving a room, with None as zero.
 */
namespace VELLAVO.ApiModel
{
    // 离开房间的原因
    public enum LeaveRoomResonType
    {
        None = 0,
        ChipnNotEnough = 1,     // 筹码不足
        OperateTimeOut = 2,     // 操作超时
        DroppedTooLong = 3,     // 掉线太久
    }
}
