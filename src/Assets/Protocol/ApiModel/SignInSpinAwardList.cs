/*
 * Parses a bare list, not a dictionary, into the award list. The list is cleared first, so
 * reparsing replaces earlier awards, and success depends on TryGetList.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 签到转盘的奖项列表
    public class SignInSpinAwardList : ApiParameter
    {
        public List<SignInSpinAward> _awardsList = new List<SignInSpinAward>();

        public override bool FromList(IList list)
        {
            if (list == null)
            {
                return false;
            }
            _awardsList.Clear();
            return ApiParamHelper.TryGetList(list, _awardsList);
        }
    }
}
