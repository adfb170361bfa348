/*
 * Defines the message models for a card-game room, one type per message, keyed by short
 * single-letter fields: room and blind listings, players joining and leaving, game start, the
 * deal, whose turn it is, and the draw, follow, compare and discard moves. Types for incoming
 * messages override FromDictionary; they fill public fields from the decoded dictionary and,
 * except for AKRemainCardNumChangeInfo, return false only when the dictionary itself is null. A
 * failed field read is logged to the "AKGameApi" filter and parsing goes on, so a partial payload
 * still counts as success. Types for outgoing requests override ToDictionary and build the same
 * kind of keyed dictionary. Nested payloads, such as the remaining-card change info and skill
 * details, are parsed through FromObject or list helpers. AKPlayerJoin also offers copy, compare
 * and sync helpers so seat data from other message types can be folded into a single join record.
 */
using System.Collections;
using System.Collections.Generic;

////拉取游戏的房间信息回复api
namespace VELLAVO.ApiModel
{
    // 盲注信息
    public class AKBlindRoomInfo : ApiParameter
    {
        /// <summary>
        /// Each value below is read with the helper's plain overload, which has no success flag, so
        /// a missing key leaves no log entry and the field takes whatever that overload yields.
        /// </summary>
        public int _roomLevel;              // 等级
        public long _roomBlind;             // 盲注金额[小盲注,大盲注]
        public long _roomCarryMin;          // 下限，满足才能进
        public long _roomCarryMax;          // 上限，小于这么多才能进
        public long _roomJoinChipsMin;
        public long _roomJoinChipsMax;
        public int _onlineCount;            // 当前房间人数
        public bool _isLocked;              // 是否锁定 
        public long _roomChipMin;           // 最小筹码（当前盲注）下注额度的下限
        public long _roomChipMax;           // 最大筹码（当前盲注）下注额度的上限
        public int _roomHotFlag;            // 1 表示是热门房间，其他值都不是

