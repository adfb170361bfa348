/*
 * Sends one message id under key "a" for deletion. The value is passed as it is, null included.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 要删除的消息id del_user_msg
    public class UserMsgID : ApiParameter
    {
        public string _msgID { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _msgID
            };
        }
    }
}
