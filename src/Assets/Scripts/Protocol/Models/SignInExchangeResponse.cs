/*
 * Clears _exchangesList, fills it with SignInExchangeCell entries from key "a", and returns the
 * result of that fill. A null dictionary returns false and leaves the list unchanged.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 签到兑换商品列表 get_signin_goods
    public class SignInExchangeResponse : ApiParameter
    {
        public List<SignInExchangeCell> _exchangesList = new List<SignInExchangeCell>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _exchangesList.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _exchangesList);
        }
    }
}
