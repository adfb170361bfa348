/*
 * Parses the reward list returned for a redeemed code into m_infolist.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 兑换码兑换到的奖励 use_cdkey
    public class CDKeyRewardList : ApiParameter
    {
        public List<CommonRewardInfo> m_infolist = new List<CommonRewardInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // Cleared first so a reused instance never keeps rewards from an earlier parse; a
            // missing "a" key then gives an empty list and success.
            m_infolist.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", m_infolist);
        }
    }
}
