/*
 * Jump targets numbered explicitly from 0 to 18, so each integer always maps to the same target
 * even if the members are reordered.
 */
namespace VELLAVO.Views
{
    public enum ESkipType
    {
        None = 0,

        Activity = 1,

        Message = 2,

        FriendList = 3,

        FriendRecall = 4,

        FansPage = 5,

        CDKeys = 6,

        Store = 7,

        StorePay = 8,

        StoreRole = 9,

        StoreRolePage = 10,

        StoreGiftPage = 11,

        StoreSkinPage = 12,

        SetPage = 13,

        Version = 14,

        FeedBack = 15,

        WebPage = 16,

        RoomList = 17,

        RoleSystem = 18 //跳转到角色形象系统界面
    }
}
