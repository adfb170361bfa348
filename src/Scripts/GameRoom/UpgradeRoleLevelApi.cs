/*
 * Two response models for role growth parse the same base layout. Keys "a" to "h" give level,
 * maximum level, experience, maximum experience, star, maximum star, a material count and the
 * button state, and "i" gives the skill description list. UpgradeRoleLevelApi also reads a nested
 * dictionary under "j", but only when the button state is 2, to get one material's name, picture
 * and a star count. Both log each unreadable key and keep going, return false only for a null
 * dictionary, and never fill group_id from the response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 角色升级
    /// </summary>
    public class UpgradeRoleLevelApi : ApiParameter
    {
        /// <summary>
        /// 角色组按ID
        /// </summary>
        public string group_id = "";

        /// <summary>
        /// 当前角色等级
        /// </summary>
        public int cur_level;
        /// <summary>
        /// 当前角色最大等级
        /// </summary>
        public int max_level = 0;
        /// <summary>
        /// 当前最大等级的经验
        /// </summary>
        public int cur_exp = 0;
        /// <summary>
        /// 总经验
        /// </summary>
        public int max_exp = 0;
        /// <summary>
        /// 当前星级
        /// </summary>
        public int cur_star = 0;
        /// <summary>
        /// 最大星级
        /// </summary>
        public int max_star = 0;
        /// <summary>
        /// 拥有的升级材料数
        /// </summary>
        public int own_mat_num = 0;
        /// <summary>
        /// 升级按钮的状态
        /// 0 显示灰色，点击无反应
        /// 1 显示绿色，点击进入角色升级
        /// 2 显示橙色，点击提示（如果是合成升星地方）
        /// </summary>
        public int btn_state = 0;

        /// <summary>
        /// 升级的技能描述
        /// </summary>
        public List<RoleSkillDescApi> list_role_skill_desc = new List<RoleSkillDescApi>();

        /// <summary>
        /// 升星所需材料时的其中一个材料的名字
        /// </summary>
        public string mat_name = "";

        /// <summary>
        /// 升星所需材料时的其中一个材料的图片
        /// </summary>
        public string mat_url = "";

        /// <summary>
        /// 升星相加的数值
        /// </summary>
        public int add_star_need_num;

        /// <summary>
        /// The order of reads matters: btn_state (key "h") must be parsed before the check that
        /// decides whether "j" is looked at. On a reused object, the fields taken from "j" keep
        /// their earlier values when the state is not 2.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            // Null input returns false before any field is written.
            if (dict == null) return false;
            string key = "a";
            // Every int field here is passed as out, so the helper writes it even when the key
            // fails; the log line is the only sign of the failure.
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_level))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_level))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_exp))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_exp))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_star))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "f";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_star))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "g";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out own_mat_num))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "h";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out btn_state))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }
            key = "i";
            // The list object is handed to the helper to fill. The helper's return value only
            // decides whether an error is logged.
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, list_role_skill_desc))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", key);
            }

            //按钮当状态==2时
            if (btn_state == 2)
            {
                // For example, with btn_state 2 and "j" holding {a: name, b: url, c: 3}, mat_name,
                // mat_url and add_star_need_num become that name, that url and 3. With btn_state 0
                // or 1, "j" is ignored even when present.
                key = "j";
                // A missing "j" is skipped silently with no log, unlike the top-level keys.
                if (dict.Contains(key))
                {
                    // The as-cast gives null for any value that is not a dictionary, and that case
                    // is also skipped silently.
                    IDictionary mat = dict[key] as IDictionary;
                    if (mat != null)
                    {
                        // The key variable is reused here for the nested dictionary's own keys "a"
                        // to "c". The log lines put "j." before them so they cannot be confused
                        // with the top-level keys of the same letters.
                        key = "a";
                        if (!ApiParamHelper.GetStringFromIDict(mat, key, out mat_name))
                        {
                            Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - j.{0}", key);
                        }

                        key = "b";
                        if (!ApiParamHelper.GetStringFromIDict(mat, key, out mat_url))
                        {
                            Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - j.{0}", key);
                        }

                        key = "c";
                        if (!ApiParamHelper.GetIntFromIDict(mat, key, out add_star_need_num))
                        {
                            Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - j.{0}", key);
                        }

                    }
                }
                
            }
            // Returns true whenever the dictionary is non-null, however many keys failed.
            return true;
        }
    }
    //升级角色星级
    public class UpgradeRoleStarApi : ApiParameter
    {
        /// <summary>
        /// 角色组按ID
        /// </summary>
        public string group_id = "";

        /// <summary>
        /// 当前角色等级
        /// </summary>
        public int cur_level;
        /// <summary>
        /// 当前角色最大等级
        /// </summary>
        public int max_level = 0;
        /// <summary>
        /// 当前最大等级的经验
        /// </summary>
        public int cur_exp = 0;
        /// <summary>
        /// 总经验
        /// </summary>
        public int max_exp = 0;
        /// <summary>
        /// 当前星级
        /// </summary>
        public int cur_star = 0;
        /// <summary>
        /// 最大星级
        /// </summary>
        public int max_star = 0;
        /// <summary>
        /// 拥有的升级材料数
        /// </summary>
        public int own_add_level_mat_num = 0;
        /// <summary>
        /// 升级按钮的状态
        /// 0 显示灰色，点击无反应
        /// 1 显示绿色，点击进入角色升级
        /// 2 显示橙色，点击提示（如果是合成升星地方）
        /// </summary>
        public int btn_state = 0;

        /// <summary>
        /// 升级的技能描述
        /// </summary>
        public List<RoleSkillDescApi> list_role_skill_desc = new List<RoleSkillDescApi>();

        /// <summary>
        /// Performs the same reads as UpgradeRoleLevelApi.FromDictionary for "a" through "i",
        /// except that "g" goes into own_add_level_mat_num. There is no nested "j" block, so
        /// btn_state here affects no other parsing.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_level))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_level))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_exp))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_exp))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_star))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "f";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_star))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "g";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out own_add_level_mat_num))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "h";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out btn_state))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
            key = "i";
            // A failed skill list is logged but, like every other key, does not change the true
            // result.
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, list_role_skill_desc))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleStarApi - FromDictionary - {0}", key);
            }
 
            return true;
        }
    }
}
