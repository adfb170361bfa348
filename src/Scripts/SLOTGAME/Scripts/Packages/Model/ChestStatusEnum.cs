namespace VELLAVO.ApiModel
{
    // 宝箱状态
    public enum ChestStatusEnum
    {
        None = 0,
        Lock = 1,       // 未解锁
        Unlock = 2,     // 解锁中
        Open = 3,       // 可打开
    }
}
