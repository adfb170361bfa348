/*
 * Builds a two-field request: the blind under "a" and the current room id under "b", both as
 * strings. An untouched instance sends "0" and "".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 换盲注场
    /// </summary>
    public class AKApplyChangedRoom : ApiParameter
    {
        public long _roomBlind = 0;
        public string _currentRoomID = "";

        public AKApplyChangedRoom()
        {
            this._roomBlind = 0;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = this._roomBlind.ToString();
            param["b"] = (this._currentRoomID).ToString();

            return param;
        }
    }
}
