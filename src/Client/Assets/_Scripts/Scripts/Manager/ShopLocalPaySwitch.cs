/*
 * Parses the local payment switch: key "a" equal to exactly "1" opens it, and any other or missing
 * value keeps it closed. IsOpenLocalPay reports the stored result.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 本地支付开关 is_open_self_pay
    public class ShopLocalPaySwitch : ApiParameter
    {
        private bool _isOpen;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _isOpen = ApiParamHelper.GetStringFromIDict(dict, "a", "0").Equals("1");
            return true;
        }

        public bool IsOpenLocalPay()
        {
            return _isOpen;
        }
    }
}
