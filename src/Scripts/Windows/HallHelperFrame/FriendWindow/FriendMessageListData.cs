/*
 * Parses a list of FriendMessageInfo entries from key "a" into messageList. The list is cleared
 * before parsing, and a dictionary without "a" yields an empty list and true; a null dictionary
 * returns false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 好友留言列表 get_fans_message
    public class FriendMessageListData : ApiParameter
    {
        public List<FriendMessageInfo> messageList = new List<FriendMessageInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            messageList.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", messageList);
        }
    }
}
