/*
 * Request payload for the level table. ToDictionary sends group_id under key "a" of a new string
 * dictionary, and sends the empty string when it is unset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 获取等级表 请求
    /// </summary>
    public class GetRoleLevelTableApiParam : ApiParameter
    {
        /// <summary>
        /// 角色组按ID
        /// </summary>
        public string group_id = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["a"] = group_id;
            return data;
        }
    }
}
