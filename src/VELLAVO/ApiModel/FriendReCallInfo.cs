/*
 * Parses one recallable friend's entry from a server dictionary into settable properties.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 可召回的一个好友 get_recall_friend_list
    public class FriendReCallInfo : ApiParameter
    {
        public string _userId { get; set; }
        public string _name { get; set; }
        public int _sex { get; set; }               // 0女 1男
        public string _headUrl { get; set; }
        public int _reCallState { get; set; }       // FriendReCallState

        /// <summary>
        /// Returns false only for a null dictionary. Missing ints default to 0, which per the field
        /// notes means female and FriendReCallState.Recall; the recall state is read from key "f",
        /// not "e".
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _name = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _sex = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _headUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _reCallState = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            return true;
        }
    }
}
