/*
 * Parses the pending friend request count from key a. A missing key gives 0, and only a null
 * dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 pending_friend：待处理的好友申请数
    public class PendingFriend : ApiParameter
    {
        public int _waitPendingCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _waitPendingCount = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }
    }
}
