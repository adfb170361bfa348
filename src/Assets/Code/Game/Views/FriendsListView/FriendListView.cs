using UnityEngine;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class FriendListView : UIView
    {
        private ScrollView _friendList;
        private RectTransform _contentTransform;

        // friend info list
        private List<FriendInfo> _friendInfoList;

        protected override void Awake()
        {
            _friendList = GetChildGameObject("Scroll_View").GetComponent<ScrollView>();
            _contentTransform = GetChildGameObject("Scroll_View/Viewport/Content").GetComponent<RectTransform>();
        }

        /// <summary>
        /// set list friend
        /// </summary>
        /// <param name="list"></param>
        public void SetFriendList(List<FriendInfo> list)
        {
            _friendInfoList = list;
            Vector3 oriDis = _contentTransform.localPosition;
            _contentTransform.localPosition = new Vector3(oriDis.x, 0);
            IList<object> listData = new List<object>();
            foreach (FriendInfo friendInfo in list)
            {
                listData.Add(friendInfo);
            }
            if (_friendList != null)
                _friendList.SetDataSource(listData);
        }

        /// <summary>
        /// Get Friend Count
        /// </summary>
        /// <returns></returns>
        public int GetFriendCount()
        {
            if(_friendInfoList != null)
            {
                return _friendInfoList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Get Friend list
        /// </summary>
        /// <returns></returns>
        public List<FriendInfo> GetFriend()
        {
            return _friendInfoList;
        }

        /// <summary>
        /// delete the friend item
        /// </summary>
        /// <param name="itemIndex"></param>
        public void DeleteFriendItem(int itemIndex)
        {
            if (_friendList != null)
            {
                _friendList.RemoveItemAt(itemIndex);
            }
        }

        public ScrollView GetFriendScrollView()
        {
            if (_friendList != null)
            {
                return _friendList;
            }
            else
            {
                return null;
            }
        }

        public void RefreshBtnEnble(bool isShow)
        {
            if(_friendList == null || _friendList.GetAllItems().Count <= 0)
            {
                return;
            }

            List<FriendListItem> _cacheListItems = new List<FriendListItem>();
            foreach(FriendListItem item in _friendList.GetAllItems())
            {
                _cacheListItems.Add(item);
            }

            for(int i = 0; i < _cacheListItems.Count; ++i)
            {
                _cacheListItems[i].RefreshBtnEnble(isShow);
            }
        }
    }
}
