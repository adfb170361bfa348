/*
 * Holds the friend message list and feeds it to a ScrollView. SetFriendMessageList keeps a
 * reference to the caller's list, moves the content back to the top and passes the scroll view a
 * separate copy typed as objects. DeleteMessageItem removes a row from the scroll view only, so
 * GetFriendMessageCount still reports the stored list's size.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Common;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
	public class FriendMessageListView : UIView
	{
		private ScrollView _friendMessageScrollView;
		private RectTransform _contentTransform;

		private List<FriendMessageInfo> _friendMessageInfoList;

		protected override void Awake()
		{
			_friendMessageScrollView = GetChildGameObject("Scroll_View").GetComponent<ScrollView>();
			_contentTransform = GetChildGameObject("Scroll_View/Viewport/Content").GetComponent<RectTransform>();
		}
		
		public void SetFriendMessageList(List<FriendMessageInfo> list)
		{
			_friendMessageInfoList = list;
			
			Vector3 newPosition;
			newPosition = _contentTransform.localPosition;
			// Sets y to 0 so a new list starts at the top, keeping the horizontal offset. The list
			// must not be null, because it is enumerated.
			_contentTransform.localPosition = new Vector3(newPosition.x, 0);
			
			// The copy is what the scroll view holds, so RemoveItemAt never shortens
			// _friendMessageInfoList.
			IList<object> tempList = new List<object>();

			foreach(FriendMessageInfo msgInfo in list)
			{
				tempList.Add(msgInfo);
			}

			if(_friendMessageScrollView != null)
				_friendMessageScrollView.SetDataSource(tempList);
		}

		public void DeleteMessageItem(int itemIndex)
		{
			if(_friendMessageScrollView != null)
            	_friendMessageScrollView.RemoveItemAt(itemIndex);
		}

		public ScrollView GetMessageScrollView()
		{
			if(_friendMessageScrollView != null)
				return _friendMessageScrollView;

			return null;
		}
		
		public int GetFriendMessageCount()
		{
			if(_friendMessageInfoList != null)
				return _friendMessageInfoList.Count;
			return 0;
		}

		public List<FriendMessageInfo> GetFriendMessage()
		{
			return _friendMessageInfoList;
		}
	}
}
