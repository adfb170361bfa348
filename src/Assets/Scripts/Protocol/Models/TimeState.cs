/*
 * Places a time relative to today, with None as 0.
 */
namespace VELLAVO.ApiModel
{
    // 时间相对今天
    public enum TimeState
    {
        None = 0,
        Yesterday = 1,
        Today = 2,
        Tomorrow = 3,
    }
}
