/*
 * Request payload that sends only group_id, under key "a" of a new string dictionary; this is the
 * same layout as the level table request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //升级角色星级
    public class UpgradeRoleStarApiParam : ApiParameter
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
