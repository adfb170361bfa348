/*
 * Builds the check-message request from three string lists under keys "a", "b" and "c", the same
 * letters the new-message replies read. The dictionary holds references to the field lists rather
 * than copies, so changing a list after ToDictionary also changes what the dictionary holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 请求检查消息
    /// </summary>
    public class RequestCheckRoleMsg : ApiParameter
    {
        /// <summary>
        /// 新职业
        /// </summary>
        public List<string> v_ListNewRoleID = new List<string>();
        /// <summary>
        /// 新头像框
        /// </summary>
        public List<string> v_ListAvatarID = new List<string>();
        /// <summary>
        /// 职业升级
        /// </summary>
        public List<string> v_ListUpgradeRoleID = new List<string>();

        public override IDictionary ToDictionary()
        {
            Dictionary<string, List<string>> data = new Dictionary<string, List<string>>();
            data["a"] = v_ListNewRoleID;
            data["b"] = v_ListAvatarID;
            data["c"] = v_ListUpgradeRoleID;
            return data;
        }
    }
}
