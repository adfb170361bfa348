/*
 * Sends the id list under key "a" in an object-valued dictionary, so the value is the List itself
 * rather than a string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 要领取奖励的消息id列表 get_msg_reward
    public class UserMsgIDList : ApiParameter
    {
        public List<string> _msgIDList = new List<string>();

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, object>
            {
                ["a"] = _msgIDList
            };
        }
    }
}
