/*
 * Parses the pending friend-request list. FromDictionary clears _requestList first and treats a
 * response without key "a" as a valid empty list, returning true rather than false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 好友申请列表 pending_friend_list
    public class FriendApplyList : ApiParameter
    {
        public List<FriendApplyInfo> _requestList = new List<FriendApplyInfo>();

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
