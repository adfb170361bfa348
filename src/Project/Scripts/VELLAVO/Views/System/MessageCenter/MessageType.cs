/*
 * Sends the message type under key "a". A null _type is passed on as null rather than as an empty
 * string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 消息类型 "0"系统 "1"奖励 get_sys_message_new / del_all_msg
    public class MessageType : ApiParameter
    {
        public string _type { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _type
            };
        }
    }
}
