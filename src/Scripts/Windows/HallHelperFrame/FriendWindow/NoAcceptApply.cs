/*
 * Sends the refuse-all flag as text under key "a". The read side, GetNoAcceptApplyResponse, parses
 * it back as an int.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 拒绝所有好友申请 "1"开 "0"关 set_friend_refuse_status
    public class NoAcceptApply : ApiParameter
    {
        public string _status { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _status
            };
        }
    }
}
