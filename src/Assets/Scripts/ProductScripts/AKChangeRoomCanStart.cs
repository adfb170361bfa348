namespace VELLAVO.ApiModel
{
    // 推送 ak_change_room_can_start: 空桌配桌结束，可换到的房间 (字段同 AKRoomInfo)
    public class AKChangeRoomCanStart : AKRoomInfo
    {
    }
}
