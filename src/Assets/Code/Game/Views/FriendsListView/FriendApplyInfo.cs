namespace VELLAVO.ApiModel
{
    // 一条好友申请 pending_friend_list：与好友列表的一项同样的字段(a id, b 名字, c 性别, d 头像, e 筹码, h 最近在线)
    public class FriendApplyInfo : FriendInfo
    {
    }
}
