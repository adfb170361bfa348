/*
 * Describes the role a player must switch to: user ID, model, skin, skill ID, role type and count,
 * and the skill's name, icon, description, levels and a nested detail object. FromDictionary reads
 * keys "a" to "g" and "j" to "p" in turn, logging each failed read under AKGameApi and continuing,
 * and returns true for any non-null dictionary. AKChangeRoleNotify holds a list of these, and
 * AKSeatedPlayer.SyncFrom copies the model, skin and skill fields onto a seated player.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKNeedChangeRoleInfo : ApiParameter {
        public string _userID = "";
        public string _modelID = "";
        public string _modelName = string.Empty;
        public string _SkinID = string.Empty;
        /// <summary>
        /// _SkillID, _RoleType and _RoleNum are read here but have no counterpart in
        /// AKSeatedPlayer, so SyncFrom does not carry them over.
        /// </summary>
        public int _SkillID;
        public int _RoleType;
        public int _RoleNum;
        public string _SkillIconUrl = string.Empty;
        public string _SkillIconId = string.Empty;
        public string _SkillDesc = string.Empty;
        public int _SkillStarLevel;
        public int _SkillLevel;
        public string _SkillName = string.Empty;
        /// <summary>
        /// Created up front, so it is non-null unless reassigned; FromDictionary fills it in place
        /// and AKSeatedPlayer.SyncFrom passes it to CopyFrom.
        /// </summary>
        public AkSkillDescDetailApi v_SkillDescDetail = new AkSkillDescDetailApi();

        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict) {
                return false;
            }

            // The single key variable feeds both the lookup and the log message, so changing a key
            // means editing only its assignment.
            string key = "a";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _userID)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "b";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _modelID)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "c";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _modelName)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "d";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkinID)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "e";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _SkillID)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "f";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _RoleType)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "g";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _RoleNum)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            // The key sequence skips "h" and "i": the skill name comes from "j", the icon URL from
            // "k", the icon ID from "l" and so on up to "p".
            key = "j";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillName)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "k";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillIconUrl)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "l";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillIconId)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "m";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillDesc)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "n";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _SkillStarLevel)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "o";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _SkillLevel)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
            }

            key = "p";
            // The detail object is parsed only when "p" is present, so its absence is silent while
            // a value that FromObject rejects is logged.
            if (dict.Contains(key)) {
                if (!v_SkillDescDetail.FromObject(dict[key])) {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNeedChangeRoleInfo - FromDictionary - {0}", key));
                }
            }
            // Individual read failures never change the result; only a null dictionary yields
            // false.
            return true;
        }
    }
}
