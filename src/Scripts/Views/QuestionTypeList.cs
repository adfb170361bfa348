/*
 * Holds a parsed list of feedback categories. FromDictionary empties m_list before filling it from
 * key "a", so a reused instance does not keep entries from an earlier response.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 反馈的问题分类列表 get_question_type
    public class QuestionTypeList : ApiParameter
    {
        public List<QuestionTypeInfo> m_list = new List<QuestionTypeInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_list.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "a", m_list);
        }
    }
}
