/*
 * Holds one role's configuration as read from a server dictionary with single-letter keys, and
 * turns its raw integer codes into two enums and the GetIsUsing and IsNeedUnlock flags.
 * FromDictionary fills the fields from keys "a" through "i", logs each key it cannot read, carries
 * on and always returns true. The remaining-days field is read only for the two time-limited
 * ownership codes. The derived properties read the fields on every access, so they reflect
 * whatever FromDictionary last wrote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //这个是职业详情
    public class RoleCfgApi : ApiParameter
    {
        public string role_id = "";
        public string role_name = "";
        public int role_sex = 0;
        public int is_using = 0;
        public int role_own_state = 0;
        /// <summary>
        /// 剩余天数
        /// </summary>
        public int remain = 0;
        public int role_state = 0;
        public string role_price = "";
        public string using_skin_id = "";

        //------------------------------------
        public enum EM_RoleOwnState
        {
            NotOwn  = 0,       //不拥有
            OwnForever  = 1,   //永久拥有
            SessionCard = 2,        //期限类（次数卡）
            TimeCard    = 3,          //期限类（时间卡）
        }
        public enum EM_RoleUsingState
        {
            NotUse  = 0,      //未使用
            /// <summary>
            /// Owned and NotUse share the value 0, so a cast of 0 equals both, and a switch cannot
            /// list them as separate cases.
            /// </summary>
            Owned   = NotUse, //已拥有(未使用)
            InUse   = 1,       //使用中
            CanUnlock   = 2,    //可解锁
            ComingSoon  = 3,    //即将上线
            Experience  = 4,   //体验中
            Experience_UnSelect   =5,
        }

        /// <summary>
        /// 角色拥有状态
        /// </summary>
        public EM_RoleOwnState GetRoleOwnState
        {
            get
            {
                // This is a plain cast with no range check, so a code outside the named members,
                // such as 7, comes back as an unnamed enum value.
                return (EM_RoleOwnState)role_own_state;
            }
        }
        /// <summary>
        /// 使用中或者正在体验中
        /// </summary>
        public bool GetIsUsing
        {
            get
            {
                // For example, a role_state of 1 (InUse) or 4 (Experience) gives true, while 5
                // (Experience_UnSelect) gives false.
                return GetRoleUsingState == EM_RoleUsingState.InUse || GetRoleUsingState == EM_RoleUsingState.Experience;
            }
        }
        /// <summary>
        /// 需要解锁才能使用
        /// </summary>
        public bool IsNeedUnlock
        {
            get
            {
                // Codes 2, 4 and 5 are CanUnlock, Experience and Experience_UnSelect. InUse,
                // NotUse and ComingSoon give false.
                return role_state == 2 || role_state == 4 || role_state == 5;
            }
        }
        /// <summary>
        /// 角色使用状态
        /// </summary>
        public EM_RoleUsingState GetRoleUsingState
        {
            get
            {
                return (EM_RoleUsingState)role_state;
            }
        }      

        public override bool FromDictionary(IDictionary dict)
        {
            string key = "a";
            // Each field is passed as out, so the helper must assign it even when the key fails
            // and the field initializer is no fallback; a failure only produces a log line.
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out role_id))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out role_name))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out role_sex))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out is_using))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out role_own_state))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            // Key "f" is read only for codes 2 and 3 (SessionCard and TimeCard). For any other
            // code, remain keeps its earlier value, which is 0 on a new object.
            if (role_own_state == 3 || role_own_state == 2)
            {
                key = "f";
                if (!ApiParamHelper.GetIntFromIDict(dict, key, out remain))
                {
                    Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
                }
            }
            key = "g";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out role_state))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "h";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out role_price))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            key = "i";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out using_skin_id))
            {
                Debug.LogErrorFormat("RoleCfgApi - FromDictionary - {0}", key);
            }
            // Returns true whatever keys failed, so a caller cannot tell a partial parse from a
            // full one by this result.
            return true;
        }
    }
}
