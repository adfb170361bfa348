/*
 * Parses one gashapon machine: id, payment currency, single and ten-spin prices, free-spin state
 * and timers, minimum reward and level. Key "a" is required; other missing fields take the
 * helper's defaults, with currency falling back to chip.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 一台扭蛋机 (gashapon_info)
    public class NiudanInfo : ApiParameter
    {
        /// <summary>
        /// Values match the numeric codes read from "b"; an unknown number still casts without
        /// error.
        /// </summary>
        public enum MoneyType
        {
            chip = 1,
            diamond = 2,
        }

        public string _niudanId { get; set; }
        public MoneyType _moneyType { get; set; }
        public long _oncePrice { get; set; }
        public long _tenPrice { get; set; }
        public bool _isFree { get; set; }         // 现在可免费扭一次
        public int _freeLeftCount { get; set; }   // 剩余免费次数
        public int _freeTime { get; set; }        // 距下次免费的秒数
        public int _intervalTime { get; set; }    // 免费间隔秒数
        public long _rewardMinCount { get; set; } // 最少奖励
        public NiudanLevel _level { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // Without "a" there is no machine id, so the entry is rejected.
            if (dict == null || dict.Contains("a") == false)
            {
                return false;
            }

            _niudanId = ApiParamHelper.GetStringFromIDict(dict, "a");
            _moneyType = (MoneyType)ApiParamHelper.GetIntFromIDict(dict, "b", (int)MoneyType.chip);
            _oncePrice = ApiParamHelper.GetInt64FromIDict(dict, "c");
            _tenPrice = ApiParamHelper.GetInt64FromIDict(dict, "d");
            // Only exactly "1" means a free spin is available now.
            _isFree = ApiParamHelper.GetStringFromIDict(dict, "e") == "1";
            _freeLeftCount = ApiParamHelper.GetIntFromIDict(dict, "f");
            _freeTime = ApiParamHelper.GetIntFromIDict(dict, "g");
            _intervalTime = ApiParamHelper.GetIntFromIDict(dict, "h");
            _rewardMinCount = ApiParamHelper.GetInt64FromIDict(dict, "i");
            // 等级缺省时按扭蛋机id
            int id = 0;
            // Example: id "2" with no "j" gives Intermediate. A non-numeric id leaves 0, which
            // matches no NiudanLevel member but still casts.
            int.TryParse(_niudanId, out id);
            _level = (NiudanLevel)ApiParamHelper.GetIntFromIDict(dict, "j", id);
            return true;
        }
    }
}
