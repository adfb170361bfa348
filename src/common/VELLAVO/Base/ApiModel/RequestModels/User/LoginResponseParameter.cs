/*
 * Response model for login that fills its properties from a dictionary with one-letter keys.
 * String properties take the stored value, or "" when the key is missing or its value is not a
 * string. Flag properties are true only when their key holds exactly the string "1", so "true", a
 * numeric 1 or a missing key all read as false. The parse fails only for a null dictionary;
 * missing keys never make it return false.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    public class LoginResponseParameter : ApiParameter
    {
        public string _userToken
        {
            get;
            set;
        }

        public bool _isNewRegister
        {
            get;
            set;
        }

        public string _userID
        {
            get;
            set;
        }

        public bool _isNeedUpgradeFbFriend
        {
            get;
            set;
        }

        public bool _isNeedLoadRecall
        {
            get;
            set;
        }

        public bool _gameLogicSwitch
        {
            get;
            set;
        }

        public bool _fpsSwitch
        {
            get;
            set;
        }

        public string _forbiddenReason
        {
            get;
            set;
        }

        public string _forbiddenTime
        {
            get;
            set;
        }

        public string _lastestVersion
        {
            get;
            set;
        }

        public string _updateContent
        {
            get;
            set;
        }

        public string _stopServingContent
        {
            get;
            set;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userToken = ApiParamHelper.GetStringFromIDict(dict, "k", "");
            // GetStringFromIDict returns either the "" default or a value already confirmed to be
            // a string, so Equals here cannot throw a NullReferenceException.
            _isNewRegister = ApiParamHelper.GetStringFromIDict(dict, "n", "").Equals("1");
            _userID = ApiParamHelper.GetStringFromIDict(dict, "u", "");
            _isNeedUpgradeFbFriend = ApiParamHelper.GetStringFromIDict(dict, "a", "").Equals("1");
            _isNeedLoadRecall = ApiParamHelper.GetStringFromIDict(dict, "b", "").Equals("1");
            _gameLogicSwitch = ApiParamHelper.GetStringFromIDict(dict, "d", "").Equals("1");
            _fpsSwitch = ApiParamHelper.GetStringFromIDict(dict, "e", "").Equals("1");
            _forbiddenReason = ApiParamHelper.GetStringFromIDict(dict, "r", "");
            // The forbidden time is kept as raw text, with no parsing.
            _forbiddenTime = ApiParamHelper.GetStringFromIDict(dict, "t", "");
            _lastestVersion = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _updateContent = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            _stopServingContent = ApiParamHelper.GetStringFromIDict(dict, "g", "");

            return true;
        }
    }
}