        /// <summary>
        /// Returns false only for a null dictionary; any other input returns true, however many of
        /// keys "a" to "k" are present.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _roomLevel = ApiParamHelper.GetIntFromIDict(dict, "a");
            _roomBlind = ApiParamHelper.GetInt64FromIDict(dict, "b");
            _roomCarryMin = ApiParamHelper.GetInt64FromIDict(dict, "c");
            _roomCarryMax = ApiParamHelper.GetInt64FromIDict(dict, "d");
            _roomJoinChipsMin = ApiParamHelper.GetInt64FromIDict(dict, "e");
            _roomJoinChipsMax = ApiParamHelper.GetInt64FromIDict(dict, "f");
            _onlineCount = ApiParamHelper.GetIntFromIDict(dict, "g");
            // Read as an int and turned into a bool rather than read as a bool: any positive
            // value, for example 1 or 2, means locked; 0 or a negative value means unlocked.
            int intVal = ApiParamHelper.GetIntFromIDict(dict, "h");
            _isLocked = intVal > 0;
            _roomChipMin = ApiParamHelper.GetInt64FromIDict(dict, "i");
            _roomChipMax = ApiParamHelper.GetInt64FromIDict(dict, "j");
            _roomHotFlag = ApiParamHelper.GetIntFromIDict(dict, "k");
            return true;
        }
    }

    // last一次盲区房间
    public class AKLastBlind : ApiParameter
    {
        public long _roomBlind;  // 盲注金额[小盲注,大盲注]

        /// <summary>
        /// Reads only key "a"; unlike AKBlindRoomInfo, which keeps the blind under "b", this
        /// message carries it under "a".
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _roomBlind = ApiParamHelper.GetInt64FromIDict(dict, "a");
            return true;
        }
    }


    ////申请离开房间api
    public class AKApplyLeave : GameID
    {
    }

    //玩家离开房间
    public class AKPlayerLeave : ApiParameter
    {
        public string _roomID = "";             // 房间号
        public string _userID = "";             // 玩家ID
        public LeaveRoomResonType _leaveReson;  // 离开原因
        /// <summary>
        /// Starts at -1 so an instance that has not been parsed or copied holds no valid seat
        /// index.
        /// </summary>
        public int _seatID = -1;                // 离开的座位ID

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            // The out parameter overwrites the "" initializer; "" is passed as the default for a
            // missing key, and a false return only produces a log entry.
            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _roomID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerLeave - FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out _userID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerLeave - FromDictionary - b");
            }

            int intVal = 0;
            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out intVal))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerLeave - FromDictionary - c");
            }
            // Cast with no range check, so a number the enum does not define still yields a
            // LeaveRoomResonType value, just one with no named member.
            _leaveReson = (LeaveRoomResonType)intVal;

            // Uses the overload that takes a default, so a missing "d" gives -1, in line with the
            // field initializer, and logs nothing.
            _seatID = ApiParamHelper.GetIntFromIDict(dict, "d", -1);

            return true;
        }

        /// <summary>
        /// Copies all four fields onto this instance and returns this, which lets the call be
        /// chained; a null source leaves everything unchanged.
        /// </summary>
        public AKPlayerLeave CopyFrom(AKPlayerLeave other)
        {
            if (other != null)
            {
                _roomID = other._roomID;
                _userID = other._userID;
                _leaveReson = other._leaveReson;
                _seatID = other._seatID;
            }
            return this;
        }
    }

    //玩家进入房间
    public class AKPlayerJoin : ApiParameter
    {
        public string _roomID = "";
        public string _userID = "";
        public int _seatID;
        public string _userName = "";
        public string _userImage = "";
        public string _userSex = "0";           // 性别
        public long _userCarryChips;
        public string _userModelID = "";        // 模型
        public string _userModelName = string.Empty;
        public string _userSkinID = string.Empty;   // 皮肤
        public string _SkillName = string.Empty;    // 技能名称
        public string _SkillIconUrl = string.Empty; // 技能图标
        public string _SkillIconId = string.Empty;  // 技能id
        public string _SkillDesc = string.Empty;    // 技能说明
        public int _SkillStarLevel;                 // 升星
        public int _SkillLevel;                     // 技能等级
        public AkSkillDescDetailApi v_SkillDescDetail = new AkSkillDescDetailApi();// 技能描述详情

        /// <summary>
        /// Reads keys "a" to "q" in order; the skill detail under "p" is parsed only when the key
        /// is present, so without it v_SkillDescDetail keeps its earlier contents.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _roomID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out _userID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - b");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _seatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - c");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "d", out _userName, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - d");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "e", out _userImage, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - e");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "f", out _userCarryChips))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - f");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "g", out _userModelID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - g");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "h", out _userModelName, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - h");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "i", out _userSkinID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerJoin - FromDictionary - i");
            }
            // From here on the log tag says AKSeatedPlayer, not AKPlayerJoin, so messages about
            // keys "j" to "p" appear under that name when filtering the log.
            string varName = "j";
            if (!ApiParamHelper.GetStringFromIDict(dict, varName, out _SkillName, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "k";
            if (!ApiParamHelper.GetStringFromIDict(dict, varName, out _SkillIconUrl, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "l";
            if (!ApiParamHelper.GetStringFromIDict(dict, varName, out _SkillIconId, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "m";
            if (!ApiParamHelper.GetStringFromIDict(dict, varName, out _SkillDesc, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "n";
            if (!ApiParamHelper.GetIntFromIDict(dict, varName, out _SkillStarLevel))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "o";
            if (!ApiParamHelper.GetIntFromIDict(dict, varName, out _SkillLevel))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKSeatedPlayer - FromDictionary - " + varName);
            }
            varName = "p";
            // Checks for the key before indexing, so an absent skill-detail entry is skipped
            // silently; a present but malformed one is logged.
            if (dict.Contains(varName))
            {
                object dicData = dict[varName];
                if (!v_SkillDescDetail.FromObject(dicData))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", varName));
                }
            }

            // Sex is read last with the overload that takes a default, so a missing "q" leaves the
            // string "0", matching the field initializer, and is not logged.
            _userSex = ApiParamHelper.GetStringFromIDict(dict, "q", "0");
            return true;
        }

        /// <summary>
        /// Compares every scalar player field except _roomID, and does not look at
        /// v_SkillDescDetail; two records in different rooms, or with different skill details, can
        /// still compare equal. A null argument gives false.
        /// </summary>
        public bool IsEqual(AKPlayerJoin other)
        {
            if (other == null)
            {
                return false;
            }

            return _userID == other._userID &&
                _seatID == other._seatID &&
                _userName == other._userName &&
                _userImage == other._userImage &&
                _userSex == other._userSex &&
                _userCarryChips == other._userCarryChips &&
                _userModelID == other._userModelID &&
                _userModelName == other._userModelName &&
                _userSkinID == other._userSkinID &&
                _SkillName == other._SkillName &&
                _SkillIconUrl == other._SkillIconUrl &&
                _SkillIconId == other._SkillIconId &&
                _SkillDesc == other._SkillDesc &&
                _SkillStarLevel == other._SkillStarLevel &&
                _SkillLevel == other._SkillLevel;
        }

        /// <summary>
        /// Copies every field, _roomID included, onto this instance and returns this. A null source
        /// returns this with nothing changed. The skill detail object is created first if it is
        /// missing, so its CopyFrom call always has a target.
        /// </summary>
        public AKPlayerJoin CopyFrom(AKPlayerJoin other)
        {
            if (other == null)
            {
                return this;
            }

            _roomID = other._roomID;
            _userID = other._userID;
            _seatID = other._seatID;
            _userName = other._userName;
            _userImage = other._userImage;
            _userSex = other._userSex;
            _userCarryChips = other._userCarryChips;
            _userModelID = other._userModelID;
            _userModelName = other._userModelName;
            _userSkinID = other._userSkinID;
            _SkillName = other._SkillName;
            _SkillIconUrl = other._SkillIconUrl;
            _SkillIconId = other._SkillIconId;
            _SkillDesc = other._SkillDesc;
            _SkillStarLevel = other._SkillStarLevel;
            _SkillLevel = other._SkillLevel;
            if (v_SkillDescDetail == null)
            {
                v_SkillDescDetail = new AkSkillDescDetailApi();
            }
            if (v_SkillDescDetail != null)
            {
                v_SkillDescDetail.CopyFrom(other.v_SkillDescDetail);
            }
            return this;
        }

        // <AKSeatedPlayer> 转换 <AKPlayerJoin>
        public AKPlayerJoin SyncFrom(AKSeatedPlayer player)
        {
            try
            {
                AKPlayerJoin joinData = new AKPlayerJoin();
                if (player != null)
                {
                    joinData._userID = player._userID;
                    joinData._seatID = player._seatID;
                    joinData._userName = player._userName;
                    joinData._userImage = player._userImage;
                    joinData._userSex = player._userSex;
                    joinData._userCarryChips = player._userCarryChips;
                    // The seated-player type stores model, model name and skin under different
                    // field names, so these three are mapped by hand.
                    joinData._userModelID = player._modelID;
                    joinData._userModelName = player._modelName;
                    joinData._userSkinID = player._SkinID;
                    joinData._SkillName = player._SkillName;
                    joinData._SkillIconUrl = player._SkillIconUrl;
                    joinData._SkillIconId = player._SkillIconId;
                    joinData._SkillDesc = player._SkillDesc;
                    joinData._SkillStarLevel = player._SkillStarLevel;
                    joinData._SkillLevel = player._SkillLevel;
                    joinData.v_SkillDescDetail.CopyFrom(player.v_SkillDescDetail);
                }
                return joinData;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("AKPlayerJoin | SyncFromSeatedPlayer exception. ex:{0}", e);
                return null;
            }
        }

        // <OtherBaseInfo> 转换 <AKPlayerJoin>
        public AKPlayerJoin SyncFrom(OtherBaseInfo baseInfo)
        {
            if (baseInfo == null)
            {
                return this;
            }

            _userID = baseInfo._userID;
            _userName = baseInfo._name;
            _userSex = baseInfo._sex;
            _userImage = baseInfo._headUrl;
            _userCarryChips = baseInfo._chipsCount;

            return this;
        }

        /// <summary>
        /// Overwrites only the user ID and the model, skin and skill fields in place, leaving seat,
        /// name, image, sex and chips as they were, so it can apply a role change to an existing
        /// join record; a null argument returns this unchanged.
        /// </summary>
        public AKPlayerJoin SyncFrom(AKNeedChangeRoleInfo roleInfo)
        {
            if(roleInfo==null)
            {
                return this;
            }
            _userID = roleInfo._userID;
            _userModelID = roleInfo._modelID;
            _userModelName = roleInfo._modelName;
            _userSkinID = roleInfo._SkinID;
            _SkillName = roleInfo._SkillName;
            _SkillIconUrl = roleInfo._SkillIconUrl;
            _SkillIconId = roleInfo._SkillIconId;
            _SkillDesc = roleInfo._SkillDesc;
            _SkillStarLevel = roleInfo._SkillStarLevel;
            _SkillLevel = roleInfo._SkillLevel;
            v_SkillDescDetail.CopyFrom(roleInfo.v_SkillDescDetail);
            return this;
        }

    }


    //游戏开始
    public class AKGameStart : ApiParameter
    {
        public string _gameID = "";
        public List<int> _joinGameSeatID = new List<int>();
        public int _dealerSeatID;
        public List<AKStartUserInfo> _startOtherUserInfoList = new List<AKStartUserInfo>();

        /// <summary>
        /// The seat list "b" and the user-info list "d" go through the Try helpers, whose results
        /// are ignored, so a missing list is not logged; it just leaves the list as it was.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKGameStart - FromDictionary - a");
            }

            ApiParamHelper.TryGetIntListFromIDict(dict, "b", _joinGameSeatID);

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _dealerSeatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKGameStart - FromDictionary - c");
            }

            ApiParamHelper.TryGetListFromIDict<AKStartUserInfo>(dict, "d", _startOtherUserInfoList);

            return true;
        }
    }

    /// <summary>
    /// Derives from GameID but reads only the user ID ("a") and carried chips ("b"), using the
    /// overloads with no success flag, so missing keys are not logged.
    /// </summary>
    public class AKStartUserInfo : GameID
    {
        public string _userID = "";
        public long _userCarryChips;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _userID = ApiParamHelper.GetStringFromIDict(dict, "a");
            _userCarryChips = ApiParamHelper.GetInt64FromIDict(dict, "b");

            return true;
        }
    }

    //收到底牌
    public class AKDealHand : ApiParameter
    {
        public string _gameID = "";
        public List<int> _dealOrderSeatID = new List<int>();
        public List<AKPokerCard> _selfHandCard = new List<AKPokerCard>();
        public int _heapCardCount;
        public int _Score;
        public AKRemainCardNumChangeInfo info = new AKRemainCardNumChangeInfo();//抽取剩余变化卡牌信息

        /// <summary>
        /// Reads the game ID, deal order, own hand cards, heap count, score, and the optional
        /// remaining-card change info under "f".
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKDealHand - FromDictionary - a");
            }

            // The Try helpers fill the existing list instances passed in, so the fields must not
            // be null when this runs; their initializers ensure that.
            ApiParamHelper.TryGetIntListFromIDict(dict, "b", _dealOrderSeatID);
            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "c", _selfHandCard);
            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out _heapCardCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKDealHand - FromDictionary - d");
            }

            // Key "d" is read a second time with the overload that has no success flag; this
            // assignment is the one that decides the final _heapCardCount.
            _heapCardCount = ApiParamHelper.GetIntFromIDict(dict, "d");

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out _Score))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKDealHand - FromDictionary - e");
            }

            string varName = "f";
            // The change info is parsed only when "f" is present; if it is absent, the entries in
            // info stay as they were.
            if (dict.Contains(varName))
            {
                object dicData = dict[varName];
                if (!info.FromObject(dicData))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKDealHand - FromDictionary - {0}", varName));
                }
            }

            return true;
        }
    }

    //下一个谁操作了
    public class AKActivePlayer : ApiParameter
    {
        public string _gameID = "";
        /// <summary>
        /// A bit mask of the actions open to the active seat: bit 1 is draw, bit 2 is follow, bit 4
        /// is compare. The Is...Enable methods below test these bits.
        /// </summary>
        public int _actionMask;
        public int _activeSeatID;
        public string _activeUserID = "";
        public int _countdown;
        public List<AKPokerCard> _followCards = new List<AKPokerCard>();
        public int _followedSeatID;         // 被follow的人

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - a");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "b", out _actionMask))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - b");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _activeSeatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - c");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "d", out _activeUserID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - d");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out _countdown))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - e");
            }

            // Must run after "b" has filled _actionMask, since the follow cards are read only when
            // the follow bit is set. Example: a mask of 5 (draw plus compare) skips "f" entirely
            // and leaves _followCards as it was; a mask of 3 reads it.
            if (IsFollowEnable())
            {
                ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "f", _followCards);
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "g", out _followedSeatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKActivePlayer - FromDictionary - g");
            }

            return true;
        }

        public bool IsDrawEnable()
        {
            return ((_actionMask & 1) > 0);
        }

        public bool IsFollowEnable()
        {
            return ((_actionMask & 2) > 0);
        }

        public bool IsCompareEnable()
        {
            return ((_actionMask & 4) > 0);
        }
    }

    /// <summary>
    /// Maps a card-type key to how much its remaining count changed. It accepts either a list of
    /// {a, b} entries or a single {a, b} entry, and adds each one to dicInfo.
    /// </summary>
    public class AKRemainCardNumChangeInfo : ApiParameter
    {
        public Dictionary<string, int> dicInfo = new Dictionary<string, int>();
        
        /// <summary>
        /// A null list returns false; an empty list returns true and adds nothing. Entries that
        /// lack "a" or "b" are skipped. Every element is cast to IDictionary, so an element of
        /// another type throws.
        /// </summary>
        public override bool FromList(IList list)
        {
            if (list == null)
            {
                return false;
            }
            if (list.Count > 0)
            {
                foreach (IDictionary info in list)
                { 
                    if (info.Contains("a") && info.Contains("b"))
                    {
                        var type = (info["a"]).ToString();
                        int update_num = 0;
                        // A value that does not parse as an int yields 0. Example: "3" gives 3,
                        // "x" gives 0, and "-2" gives -2.
                        int.TryParse(info["b"].ToString(), out update_num);
                        // Add throws if the same type key appears twice, whether in one list or
                        // across repeated parses into the same instance, because dicInfo is never
                        // cleared here.
                        dicInfo.Add(type, update_num);
                    }   
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the other FromDictionary overrides in this document, this one also returns false
        /// when either "a" or "b" is missing, and then adds nothing.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null||!dict.Contains("a")|| !dict.Contains("b"))
            {
                return false;
            }
            var type = (dict["a"]).ToString();
            int update_num = 0;
            int.TryParse(dict["b"].ToString(), out update_num);
            dicInfo.Add(type, update_num);
            return true;
        }
    }

    //客户端发申请抽牌
    public class AKApplyDraw : GameID
    {
        /// <summary>
        /// Sends only the game ID under "a"; _gameID comes from the GameID base class and must be
        /// set before the call.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, object> apiParams = new Dictionary<string, object>();
            apiParams["a"] = _gameID;
            return apiParams;
        }
    }

    //有玩家抽牌了
    public class AKPlayerDraw : ApiParameter
    {
        public string _gameID = "";
        public string _userID = "";
        public int _seatID;
        public int _handCardCount;
        public List<AKPokerCard> _drawCards = new List<AKPokerCard>();
        public int _heapCardCount;
        public List<AKPokerCard> _CanDiscardCards = new List<AKPokerCard>();
        public int _Score;
        public int _CountDown;
        public AKRemainCardNumChangeInfo info = new AKRemainCardNumChangeInfo();//抽取剩余变化卡牌信息

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out _userID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - b");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _seatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - c");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out _handCardCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - d");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out _heapCardCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - e");
            }

            // The drawn cards are read with TryGetDictItem rather than the list helper used for
            // "g", so "f" is read through a different helper from every other card list in this
            // document.
            ApiParamHelper.TryGetDictItem<AKPokerCard>(dict, "f", _drawCards);
            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "g", _CanDiscardCards);

            if (!ApiParamHelper.GetIntFromIDict(dict, "h", out _Score))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - h");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "i", out _CountDown))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDraw - FromDictionary - i");
            }

            string varName = "j";
            if (dict.Contains(varName))
            {
                object dicData = dict[varName];
                // Parsed only when "j" is present; the entries go into the same info instance, so
                // repeated parses add to it.
                if (!info.FromObject(dicData))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKPlayerDraw - FromDictionary - {0}", varName));
                }
            }

            return true;
        }
    }

    //客户端发申请跟牌
    public class AKApplyFollow : ApiParameter
    {
        public string _gameID = "";
        public List<AKPokerCard> _followCards = new List<AKPokerCard>();

        /// <summary>
        /// Builds {"a": game ID, "b": list of card dictionaries}. Null cards are skipped, and so
        /// are cards whose ToDictionary result is not a Dictionary&lt;string,string&gt;, so "b" can
        /// hold fewer entries than _followCards; an empty selection sends an empty list.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, object>();
            dict["a"] = _gameID;
            List<Dictionary<string, string>> cards = new List<Dictionary<string, string>>();
            for (int i = 0; i < _followCards.Count; ++i)
            {
                AKPokerCard card = _followCards[i];
                if (card != null)
                {
                    Dictionary<string, string> cardDict = card.ToDictionary() as Dictionary<string, string>;
                    if (cardDict != null)
                    {
                        cards.Add(cardDict);
                    }
                }
            }

            dict["b"] = cards;
            return dict;
        }
    }

    //有玩家跟牌了
    public class AKPlayerFollow : ApiParameter
    {
        public string _gameID = "";
        public string _userID = "";
        public int _seatID;
        public int _handCardCount;
        public List<AKPokerCard> _followCards = new List<AKPokerCard>();
        public long _followWinChipsCount;
        public long _followCarryChipsCount;
        public int _shootedSeatID;
        public long _shootedCarryChipsCount;
        public int _Score;
        public AKRemainCardNumChangeInfo info = new AKRemainCardNumChangeInfo();//抽取剩余变化卡牌信息
        public int _followTimes;

        #region 技能详情相关
        /// <summary>
        /// Holds one entry per skill result; ParseSkillDetail sorts them into the two private seat
        /// lists below, which IsPlaySkillSuccess and IsPlaySkillFail then query.
        /// </summary>
        public List<AkFollowSkillResultDetail> v_ListSkillDetail = new List<AkFollowSkillResultDetail>();
        private List<int> m_ListPlaySkillSuccessSeatIndex = new List<int>();
        private List<int> m_ListPlaySkillFailSeatIndex = new List<int>();
        public long _ChipCountOfSkill;              //总技能代币数
        #endregion

        /// <summary>
        /// Reads keys "a" to "n". The skill results under "m" are sorted by seat right after they
        /// are read, so the success and failure queries depend on this call having run.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out _userID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - b");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _seatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - c");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out _handCardCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - d");
            }

            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "e", _followCards);

            if (!ApiParamHelper.GetInt64FromIDict(dict, "f", out _followWinChipsCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - f");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "g", out _followCarryChipsCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - g");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "h", out _shootedSeatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - h");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "i", out _shootedCarryChipsCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - i");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "j", out _Score))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - j");
            }

            string varName = "k";
            if (dict.Contains(varName))
            {
                object dicData = dict[varName];
                if (!info.FromObject(dicData))
                {
                    // Failures for "k" and "l" go to the Unity log directly, not to the
                    // "AKGameApi" filter used for the other keys of this message.
                    UnityEngine.Debug.LogFormat("AKGameApi.AKPlayerFollow - FromDictionary - {0}", varName);
                }
            }

            varName = "l";
            if (!ApiParamHelper.GetIntFromIDict(dict, varName, out _followTimes))
            {
                UnityEngine.Debug.LogFormat("AKGameApi.AKPlayerFollow - FromDictionary - {0}", varName);
            }

            //技能详情
            if (!ApiParamHelper.TryGetListFromIDict<AkFollowSkillResultDetail>(dict, "m", v_ListSkillDetail))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - m");
            }
            // Must come after "m" has filled v_ListSkillDetail. The seat lists are appended to and
            // never cleared, so parsing a second payload into the same instance keeps the first
            // payload's seats as well.
            ParseSkillDetail();

            if (!ApiParamHelper.GetInt64FromIDict(dict, "n", out _ChipCountOfSkill))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerFollow - FromDictionary - n");
            }

            return true;
        }

        #region 技能详情
        //是否发动成功
        public bool IsPlaySkillSuccess(int pIndex)
        {
            // Takes a seat ID, as stored from v_SeatID. The list is created by its initializer, so
            // false here normally just means the seat had no successful skill in this message.
            if (m_ListPlaySkillSuccessSeatIndex == null)
            {
                return false;
            }
            return m_ListPlaySkillSuccessSeatIndex.Contains(pIndex);
        }

        public bool IsPlaySkillFail(int pIndex)
        {
            if (m_ListPlaySkillFailSeatIndex == null)
            {
                return false;
            }
            return m_ListPlaySkillFailSeatIndex.Contains(pIndex);
        }



        /// <summary>
        /// Sorts each result by outcome: Success goes to the success list and Failure to the
        /// failure list, and any other result value is left out of both. Example: results (seat 2,
        /// Success), (seat 5, Failure) make IsPlaySkillSuccess(2) and IsPlaySkillFail(5) true.
        /// </summary>
        private void ParseSkillDetail()
        {
            if (v_ListSkillDetail != null)
            {
                for (int i = 0; i < v_ListSkillDetail.Count; i++)
                {
                    if (v_ListSkillDetail[i].v_Result == AkFollowSkillResultDetail.EM_Result.Success)//成功
                    {
                        m_ListPlaySkillSuccessSeatIndex.Add(v_ListSkillDetail[i].v_SeatID);
                    }
                    else if (v_ListSkillDetail[i].v_Result == AkFollowSkillResultDetail.EM_Result.Failure)//失败
                    {
                        m_ListPlaySkillFailSeatIndex.Add(v_ListSkillDetail[i].v_SeatID);
                    }
                }
            }
        }


        #endregion

    }

    //客户端发申请比牌
    public class AKApplyCompare : GameID
    {
        /// <summary>
        /// Like AKApplyDraw, it sends only the inherited game ID under "a".
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, object> apiParams = new Dictionary<string, object>();
            apiParams["a"] = _gameID;
            return apiParams;
        }
    }

    //客户端发申请抛牌
    public class AKApplyDiscard : ApiParameter
    {
        public string _gameID = "";
        public List<AKPokerCard> _discardCards = new List<AKPokerCard>();

        /// <summary>
        /// Serialized the same way as AKApplyFollow: {"a": game ID, "b": card dictionaries}, with
        /// null or non-string-map cards dropped, so the server may receive fewer cards than
        /// _discardCards holds.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, object>();
            dict["a"] = _gameID;
            List<Dictionary<string, string>> cards = new List<Dictionary<string, string>>();
            for (int i = 0; i < _discardCards.Count; ++i)
            {
                AKPokerCard card = _discardCards[i];
                if (card != null)
                {
                    Dictionary<string, string> cardDict = card.ToDictionary() as Dictionary<string, string>;
                    if (cardDict != null)
                    {
                        cards.Add(cardDict);
                    }
                }
            }

            dict["b"] = cards;
            return dict;
        }
    }

    //有玩家抛牌了
    public class AKPlayerDiscard : ApiParameter
    {
        public string _gameID = "";
        public string _userID = "";
        public int _seatID;
        public List<AKPokerCard> _discardCards = new List<AKPokerCard>();
        public int _handCardCount;
        public AKRemainCardNumChangeInfo info = new AKRemainCardNumChangeInfo();//抽取剩余变化卡牌信息
        public int _Score;

        /// <summary>
        /// Reads the game ID, user, seat, hand count, discarded cards, score, and the optional
        /// remaining-card change info under "g".
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDiscard - FromDictionary - a");
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out _userID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDiscard - FromDictionary - b");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _seatID))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDiscard - FromDictionary - c");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out _handCardCount))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDiscard - FromDictionary - d");
            }

            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "e", _discardCards);

            if (!ApiParamHelper.GetIntFromIDict(dict, "f", out _Score))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKPlayerDiscard - FromDictionary - f");
            }

            string varName = "g";
            // Parsed only when "g" is present; if it is absent, the entries in info stay as they
            // were.
            if (dict.Contains(varName))
            {
                object dicData = dict[varName];
                if (!info.FromObject(dicData))
                {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKPlayerDiscard - FromDictionary - {0}", varName));
                }
            }

            return true;
        }
    }

    //发申请刷新变化
    public class AKApplyRefresh : GameID
    {
    }

}
