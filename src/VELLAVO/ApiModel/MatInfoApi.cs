/*
 * Holds one material entry and works in both directions. FromDictionary reads id, count and type
 * marker from keys "a" to "c", logging unreadable keys and still returning true. ToDictionary
 * writes only id and count. The level-up request builds its material list from this ToDictionary,
 * so same_mat_type is never sent on that path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 手牌上的素材信息
    /// </summary>
    public class MatInfoApi : ApiParameter
    {
        public string mat_id;
        public int mat_num;
        /// <summary>
        /// 同类型素材的ID，制作筹码时候传参用
        /// </summary>
        public string same_mat_type;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            string key = "a";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out mat_id))
            {
                Debug.LogErrorFormat("MatInfoListApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out mat_num))
            {
                Debug.LogErrorFormat("MatInfoListApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out same_mat_type))
            {
                Debug.LogErrorFormat("MatInfoListApi - FromDictionary - {0}", key);
            }

            return true;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["a"] = mat_id;
            // The count is sent as text, so 3 becomes "3". mat_id has no initializer, so an id
            // that was never set goes out as a null value.
            data["b"] = mat_num.ToString();
            return data;
        }
    }
}
