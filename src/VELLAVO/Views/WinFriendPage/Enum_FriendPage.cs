namespace VELLAVO.Views
{
	//定义好友列表中枚举页面
	public enum EFriendPage
	{
		/// <summary>
		/// None is 0, so FriendList is 1 and RecallList is 5.
		/// </summary>
		None,
		FriendList,                 //好友列表
		ChatList,					//聊天列表
		MessageList,				//信息列表
		ApplyList,					//申请列表
		RecallList                  //找回列表
	}
}
