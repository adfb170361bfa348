/*
 * Turns server dictionaries with single-letter keys into client objects for role, skill, skin,
 * experience-card, fragment and upgrade-material configuration. It also builds the one-entry
 * request dictionaries used for material quick-add and skin lookup. Each FromDictionary override
 * reads one key at a time through ApiParamHelper, logs any key it cannot read, and keeps going, so
 * a partly filled object still returns true; the only false results come from the null-dictionary
 * guards. Nested payloads are handed to child objects: RoleSkinCfgApi fills a list of
 * OneSkinCfgApi, and RoleGrowthCfgApi fills RoleGrowthSkillCfg entries, which in turn fill
 * RoleGrouthStarDetailCfg entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 技能描述接口
    /// </summary>
    public class RoleSkillDescApi : ApiParameter {
        /// <summary>
        /// 当前技能描述
        /// </summary>
        public string cur_skill_desc = "";
        /// <summary>
        /// 下一级技能描述
        /// </summary>
        public string next_skill_desc = "";
        /// <summary>
        /// Structured detail for the current level, filled from key "c" by FromObject. The field
        /// starts as a new instance, so it is never null, even when the payload omits "c".
        /// </summary>
        public AkSkillDescDetailApi v_CurSkillDesc = new AkSkillDescDetailApi();
        public AkSkillDescDetailApi v_NextSkillDesc = new AkSkillDescDetailApi();

        /// <summary>
        /// Reads the two description strings from "a" and "b", then the optional nested details
        /// from "c" and "d". A string that cannot be read is logged as an error. A nested key that
        /// is absent is skipped without a log; one that is present but fails FromObject is logged
        /// to the "AKGameApi" filter. The result is true in every case, so callers cannot use it to
        /// detect missing fields.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            String _key = "a";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out cur_skill_desc, ""))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", _key);
            }

            _key = "b";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out next_skill_desc, ""))
            {
                Debug.LogErrorFormat("RequestUpgradeRoleLevelApi - FromDictionary - {0}", _key);
            }

            _key = "c";
            // When the key is absent, FromObject is never called and the detail object keeps its
            // freshly constructed state.
            if (dict.Contains (_key))
            {
                if (!v_CurSkillDesc.FromObject (dict [_key]))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("RequestUpgradeRoleLevelApi - FromDictionary - {0}", _key));
                }
            }
            
            _key = "d";
            if (dict.Contains (_key))
            {
                if (!v_NextSkillDesc.FromObject (dict [_key]))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("RequestUpgradeRoleLevelApi - FromDictionary - {0}", _key));
                }
            }
            // Reached whatever the lookups above reported; failures have only been logged.
            return true;
        }
    }

    /// <summary>
    /// 技能配置
    /// </summary>
    public class RoleSkillCfgApi : ApiParameter {
        /// <summary>
        /// Skill ids are kept as string constants, matching the string type that skill_id is parsed
        /// into from key "e".
        /// </summary>
        public class EM_SkillIdType {
            public const string CommonSoon = "10060000";
        }
        /// <summary>
        /// 当前技能描述
        /// </summary>
        public string cur_skill_desc;
        /// <summary>
        /// 下一级技能描述
        /// </summary>
        public string next_skill_desc;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string skill_icon_url;
        /// <summary>
        /// 技能名称
        /// </summary>
        public string skill_name;
        /// <summary>
        /// 技能id
        /// </summary>
        public string skill_id;
        public AkSkillDescDetailApi v_CurLvSkillDescDetail = new AkSkillDescDetailApi();
        public AkSkillDescDetailApi v_NextLvSkillDescDetail = new AkSkillDescDetailApi();
        /// <summary>
        /// Reads five strings from keys "a" to "e", then the optional nested current-level ("f")
        /// and next-level ("g") details. The string fields have no initializer, but each is passed
        /// as an out argument, so the helper must assign it whether or not the lookup succeeds.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            String _key = "a";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out cur_skill_desc, ""))
            {
                Debug.LogErrorFormat("RoleSkillCfgApi - FromDictionary - {0}", _key);
            }

            _key = "b";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out next_skill_desc, ""))
            {
                Debug.LogErrorFormat("RoleSkillCfgApi - FromDictionary - {0}", _key);
            }

            _key = "c";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skill_icon_url, ""))
            {
                Debug.LogErrorFormat("RoleSkillCfgApi - FromDictionary - {0}", _key);
            }

            _key = "d";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skill_name, ""))
            {
                Debug.LogErrorFormat("RoleSkillCfgApi - FromDictionary - {0}", _key);
            }

            _key = "e";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skill_id, ""))
            {
                Debug.LogErrorFormat("RoleSkillCfgApi - FromDictionary - {0}", _key);
            }
            ////当前技能
            _key = "f";
            // A missing "f" leaves v_CurLvSkillDescDetail as the empty instance created at
            // construction, with no log.
            if (dict.Contains (_key))
            {
                if (!v_CurLvSkillDescDetail.FromObject (dict [_key]))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("RoleSkillCfgApi - FromDictionary - {0}", _key));
                }
            }
            //技能下一等级的技能信息

            _key = "g";
            if (dict.Contains (_key))
            {
                if (!v_NextLvSkillDescDetail.FromObject (dict [_key]))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("RoleSkillCfgApi - FromDictionary - {0}", _key));
                }
            }

            return true;
        }
    }
    /// <summary>
    /// FromDictionary reports success without reading the dictionary. Every field therefore keeps
    /// its initializer (0, empty strings, empty list) unless code outside this method assigns it.
    /// </summary>
    public class RoleSkillGroupCfgApi : ApiParameter {
        /// <summary>
        /// 角色技能组id
        /// </summary>
        public int skill_group_id;
        public string skill_name_cn = "";
        public string skill_name = "";
        public string skill_depict_cn = "";
        public string skill_depict = "";
        public List<int> skill_id = new List<int>();
        public override bool FromDictionary(IDictionary dict)
        {
            return true;
        }
    }
    /// <summary>
    /// The "0" initializers on the id fields only last until FromDictionary runs: the out arguments
    /// there overwrite them, and the lookup fallback is "" rather than "0".
    /// </summary>
    public class RoleExpCardCfgApi : ApiParameter {
        public string role_id = "0";
        public string card_id = "0";
        public string skin_id = "0";
        public int card_stars;
        public int card_grade_level;
        public string card_name = "";
        public string image_url = "";
        public string image_id = "";
        public int exchange_count;
        public int exchange_type;
        public int valid_timer;
        public string description = "";
        public long buy_price;
        public long exchange_price;
        public string card_title = "";

        /// <summary>
        /// A null dictionary returns false before any field is touched. Otherwise keys "a" to "l"
        /// are read in order, and each failure is logged under the "RoleGroupCfgApi" filter, after
        /// which parsing continues.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out role_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out card_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - b");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "c", out skin_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - c");
            }
            
            // Integer fields use 0 as the lookup fallback, where the string fields above use "".
            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out card_stars, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - d");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out card_grade_level, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - e");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "f", out card_name, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - f");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "g", out image_url, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - g");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "h", out image_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - h");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "i", out exchange_count, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - i");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "j", out exchange_type, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - j");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "k", out valid_timer, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - k");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "l", out description, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - l");
            }

            return true;
        }
    }

    public class QuickAddMatApiParam : ApiParameter
    {
        public string group_id = "";
        /// <summary>
        /// Produces a single entry, for example group_id "12" gives {"a": "12"}. The value is
        /// copied as it stands, so a null group_id is stored as a null value.
        /// </summary>
        public override IDictionary ToDictionary ()
        {            
            Dictionary<string, string> ht = new Dictionary<string, string> ();
            ht ["a"] = group_id;
            return ht;
        }
    }

    public class GetRoleSkinCfgApiParam : ApiParameter
    {
        public string role_id = "";
        /// <summary>
        /// Same one-key shape as QuickAddMatApiParam: role_id is sent under "a" without any
        /// substitution for null or empty.
        /// </summary>
        public override IDictionary ToDictionary ()
        {            
            Dictionary<string, string> ht = new Dictionary<string, string> ();
            ht ["a"] = role_id;
            return ht;
        }
    }

    public class RoleSkinCfgApi : ApiParameter
    {
        public string role_id = "";
        public List<OneSkinCfgApi> cur_role_skin_cfg_list = new List<OneSkinCfgApi>();
        /// <summary>
        /// Only the skin list under "a" is read; role_id keeps its "" initializer. The existing
        /// list instance is passed to the helper, so the field keeps the same reference after
        /// parsing.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            String _key = "a";
            // A failure is logged as an error, but the method still returns true.
            if (!ApiParamHelper.TryGetListFromIDict<OneSkinCfgApi>(dict, _key, cur_role_skin_cfg_list))
            {
                Debug.LogErrorFormat("RoleSkinCfgApi - FromDictionary - {0}", _key);
            }
          
            return true;
        }

    }

    public class OneSkinCfgApi : ApiParameter
    {
        public string skin_id;
        public string skin_name;
        public string skin_url;
        public int skin_own_type;

        /// <summary>
        /// A plain cast with no range check. Raw 0 to 3 map to NotOwn, CurrencyUnlock, ActUnlock
        /// and Own; a raw value such as 5 yields an enum value that matches no named member.
        /// </summary>
        public EM_SkinOwnType GetSkinOwnType
        {
            get
            {
                return (EM_SkinOwnType)skin_own_type;
            }
        }

        public int is_using;
        /// <summary>
        /// True only when is_using is exactly 1. Values 0, 2 and any other number all read as
        /// false.
        /// </summary>
        public bool isUsing
        {
            get
            {              
                return is_using == 1;
            }
        }
        public string act_unlock_desc;
        public string act_name;
        public int currency_type;
        public int currency_num;

        /// <summary>
        /// Casts the raw currency_type parsed from key "g" with no range check, in the same way as
        /// GetSkinOwnType.
        /// </summary>
        public EM_CurrencyType GetCurrencyType
        {
            get
            {
                return (EM_CurrencyType)currency_type;
            }
        }

        public bool is_new;
        public enum EM_SkinOwnType{
            NotOwn,
            CurrencyUnlock,
            ActUnlock,
            Own
        }

        /// <summary>
        /// Keys map out of field order: "d" is the ownership type, "e" the using flag, "g" and "h"
        /// the currency type and amount, and "i" act_name. Each failed key is logged as an error,
        /// and parsing continues to the next key.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            String _key = "a";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skin_id, ""))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "b";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skin_name, ""))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "c";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out skin_url, ""))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "d";
            if (!ApiParamHelper.GetIntFromIDict (dict, _key, out skin_own_type, 0))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "e";
            if (!ApiParamHelper.GetIntFromIDict (dict, _key, out is_using, 0))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "f";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out act_unlock_desc, ""))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "g";
            if (!ApiParamHelper.GetIntFromIDict (dict, _key, out currency_type, 0))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "h";
            if (!ApiParamHelper.GetIntFromIDict (dict, _key, out currency_num, 0))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            _key = "i";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out act_name, ""))
            {
                Debug.LogErrorFormat("OneSkinCfgApi - FromDictionary - {0}", _key);
            }

            return true;
        }
    }

    public class RiseStartDebrisCfgApi : ApiParameter {
        public int cfg_type;
        public string debris_id;
        public string debris_name = "";
        public string img_url = "";
        public string img_id = "";
        public int debris_count;
        public string description = "";
        public string role_group_id = "";

        /// <summary>
        /// Null input returns false. Otherwise keys "a" to "f" fill the fragment fields, and
        /// role_group_id comes from "h"; key "g" is not read.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict)
            {
                return false;
            }
            
            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out debris_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out debris_name, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - b");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "c", out img_url, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - c");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "d", out img_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - d");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out debris_count, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - e");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "f", out description, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - f");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "h", out role_group_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - h");
            }
            return true;
        }
    }

    public class UpgradeStuffCfgApi : ApiParameter {
        public int cfg_type;
        public string stuff_id;
        public string stuff_name = "";
        public string img_url = "";
        public string img_id = "";
        public int stuff_level;
        public long stuff_experience;
        public int count;
        public string description = "";

        /// <summary>
        /// Null input returns false. Note the key order: "b" is the integer level, read before the
        /// name in "c", and "f" holds the experience value.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict)
            {
                return false;
            }
            
            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out stuff_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - a");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "b", out stuff_level, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - b");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "c", out stuff_name, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - c");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "d", out img_url, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - d");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "e", out img_id, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - e");
            }

            // Experience is read through the 64-bit helper into a long field, so values beyond the
            // int range are representable.
            if (!ApiParamHelper.GetInt64FromIDict(dict, "f", out stuff_experience, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - f");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "g", out count, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - g");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "h", out description, ""))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - h");
            }
            return true;
        }
    }

    public class RoleNewMessage : ApiParameter
    {
        public List<int> _newRoleIds = new List<int>();
        public List<int> _newSkinIds = new List<int>();
        public List<int> _toUpgradeGroupIds = new List<int>();
        /// <summary>
        /// Reports success without reading anything, so the three id lists stay empty unless filled
        /// elsewhere.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            return true;
        }
    }

    /// <summary>
    /// 角色成长系统专属技能接口
    /// </summary>
    public class RoleGrowthCfgApi : ApiParameter {
        public List<RoleGrowthSkillCfg> v_ListRoleGrowth = new List<RoleGrowthSkillCfg> ();

        /// <summary>
        /// Null input returns false. Otherwise the per-skill entries under "a" are appended into
        /// the existing v_ListRoleGrowth instance through the list helper.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict) 
            {
                return false;
            }


            String _key = "a";
            if (!ApiParamHelper.TryGetListFromIDict<RoleGrowthSkillCfg> (dict, _key, v_ListRoleGrowth))
            {
                Debug.LogErrorFormat("RoleGrouthCfgApi - FromDictionary - {0}", _key);
            }
            return true;
        }
    }

    public class RoleGrowthSkillCfg : ApiParameter {
        /// <summary>
        /// 技能组Id
        /// </summary>
        public string v_SkillID;
        public List<RoleGrouthStarDetailCfg> v_ListStarDetails = new List<RoleGrouthStarDetailCfg>();

        /// <summary>
        /// Null input returns false. Otherwise the skill id comes from "a", and each per-star entry
        /// in the list under "b" is parsed as a RoleGrouthStarDetailCfg.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {

            if (null == dict) 
            {
                return false;
            }

            String _key = "a";
            if (!ApiParamHelper.GetStringFromIDict (dict, _key, out v_SkillID, ""))
            {
                ConsoleProDebug.LogToFilter ("RoleGrowthSkillCfg - FromDictionary - {0}", _key);
            }

            _key = "b";
            //单个专属技能中的每个星级的概率列表

            if (!ApiParamHelper.TryGetListFromIDict<RoleGrouthStarDetailCfg> (dict, _key, v_ListStarDetails))
            {
                Debug.LogErrorFormat("RoleGrouthSkillCfg - FromDictionary - {0}", _key);
            }
            return true;
        }
    }

    public class RoleGrouthStarDetailCfg : ApiParameter {
        /// <summary>
        /// Reads the star level ("a", int), its probability ("b", float, fallback 0) and the
        /// effect-group ids ("c", int list). The fields are declared after this method, which C#
        /// allows because member order does not affect visibility.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            String _key = "a";
            if (!ApiParamHelper.GetIntFromIDict (dict, _key, out v_CurSkillStarLvl, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGrouthStarDetailCfg - FromDictionary - {0}", _key);
            }

            _key = "b";
            if (!ApiParamHelper.GetFloatFromIDict (dict, _key, out v_CurProbablity, 0))
            {
                ConsoleProDebug.LogToFilter("RoleGrouthStarDetailCfg - FromDictionary - {0}", _key);
            }

            _key = "c";
            // The helper receives the existing v_CurEffectGroup list, so the field reference never
            // changes; a failure is logged as an error.
            if (!ApiParamHelper.TryGetIntListFromIDict (dict, _key, v_CurEffectGroup))
            {
                Debug.LogErrorFormat("RoleGrouthStarDetailCfg - FromDictionary - {0}", _key);
            }
            return true;
        }

        public int v_CurSkillStarLvl;
        public float v_CurProbablity;
        public List<int> v_CurEffectGroup = new List<int>();
    }
}
