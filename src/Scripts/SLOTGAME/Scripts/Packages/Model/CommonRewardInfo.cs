/*
 * A reward entry that is read from and written to a dictionary using the same keys "a" to "i".
 * FromDictionary reads each field as a string or a number with an empty or zero default, and
 * ToDictionary writes every field as a string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 通用奖励项(奖励弹窗、宝箱、消息附件)
    public class CommonRewardInfo : ApiParameter
    {
        public string m_type = "";      // 奖励类型 "1"金币 ...
        public long count = 0;
        public string m_url = "";
        public string m_imgId = "";
        public string m_desc = "";
        public int m_matLevel = 0;
        public int roleCardType = 0;
        public int roleCardTime = 0;
        public int roleCardRound = 0;

        /// <summary>
        /// Returns false only for a null dictionary; otherwise every field is reassigned, so
        /// nothing from an earlier parse remains.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_type = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            count = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            m_url = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            m_imgId = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            m_desc = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            m_matLevel = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            roleCardType = ApiParamHelper.GetIntFromIDict(dict, "g", 0);
            roleCardTime = ApiParamHelper.GetIntFromIDict(dict, "h", 0);
            roleCardRound = ApiParamHelper.GetIntFromIDict(dict, "i", 0);
            return true;
        }

        public override IDictionary ToDictionary()
        {
            // All values are written as strings to fit the Dictionary<string, string>; for
            // example, count 1500 becomes "1500" and m_matLevel 0 becomes "0".
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = m_type;
            dict["b"] = count.ToString();
            dict["c"] = m_url;
            dict["d"] = m_imgId;
            dict["e"] = m_desc;
            dict["f"] = m_matLevel.ToString();
            dict["g"] = roleCardType.ToString();
            dict["h"] = roleCardTime.ToString();
            dict["i"] = roleCardRound.ToString();
            return dict;
        }
    }
}
