/*
 * Sends the room's small blind as the only parameter, under "a", as a decimal string. A new
 * instance sends "0" until the field is set.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 请求：房间盲注决赛      bOnlyApplyMatch=true
    /// </summary>
    public class AKApplyBlindMatch : ApiParameter
    {
        public long _roomSmallBlind = 0;

        public AKApplyBlindMatch()
        {
            this._roomSmallBlind = 0;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = _roomSmallBlind.ToString();

            return param;
        }
    }
}
