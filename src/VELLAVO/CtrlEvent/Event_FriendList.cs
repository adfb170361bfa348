/*
 * Names the friend list window events: opening it, loading its friend, request, message and recall
 * lists, and handling requests, deletion, tracing, recall rewards and invites. Each value is the
 * same as its constant's name, so the constant and its literal text are the same key.
 */
namespace VELLAVO.CtrlEvent
{
    public static class FriendListEvent
    {
        public const string ShowFriendListView = "ShowFriendListView";

        public const string LoadFriendList = "LoadFriendList";

        public const string LoadRequestList = "LoadRequestList";

        public const string LoadMessageList = "LoadMessageList";

        public const string LoadRecallList = "LoadRecallList";

        /// <summary>
        /// Set and Get for the no-accept-apply setting are two separate strings, so a handler
        /// registered on one is not reached through the other.
        /// </summary>
        public const string SetNoAcceptApply = "SetNoAcceptApply";

        public const string GetNoAcceptApply = "GetNoAcceptApply";

        public const string AddFriend = "AddFriend";

        public const string RefuseAddFriend = "RefuseAddFriend";

        public const string AcceptAddFriend = "AcceptAddFriend";

        public const string AcceptApplyFriend = "AcceptApplyFriend";

        public const string DeleteFriend = "DeleteFriend";

        public const string DeleteFriendMessage = "DeleteFriendMessage";

        public const string TraceFriend = "TraceFriend";

        public const string RecallFriend = "RecallFriend";

        public const string RecallFriendAward = "RecallFriendAward";

        public const string FriendDetailInfo = "FriendDetailInfo";

        public const string GetApplyCount = "GetApplyCount"; //该事件用于获取当前申请列表的个数以便更新申请红点

        public const string FriendLoginSuccess = "FriendLoginSuccess"; //用于显示欢迎词

        public const string FBInviteSuccess = "FBInviteSuccess"; //FB邀请成功
    }
}
