/*
 * Reads the auto-login reply, taking the user token from key k and the user id from key u.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    public class AutoLoginResponseParameter : ApiParameter
    {
        public string _userToken { get; set; }

        public string _userID { get; set; }
        public override bool FromDictionary(IDictionary dict)
        {
            // Both keys must exist and hold strings; otherwise the method returns false and keeps
            // the earlier values.
            if(dict.Contains("k") == false || dict["k"] is string == false
                || dict.Contains("u") == false || dict["u"] is string == false)
            {
                return false;
            }

            _userToken = dict["k"] as string;
            _userID = dict["u"] as string;
            return true;
        }
    }
}
