/*
 * Parses the unread friend message count from key a. A missing key gives 0, and only a null
 * dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 pending_fans_msg_count：未读的好友留言数
    public class MessageFriend : ApiParameter
    {
        public int _messageCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _messageCount = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }
    }
}
