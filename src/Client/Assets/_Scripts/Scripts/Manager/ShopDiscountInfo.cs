/*
 * Reads the hall shop bonus percentage from key "a" as raw text, "0" when absent; it is kept as a
 * string and never parsed to a number here.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 大厅商城优惠 goods_hall_offer：加赠百分比
    public class ShopDiscountInfo : ApiParameter
    {
        public string _discount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _discount = ApiParamHelper.GetStringFromIDict(dict, "a", "0");
            return true;
        }
    }
}
