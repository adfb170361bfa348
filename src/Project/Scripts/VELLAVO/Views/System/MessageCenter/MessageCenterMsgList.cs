/*
 * Parses a message list response: key "b" gives the retention days and key "a" the message items.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 消息列表 get_sys_message / get_sys_message_new
    public class MessageCenterMsgList : ApiParameter
    {
        public List<MessageCenterMsgItemData> _userMsgList = new List<MessageCenterMsgItemData>();
        public string _msgOverdueDay = "";      // 消息保留天数

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // The list is emptied first so a reused instance keeps no items from an earlier parse.
            _userMsgList.Clear();
            _msgOverdueDay = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            if (!dict.Contains("a"))
            {
                // A missing "a" counts as a valid empty list. If "a" is present, the result is
                // whatever TryGetListFromIDict reports.
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _userMsgList);
        }
    }
}
