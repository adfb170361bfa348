/*
 * Wraps a MessageCenterScrollView found on the same GameObject and exposes its items and message
 * data as typed lists. Every method except Init and DeleteAllReadMsgItem returns early, or returns
 * null or false, when Init found no scroll view. Each getter refills one cached list instead of
 * making a new one, so a list returned earlier is cleared and rewritten by the next call of the
 * same getter, including the call inside RefreshBtnEnble. Deleting read messages plays item
 * animations first and removes the data only after a DOTween delay.
 */
using System.Collections.Generic;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using UnityEngine;

namespace VELLAVO.Views
{
    internal class MessageCenterListView : UIView
    {
        MessageCenterScrollView m_scrollView;

        IList<object> dataSource;
        List<MessageCenterItemView> allItemDatas;
        List<MessageCenterItemView> allShowItemDatas;
        List<MessageCenterMsgItemData> allMsgDatas;
        private List<MessageCenterMsgItemData> deleteReadData;

        public void Init()
        {
            m_scrollView = GetComponent<MessageCenterScrollView>();
            // The template row under Viewport/Content is hidden and given a MessageCenterItemView
            // component; a missing template is skipped.
            GameObject itemObj = GetChildGameObject("Viewport/Content/MessageListItem");
            if (null != itemObj)
            {
                itemObj.gameObject.SetActive(false);
                itemObj.AddComponent<MessageCenterItemView>();
            }
        }

        public void SetMessageList(List<MessageCenterMsgItemData> msgList)
        {
            if (null == m_scrollView)
                return;

            if (null == dataSource)
                dataSource = new List<object>();
            else
                dataSource.Clear();

            // Messages are copied one by one into the object list that SetDataSource takes; a null
            // msgList throws on Count here.
            for (int i = 0; i < msgList.Count; i++)
                dataSource.Add(msgList[i]);

            m_scrollView.SetDataSource(dataSource);
        }

        public List<MessageCenterItemView> GetAllMsgItem()
        {
            if (null == m_scrollView)
                return null;

            if (null == allItemDatas)
                allItemDatas = new List<MessageCenterItemView>();
            else
                allItemDatas.Clear();

            foreach (MessageCenterItemView item in m_scrollView.GetAllItems())
                allItemDatas.Add(item);

            return allItemDatas;
        }

        public List<MessageCenterItemView> GetShowMsgItem()
        {
            if (null == m_scrollView)
                return null;

            if (null == allShowItemDatas)
                allShowItemDatas = new List<MessageCenterItemView>();
            else
                allShowItemDatas.Clear();

            foreach (MessageCenterItemView item in m_scrollView.GetAllShowItem())
                allShowItemDatas.Add(item);

            return allShowItemDatas;
        }


        public List<MessageCenterMsgItemData> GetAllMsgData()
        {
            if (null == m_scrollView)
                return null;

            if (null == allMsgDatas)
                allMsgDatas = new List<MessageCenterMsgItemData>();
            else
                allMsgDatas.Clear();

            var curDatas = m_scrollView.GetAllDataSource();
            // A null source returns null with allMsgDatas already cleared; entries that are not
            // MessageCenterMsgItemData are skipped.
            if (null == curDatas)
                return null;

            for (int i = 0; i < curDatas.Count; i++)
            {
                var itemData = curDatas[i] as MessageCenterMsgItemData;
                if (null != itemData)
                    allMsgDatas.Add(itemData);
            }

            return allMsgDatas;
        }

        public float DeleteAllReadMsgItem(List<MessageCenterMsgItemData> datas)
        {
            // The requested items are copied into deleteReadData, which the delayed callback reads
            // later, so later changes to the caller's datas list do not reach it.
            if (null == deleteReadData)
                deleteReadData = new List<MessageCenterMsgItemData>(datas);
            else
            {
                deleteReadData.Clear();
                foreach (var itemData in datas)
                {
                    deleteReadData.Add(itemData);
                }
            }

            var allDatas = m_scrollView.GetShowItems();
            float totalTime = 0;
            if (null != allDatas)
            {
                foreach (var data in allDatas)
                {
                    var itemView = data as MessageCenterItemView;
                    if (null == itemView)
                        continue;
                    // Only items currently shown animate; totalTime keeps the duration returned by
                    // the last matching item, not a sum, so three matches returning 0.3 each give
                    // 0.3.
                    if (deleteReadData.Contains(itemView.GetItemData()))
                        totalTime = itemView.PlayDeleteMsgAni();
                }
            }

            // After totalTime seconds every entry of deleteReadData is removed from the scroll
            // view, whether it was shown or not; with no shown match the interval is zero.
            DOTween.Sequence().AppendInterval(totalTime).AppendCallback(() =>
            {
                for (int i = 0; i < deleteReadData.Count; i++)
                    m_scrollView.RemoveItem(deleteReadData[i]);
            });
            return totalTime;
        }

        public void DeleteMsgItem(MessageCenterItemView item)
        {
            if (null == m_scrollView)
                return;

            // Removal goes by the index the item view reports, not by its data.
            m_scrollView.RemoveItemAt(item.GetItemIndex());
        }

        public ScrollView GetMsgCenterScrollView()
        {
            return m_scrollView;
        }

        public bool HasMsg()
        {
            if (null == m_scrollView)
                return false;

            return m_scrollView.GetItemCount() > 0;
        }

        public void FadeOut()
        {
            if (null == m_scrollView)
                return;

            m_scrollView.FadeOut();
        }

        public void RefreshBtnEnble(bool isShow)
        {
            var itemViews = GetAllMsgItem();
            if (null == itemViews)
                return;
            for (int i = 0; i < itemViews.Count; i++)
            {
                var itemView = itemViews[i];
                if (null == itemView)
                    continue;
                itemView.RefreshBtnEnble(isShow);
            }
        }
    }
}
