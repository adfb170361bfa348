/*
 * Parses the record-page reply into one reused list. GetList hands out that same list, so callers
 * see it cleared and refilled on each parse.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 个人信息战绩页 get_user_base_outcome_info
    public class PersonalGameRecordDictApi : ApiParameter
    {
        private List<PersonalGameRecordInfo> _list = new List<PersonalGameRecordInfo>();

        public List<PersonalGameRecordInfo> GetList
        {
            get { return _list; }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _list.Clear();
            // A reply without key a is a valid empty result, not an error.
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _list);
        }
    }
}
