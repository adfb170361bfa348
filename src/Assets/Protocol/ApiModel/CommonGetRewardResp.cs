/*
 * Reads a reward result from keys "a" to "c", and only a null dictionary fails. IsExist is true
 * only when "b" is exactly 1, so 0 and 2 both read as not owned.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 获得角色类奖励的结果：已拥有时折成金币
    public class CommonGetRewardResp : ApiParameter
    {
        public string RewardType = "";      // 非空表示已折算
        public bool IsExist = false;        // 角色是否已拥有
        public string DiscountPrice = "";   // 折算的金币

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            RewardType = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            IsExist = ApiParamHelper.GetIntFromIDict(dict, "b", 0) == 1;
            DiscountPrice = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            return true;
        }
    }
}
