/*
 * Reads the registration-reward response from single-letter keys into named fields, using defaults
 * for any key that is absent.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // get_reg_reward_info：注册奖励(连续几天的奖励、今天是第几天、奖励的角色)
    public class RegistRewardInfo : ApiParameter
    {
        public bool hasAward = false;
        public int awardToday = 0;
        public string role_id = "";
        public string role_name = "";
        public string role_desc = "";
        public string image_url = "";
        public List<CommonRewardInfo> m_awardInfoList = new List<CommonRewardInfo>();
        // 每天奖励的有效期，"0"为永久
        public List<string> m_validTimeList = new List<string>();

        /// <summary>
        /// Returns false only for a null dictionary. hasAward is true only when "a" is exactly 1,
        /// so 0 and 2 both give false. Both lists are cleared before filling, so parsing again
        /// replaces their contents instead of appending, and a list stays empty when "g" or "h" is
        /// missing.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            hasAward = ApiParamHelper.GetIntFromIDict(dict, "a", 0) == 1;
            awardToday = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            role_id = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            role_name = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            role_desc = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            image_url = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            m_awardInfoList.Clear();
            if (dict.Contains("g"))
            {
                ApiParamHelper.TryGetListFromIDict(dict, "g", m_awardInfoList);
            }
            m_validTimeList.Clear();
            if (dict.Contains("h"))
            {
                ApiParamHelper.TryGetStringListFromIDict(dict, "h", m_validTimeList);
            }
            return true;
        }
    }
}
