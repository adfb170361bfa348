/*
 * Holds the player's own profile: id, name, sex, avatar, chip and diamond counts, level data,
 * signature, address, guide progress and novice award state. FromDictionary fills these from keys
 * "a" through "k" and hands the nested level block under "g" to UserLevelInfo. Parsing succeeds
 * only when a non-empty user id was read.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 自己的基本信息 self_base_info
    public class UserBaseInfo : ApiParameter
    {
        public string _userID { get; set; }
        public string _name { get; set; }
        public string _sex { get; set; }            // "0"男 "1"女
        public string _headUrl { get; set; }
        public long _chipsCount { get; set; }
        public long _diamondsCount { get; set; }
        public UserLevelInfo _levelInfo { get; set; }
        public string _customSign { get; set; }
        public string _address { get; set; }
        public int _guideState { get; set; }        // 新手引导进度
        public int _noviceAward { get; set; }       // 新手奖励是否已领取

        /// <summary>
        /// Non-null defaults let views read every string field and the level object before any
        /// parse has happened.
        /// </summary>
        public UserBaseInfo()
        {
            _userID = "";
            _name = "";
            _sex = "0";
            _headUrl = "";
            _customSign = "";
            _address = "";
            _levelInfo = new UserLevelInfo();
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _name = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _sex = ApiParamHelper.GetStringFromIDict(dict, "c", "0");
            _headUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _chipsCount = ApiParamHelper.GetInt64FromIDict(dict, "e", 0);
            _diamondsCount = ApiParamHelper.GetInt64FromIDict(dict, "f", 0);
            // A fresh level object is made on every parse, so an absent "g" resets the level to
            // "1" with zero exp.
            _levelInfo = new UserLevelInfo();
            // If "g" is present but is not a dictionary, or fails to parse, the method returns
            // early: fields "a" to "f" are already overwritten, while "h" to "k" keep their
            // earlier values.
            if (dict.Contains("g") && !_levelInfo.FromDictionary(dict["g"] as IDictionary))
            {
                return false;
            }
            _customSign = ApiParamHelper.GetStringFromIDict(dict, "h", "");
            _address = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            _guideState = ApiParamHelper.GetIntFromIDict(dict, "j", 0);
            _noviceAward = ApiParamHelper.GetIntFromIDict(dict, "k", 0);
            // An empty or missing id fails the whole parse, even though every field has already
            // been assigned by this point.
            return !string.IsNullOrEmpty(_userID);
        }
    }
}
