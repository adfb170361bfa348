/*
 * Fills _requestList with recallable friends from key "a". Clearing happens before the key check,
 * so a response without "a" still empties any earlier list and reports success.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 可召回的好友列表 get_recall_friend_list
    public class FriendReCallList : ApiParameter
    {
        public List<FriendReCallInfo> _requestList = new List<FriendReCallInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _requestList.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _requestList);
        }
    }
}
