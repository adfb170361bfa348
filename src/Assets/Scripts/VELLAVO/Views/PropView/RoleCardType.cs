namespace VELLAVO.ApiModel
{
    // 形象卡的计量方式
    public enum RoleCardType
    {
        Time = 1,   // 按时长
        Round = 2,  // 按局数
    }
}
