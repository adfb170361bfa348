/*
 * Maps one feedback question category between the server's short-keyed dictionary and two string
 * fields. FromDictionary reads the id from "a" and the text from "b", each with "" as fallback.
 * ToDictionary sends only the id back, under "a".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 反馈的问题分类
    public class QuestionTypeInfo : ApiParameter
    {
        public string m_typeId = "";
        public string m_content = "";

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_typeId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            m_content = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            return true;
        }

        // get_question_list 按分类取常见问题
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = m_typeId;
            return dict;
        }
    }
}
