/*
 * Holds the message center state in one shared instance: the retention-day text and three lists
 * (all, system, reward) that callers set. The plain getters return the stored lists themselves,
 * while the two bulk-delete helpers return new lists. DeleteMessage removes one item from every
 * list that exists, and Clear puts everything back to null and an empty string.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 消息中心数据：系统消息和奖励消息
    public class MessageCenterModel
    {
        /// <summary>
        /// Created once when the type loads, and every caller shares it through Instance.
        /// </summary>
        private static readonly MessageCenterModel _instance = new MessageCenterModel();
        public static MessageCenterModel Instance { get { return _instance; } }

        public string m_overdueDay = "";

        /// <summary>
        /// Each list stays null until its setter runs, and every method below checks for that.
        /// </summary>
        private List<MessageCenterMsgItemData> _allMsgList;
        private List<MessageCenterMsgItemData> _normalMsgList;
        private List<MessageCenterMsgItemData> _rewardMsgList;

        public List<MessageCenterMsgItemData> GetAllMsgList()
        {
            return _allMsgList;
        }

        public void SetAllMsgList(List<MessageCenterMsgItemData> list)
        {
            _allMsgList = list;
        }

        public List<MessageCenterMsgItemData> GetNormalMsgList()
        {
            return _normalMsgList;
        }

        public void SetNormalMsgList(List<MessageCenterMsgItemData> list)
        {
            _normalMsgList = list;
        }

        public List<MessageCenterMsgItemData> GetRewardMsgList()
        {
            return _rewardMsgList;
        }

        public void SetRewardMsgList(List<MessageCenterMsgItemData> list)
        {
            _rewardMsgList = list;
        }

        // 当前所有系统消息（一键删除用）
        public List<MessageCenterMsgItemData> GetNormalCurMsgList()
        {
            if (_normalMsgList == null)
            {
                return null;
            }
            // Returns a copy, so deleting messages from the model while looping over the result
            // does not change the loop's list.
            return new List<MessageCenterMsgItemData>(_normalMsgList);
        }

        // 已领奖的奖励消息（一键删除用）
        public List<MessageCenterMsgItemData> GetRewardReceivedList()
        {
            if (_rewardMsgList == null)
            {
                return null;
            }
            // FindAll keeps only messages whose status string equals "3" and returns them in a new
            // list.
            return _rewardMsgList.FindAll(msg => msg._msgStatus.Equals("3"));
        }

        public void DeleteMessage(MessageCenterMsgItemData data)
        {
            if (data == null)
            {
                return;
            }
            if (_allMsgList != null)
            {
                // The same item may sit in the full list and in one of the typed lists, so each
                // list is handled on its own. List.Remove drops only the first Equals match.
                _allMsgList.Remove(data);
            }
            if (_normalMsgList != null)
            {
                _normalMsgList.Remove(data);
            }
            if (_rewardMsgList != null)
            {
                _rewardMsgList.Remove(data);
            }
        }

        public void Clear()
        {
            m_overdueDay = "";
            _allMsgList = null;
            _normalMsgList = null;
            _rewardMsgList = null;
        }
    }
}
