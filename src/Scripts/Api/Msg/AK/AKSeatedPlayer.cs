/*
 * Models one player at the table: identity, seat, a status bit field, hand size, carried chips,
 * discarded cards, model and skin, and skill display data. FromDictionary fills it from a seat
 * entry; AKGameSync keeps a list of these under its key "d". The three SyncFrom overloads update
 * it in place from a join message, base profile info or a role change, each touching only the
 * fields that source carries and returning this so calls can be chained. The Is… helpers decode
 * _currentStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKSeatedPlayer : ApiParameter
    {

        #region Interface

        public string _userID = "";
        public int _seatID;
        public int _currentStatus;
        public string _userName = "";
        public string _userImage = "";
        /// <summary>
        /// Starts as the string "0", which is also the fallback argument passed when key "s" is
        /// read.
        /// </summary>
        public string _userSex = "0";
        public int _handCardCount;
        public long _userCarryChips;
        public List<AKPokerCard> _discardCards = new List<AKPokerCard>();
        public string _modelID;
        public string _modelName = string.Empty;
        public string _SkinID = string.Empty;
        public string _SkillName = string.Empty;
        public string _SkillIconUrl = string.Empty;
        public string _SkillIconId = string.Empty;
        public string _SkillDesc = string.Empty;
        public int _SkillStarLevel;
        public int _SkillLevel;
        public AkSkillDescDetailApi v_SkillDescDetail = new AkSkillDescDetailApi();

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            // These first reads use helper overloads that return the value directly with a default
            // and log nothing; from "i" onward the out-parameter form is used and failures are
            // logged.
            _userID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _seatID = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            _currentStatus = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _handCardCount = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            _userName = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            _userImage = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            _userCarryChips = ApiParamHelper.GetInt64FromIDict(dict, "g",0L);
            // Fills the existing _discardCards list; the result is not checked.
            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "h", _discardCards);
            if (false == ApiParamHelper.GetStringFromIDict(dict, "i", out _modelID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - i"));

            if (false == ApiParamHelper.GetStringFromIDict(dict, "j", out _modelName))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - j"));

            if (false == ApiParamHelper.GetStringFromIDict(dict, "k", out _SkinID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - k"));

            string key = "l";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillName)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "m";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillIconUrl)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "n";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillIconId)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "o";
            if (false == ApiParamHelper.GetStringFromIDict(dict, key, out _SkillDesc)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "p";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _SkillStarLevel)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "q";
            if (false == ApiParamHelper.GetIntFromIDict(dict, key, out _SkillLevel)) {
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "r";
            // Like the other nested objects, "r" is parsed only when present, so a missing key is
            // silent while a rejected value is logged.
            if (dict.Contains(key)) {
                if (!v_SkillDescDetail.FromObject(dict[key])) {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
                }
            }

			_userSex = ApiParamHelper.GetStringFromIDict(dict, "s", "0");
            return true;
        }
        public bool IsPlayerSeated()
        {
            // Bits of _currentStatus: 0x01 seated, 0x02 joined the game, 0x04 trustee on. A status
            // of 1 is seated but not playing, so IsPlayerSeatedAndNotPlayGame is true; 3 sets both
            // of the first bits and makes it false; 5 is seated, not playing and in trustee mode.
            return (_currentStatus & 0x01) > 0;
        }
        public bool IsPlayerJoinGame()
        {
            return (_currentStatus & 0x02) > 0;
        }
        public bool IsPlayerTrusteeOn()
        {
            return (_currentStatus & 0x04) > 0;
        }
        public bool IsPlayerSeatedAndNotPlayGame()
        {
            return IsPlayerSeated() && !IsPlayerJoinGame();
        }
        /// <summary>
        /// 从玩家加入信息中进行数据的同步更新
        /// </summary>
        /// <param name="other">玩家加入数据</param>
        public AKSeatedPlayer SyncFrom(AKPlayerJoin other)
        {
            // Copies identity, chips, model, skin and skill fields, mapping the join message's
            // _userModelID, _userModelName and _userSkinID to _modelID, _modelName and _SkinID;
            // status, hand count and discards are left unchanged. Any exception is logged and
            // swallowed, so a throw part-way leaves earlier fields already overwritten, and this
            // is still returned.
            try
            {
                if (other != null)
                {
                    _userID = other._userID;
                    _seatID = other._seatID;
                    _userName = other._userName;
                    _userImage = other._userImage;
                    _userSex = other._userSex;
                    _userCarryChips = other._userCarryChips;
                    _modelID = other._userModelID;
                    _modelName = other._userModelName;
                    _SkinID = other._userSkinID;
                    _SkillName = other._SkillName;
                    _SkillIconUrl = other._SkillIconUrl;
                    _SkillIconId = other._SkillIconId;
                    _SkillDesc = other._SkillDesc;
                    _SkillStarLevel = other._SkillStarLevel;
                    _SkillLevel = other._SkillLevel;
                    v_SkillDescDetail.CopyFrom(other.v_SkillDescDetail);
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogErrorFormat("AKSeatedPlayer | SyncFromPlayerJoin exception. ex:{0}", ex);
            }
            return this;
        }
        public AKSeatedPlayer SyncFrom(OtherBaseInfo baseInfo) {
            // A null source leaves the player unchanged; otherwise only user ID, name, sex, head
            // image and chips are replaced, and seat, status and role fields are kept.
            if (null == baseInfo) {
                return this;
            }
            _userID = baseInfo._userID;
            _userName = baseInfo._name;
            _userSex = baseInfo._sex;
            _userImage = baseInfo._headUrl;
            _userCarryChips = baseInfo._chipsCount;
            return this;
        }
        public AKSeatedPlayer SyncFrom(AKNeedChangeRoleInfo roleInfo) {
            // Applies a role change: the user ID and all model, skin and skill display fields come
            // from the role info, while seat, status, chips and profile fields stay as they were.
            if (null == roleInfo) {
                return this;
            }
            _userID = roleInfo._userID;
            _modelID = roleInfo._modelID;
            _modelName = roleInfo._modelName;
            _SkinID = roleInfo._SkinID;
            _SkillName = roleInfo._SkillName;
            _SkillIconUrl = roleInfo._SkillIconUrl;
            _SkillIconId = roleInfo._SkillIconId;
            _SkillDesc = roleInfo._SkillDesc;
            _SkillStarLevel = roleInfo._SkillStarLevel;
            _SkillLevel = roleInfo._SkillLevel;
            v_SkillDescDetail.CopyFrom(roleInfo.v_SkillDescDetail);
            return this;
        }
        #endregion //Interface
    }
}
