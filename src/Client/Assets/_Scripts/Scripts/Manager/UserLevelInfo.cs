/*
 * Keeps level, current exp and max exp as strings read from keys "a", "b" and "c". Both the
 * constructor and missing keys give level "1" with "0" exp, so an unparsed instance still shows
 * level one.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 玩家等级和经验
    public class UserLevelInfo : ApiParameter
    {
        public string _level { get; set; }
        public string _exp { get; set; }
        public string _maxexp { get; set; }

        public UserLevelInfo()
        {
            _level = "1";
            _exp = "0";
            _maxexp = "0";
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _level = ApiParamHelper.GetStringFromIDict(dict, "a", "1");
            _exp = ApiParamHelper.GetStringFromIDict(dict, "b", "0");
            _maxexp = ApiParamHelper.GetStringFromIDict(dict, "c", "0");
            return true;
        }
    }
}
