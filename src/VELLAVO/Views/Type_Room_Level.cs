/*
 * Room_Level_1 to Room_Level_3 take the values 0 to 2.
 */
namespace VELLAVO.Views
{
    // 房间列表的等级页签(初级、中级、高级)，值为页签索引
    public enum Type_Room_Level
    {
        Room_Level_1 = 0,
        Room_Level_2 = 1,
        Room_Level_3 = 2,
    }
}
