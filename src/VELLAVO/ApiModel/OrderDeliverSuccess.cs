/*
 * Parses the order-delivered push into the credited currency type, its amount and whether it was a
 * bankruptcy-pack order.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 order_deliver_sucess：订单发货成功
    public class OrderDeliverSuccess : ApiParameter
    {
        public MoneyType _type { get; set; }    // 到账的是金币还是钻石
        public long _count { get; set; }        // 到账数量
        private bool _isBankrupt;               // 是否是破产礼包订单

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _type = (MoneyType)ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _count = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            // True only when key "c" is exactly the string "1"; any other value or a missing key
            // gives false.
            _isBankrupt = ApiParamHelper.GetStringFromIDict(dict, "c", "0").Equals("1");
            return true;
        }

        public bool IsBankrupty()
        {
            return _isBankrupt;
        }
    }
}
