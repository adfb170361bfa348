/*
 * Parses a new-message reply into three string lists: key "a" into new role ids, "b" into avatar
 * ids and "c" into upgraded role ids, each passed to the helper to fill. A null dictionary is
 * logged and returns false before any list is touched. A failed key is logged, the remaining keys
 * are still read, and the result is true. The keys match the letters RequestCheckRoleMsg writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 消息列表
    /// </summary>
    public class HaveNewMsgApi : ApiParameter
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

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                Debug.LogErrorFormat("HaveNewMsgApi - IDictionary is null");
                return false;
            }
            string key = "a";
            if (!ApiParamHelper.TryGetStringListFromIDict(dict, key, v_ListNewRoleID))
            {
                Debug.LogErrorFormat("HaveNewMsgApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.TryGetStringListFromIDict(dict, key, v_ListAvatarID))
            {
                Debug.LogErrorFormat("HaveNewMsgApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.TryGetStringListFromIDict(dict, key, v_ListUpgradeRoleID))
            {
                Debug.LogErrorFormat("HaveNewMsgApi - FromDictionary - {0}", key);
            }
            return true;
        }
    }
}
