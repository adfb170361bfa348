using UnityEngine;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class FriendApplyListView : UIView
    {
        private ScrollView _applyScrollView;
        private RectTransform _contentTransform;

        protected override void Awake()
        {
            _applyScrollView = GetChildGameObject("Scroll_View").GetComponent<ScrollView>();
            _contentTransform = GetChildGameObject("Scroll_View/Viewport/Content").GetComponent<RectTransform>();
        }
        /// <summary>
        /// set friendApplyList
        /// </summary>
        /// <param name="list"></param>
        public void SetApplyList(List<FriendApplyInfo> list)
        {
            Vector3 oriDis = _contentTransform.localPosition;
            _contentTransform.localPosition = new Vector3(oriDis.x, 0);
            IList<object> listData = new List<object>();
            foreach (FriendApplyInfo friendInfo in list)
            {
                listData.Add(friendInfo);
            }
            if (_applyScrollView != null)
                _applyScrollView.SetDataSource(listData);
        }

        /// <summary>
        /// if ScrollView reach bootom, it will auto load, add data
        /// </summary>
        /// <param name="list"></param>
        /// <param name="appendPage"></param>
        /// <param name="haveMoreData"></param>
        public void AppendFriendList(List<FriendApplyInfo> list, int appendPage, bool haveMoreData)
        {
            IList<object> listData = new List<object>();
            foreach (FriendApplyInfo friendInfo in list)
            {
                listData.Add(friendInfo);
            }
            if (_applyScrollView != null)
                _applyScrollView.AppendDataSource(listData);
        }

        /// <summary>
        /// if we accept or reject the friend request, delete the item int the view
        /// </summary>
        /// <param name="itemIndex"></param>
        public void DeleteRequestItem(int itemIndex)
        {
            if (_applyScrollView != null)
            {
                _applyScrollView.RemoveItemAt(itemIndex);
            }
        }

        public bool IsEmpty()
        {
            return _applyScrollView.GetItemCount() <= 0;
        }

        public void RefreshBtnEnble(bool isShow)
        {
            if(_applyScrollView == null || _applyScrollView.GetAllItems().Count <= 0)
            {
                return;
            }
            List<FriendApplyItem> _cacheApplyItems = new List<FriendApplyItem>();
            foreach(FriendApplyItem item in _applyScrollView.GetAllItems())
            {
                _cacheApplyItems.Add(item);
            }
            for(int i = 0; i < _cacheApplyItems.Count; i++)
            {
                _cacheApplyItems[i].RefreshBtnEnble(isShow);
            }
        }
    }
}
