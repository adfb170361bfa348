/*
 * Reads the kick-out push. The integer under key "a" becomes _accountType and defaults to 0 when
 * absent; only a null dictionary reports failure.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 kickout：账号被踢下线(1 FB账号在别处登录, 401 登录失效)
    public class FbAccountKickOut : ApiParameter
    {
        public int _accountType { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _accountType = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }
    }
}
