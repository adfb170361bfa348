/*
 * Carries a game id in both directions under key "g". A null or empty id is sent as "", and
 * parsing returns false only for a null dictionary.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class GameID : ApiParameter
    {
        public string _gameID = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["g"] = (string.IsNullOrEmpty(_gameID) ? "" : _gameID);

            return param;
        }


        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _gameID = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            return true;
        }
    }
}
