/*
 * Reads the result of a diamond exchange, taking the chip count from key "a" as a long. Only a
 * null dictionary makes FromDictionary return false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class DiamondsExchangeCoinsResponse : ApiParameter
    {
        // 兑换得到的筹码数
        public long _ChipsChangeCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _ChipsChangeCount = ApiParamHelper.GetInt64FromIDict(dict, "a");
            return true;
        }
    }
}
