/*
 * Builds the level-up request, with group_id under "a" and the chosen materials under "b" as a
 * list of string dictionaries, one per material. Null items are dropped, as are items whose
 * ToDictionary result is not a Dictionary<string, string>. So "b" can be shorter than mat_list, or
 * an empty list, but it is always present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //升级角色等级
    public class UpgradeRoleLevelApiParam : ApiParameter
    {
        /// <summary>
        /// 角色组按ID
        /// </summary>
        public string group_id = "";

        /// <summary>
        /// 使用素材
        /// </summary>
        public List<MatInfoApi> mat_list = new List<MatInfoApi>();

        public override IDictionary ToDictionary()
        {
            IDictionary data = new Dictionary<string, object>();
            data["a"] = group_id;
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            foreach (var item in mat_list)
            {
                if (item != null)
                {
                    Dictionary<string, string> matInfo = item.ToDictionary() as Dictionary<string, string>;
                    if (matInfo != null)
                    {
                        list.Add(matInfo);
                    }
                }
            }
            data["b"] = list;
            return data;
        }
    }
}
