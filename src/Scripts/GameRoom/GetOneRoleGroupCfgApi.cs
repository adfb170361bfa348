/*
 * Holds the detail reply for one role group: levels, experience, stars, skills, material counts,
 * member roles, ownership and unlock price. FromDictionary fills every field from short keys, and
 * the upgrade-star material fields are nested under "j". The Get properties turn the raw integers
 * into enums or flags for callers. group_id is the only field that is not read back from the
 * reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    // get_one_role_group：单个角色组(组内角色、等级星级、技能、升级升星材料、解锁价格)
    public class GetOneRoleGroupCfgApi : ApiParameter
    {
        /// <summary>
        /// The values follow btn_state as sent; GetRolePropertyBtnState casts without checking, so
        /// a value such as 7 gives an unnamed enum value rather than an error.
        /// </summary>
        public enum EM_RolePropertyBtnState
        {
            MaxLevel = 0,       //满级, 按钮置灰
            AddLevel = 1,       //升级
            AddStar = 2,        //升星
            CommonSoon = 3,     //即将上线
            Unlock = 4,         //需要解锁(客户端按角色判断)
        }

        /// <summary>
        /// 角色组ID(请求时填入)
        /// </summary>
        public string group_id = "";

        /// <summary>
        /// Filled from keys "a" to "f" in this order: current and max level, current and max
        /// experience, current and max stars.
        /// </summary>
        public int cur_level = 0;
        public int max_level = 0;
        public int cur_exp = 0;
        public int max_exp = 0;
        public int cur_star = 0;
        public int max_star = 0;

        /// <summary>
        /// 拥有的升级材料数
        /// </summary>
        public int own_add_level_mat_num = 0;

        /// <summary>
        /// 按钮状态 见EM_RolePropertyBtnState
        /// </summary>
        public int btn_state = 0;

        /// <summary>
        /// 技能配置, using_skill为正在使用的技能索引
        /// </summary>
        public List<RoleSkillCfgApi> listSkillCfg = new List<RoleSkillCfgApi>();
        public int using_skill = 0;

        /// <summary>
        /// 升星材料
        /// </summary>
        public string mat_name = "";
        public string mat_url = "";
        public int add_star_need_num = 0;
        public int own_add_star_mat_num = 0;

        /// <summary>
        /// 组内角色
        /// </summary>
        public List<RoleCfgApi> listRoleCfg = new List<RoleCfgApi>();

        /// <summary>
        /// Filled from keys "m", "n" and "o"; of these three, only group_UsingState is interpreted
        /// in this class, by GetIsUsing.
        /// </summary>
        public int group_haveState = 0;
        public int group_UsingState = 0;
        public int group_NewsState = 0;

        /// <summary>
        /// 解锁货币类型及数量
        /// </summary>
        public int currency_type = 0;
        public int currency_num = 0;

        /// <summary>
        /// 快速补足材料时, 每点经验/每个升星材料折合的筹码
        /// </summary>
        public float upgrade_level_factor = 0f;
        public float upgrade_star_factor = 0f;

        public EM_RolePropertyBtnState GetRolePropertyBtnState
        {
            get
            {
                return (EM_RolePropertyBtnState)btn_state;
            }
        }

        public bool GetIsUsing
        {
            get
            {
                // Any value other than 1, including 0 or 2, reads as not in use.
                return group_UsingState == 1;
            }
        }

        public EM_CurrencyType GetUnlockCurrencyType
        {
            get
            {
                // This is a plain cast like the button state, so an unknown currency code passes
                // through unchecked.
                return (EM_CurrencyType)currency_type;
            }
        }

        /// <summary>
        /// Both factor getters return the parsed floats unchanged, with no rounding or scaling.
        /// </summary>
        public float GetUpgradeLevelCurrencyFactor
        {
            get
            {
                return upgrade_level_factor;
            }
        }

        public float GetUpgradeStarFactor
        {
            get
            {
                return upgrade_star_factor;
            }
        }

        /// <summary>
        /// Returns false only for a null dictionary. Otherwise each key is tried in turn: a missing
        /// or unreadable key is logged and parsing moves on, and the result is still true even if
        /// every key failed, so a partial reply also returns true.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            // The key variable is reused for each field so the error log names the exact key that
            // failed; for example, a missing button state logs "... - h".
            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_level))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_level))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_exp))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_exp))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out cur_star))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "f";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out max_star))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "g";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out own_add_level_mat_num))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "h";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out btn_state))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "i";
            // The list is cleared first, so parsing the same object twice replaces the skills
            // instead of appending a second copy.
            listSkillCfg.Clear();
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, listSkillCfg))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }

            //升星材料
            key = "j";
            // A missing "j", or a "j" that is not a nested dictionary, is skipped without a log
            // and leaves the four star-material fields with the values they already held.
            if (dict.Contains(key))
            {
                IDictionary mat = dict[key] as IDictionary;
                if (mat != null)
                {
                    // Inside "j" the letters start again at "a", so these keys belong to the
                    // nested dictionary; their failures are logged with a "j." prefix to tell them
                    // apart from top-level keys.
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
                    key = "d";
                    if (!ApiParamHelper.GetIntFromIDict(mat, key, out own_add_star_mat_num))
                    {
                        Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - j.{0}", key);
                    }
                }
            }

            key = "k";
            // The role list is cleared the same way as the skills list, so members from an earlier
            // parse never remain.
            listRoleCfg.Clear();
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, listRoleCfg))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            // The index of the skill in use comes under "l", after the role list, not next to the
            // skills under "i".
            key = "l";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out using_skill))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "m";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out group_haveState))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "n";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out group_UsingState))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "o";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out group_NewsState))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "p";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out currency_type))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "q";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out currency_num))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            // Key "r" holds the per-experience factor and "s" holds the per-star-material factor;
            // both are read as floats rather than ints.
            key = "r";
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out upgrade_level_factor))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            key = "s";
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out upgrade_star_factor))
            {
                Debug.LogErrorFormat("GetOneRoleGroupCfgApi - FromDictionary - {0}", key);
            }
            return true;
        }
    }
}
