namespace VELLAVO.Manager
{
    // 房间连弹窗，数值小的先弹
    public enum RoomPopUpId
    {
        LevelUp = 1,          // 升级
        BankruptAward = 2,    // 破产补助
        LittleActivity = 3,   // 活动进度提示
    }
}
