/*
 * Sends the field _cueRoomBlind as the only parameter, under "a". An unset instance sends an empty
 * string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 当前所在房间ID
    /// </summary>
    public class CurRoomID : ApiParameter
    {
        public string _cueRoomBlind = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = _cueRoomBlind;

            return param;
        }
    }
}
