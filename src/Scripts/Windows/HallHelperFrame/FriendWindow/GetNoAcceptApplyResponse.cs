/*
 * Reads the flag from key "a" as an int into _state with 0 as fallback, so a missing value reads
 * as the accept state.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 是否拒绝所有好友申请 get_friend_refuse_status：1拒绝 0接受
    public class GetNoAcceptApplyResponse : ApiParameter
    {
        public int _state { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _state = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }
    }
}
