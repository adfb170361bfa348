/*
 * Converts in-room chat, emoji, prop and gift traffic between client objects and string-keyed
 * dictionaries. Request types build a flat Dictionary<string,string> in ToDictionary, replacing
 * null or empty inputs with "" (or "-1" for the quick-chat id). Push types parse with
 * FromDictionary, first checking that every required key exists and holds a string (an IList for
 * the broadcast gift targets); only when all checks pass are any properties assigned. A failed
 * check returns false and leaves the object unchanged, while a null dictionary throws at the first
 * Contains call.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{

    /// <summary>
    /// 请求聊天Api
    /// </summary>
    public class ApplyRoomChat : ApiParameter
    {
        /// <summary>
        /// Sent under key "a" when no quick-chat id is set, so the value is never empty on the
        /// wire.
        /// </summary>
        const string IS_NOT_QUICK_CHAT = "-1";
        /// <summary>
        /// 聊天内容
        /// </summary>
        public string _chatContent { get; set; }
        /// <summary>
        /// 是否是快捷聊天
        /// </summary>
        public string _guickChatID { get; set; }
        
        /// <summary>
        /// Example: content "hi" and a null quick-chat id give {"c": "hi", "a": "-1"}; content null
        /// and id "7" give {"c": "", "a": "7"}.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["c"] = string.IsNullOrEmpty(_chatContent) ? "" : _chatContent;
            ht["a"] = string.IsNullOrEmpty(_guickChatID) ? IS_NOT_QUICK_CHAT : _guickChatID;
            return ht;
        }
    }

    /// <summary>
    /// 请求表情Api
    /// </summary>
    public class ApplyRoomEmoji : ApiParameter
    {
        /// <summary>
        /// 请求表情
        /// </summary>
        public string _expressionId { get; set; }
        /// <summary>
        /// Sends the expression id under "e", with "" substituted for null or empty.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["e"] = string.IsNullOrEmpty(_expressionId) ? "" : _expressionId;
            return ht;
        }
    }

    /// <summary>
    /// 聊天推送
    /// </summary>
    public class PlayerRoomChat : ApiParameter
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID { get; set; }
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string _userID { get; set; }
        /// <summary>
        /// 聊天内容, 快捷聊天是快捷聊天id
        /// </summary>
        public string _chatContent { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string _headUrl { get; set; }

        /// <summary>
        /// Requires "r", "u" and "c" to be strings. _headUrl is not part of the payload and stays
        /// unassigned here.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("c") || !(dict["c"] is string))
            {
                return false;
            }

            // The as-casts cannot yield null here because the type checks above already passed.
            _roomID = dict["r"] as string;
            _userID = dict["u"] as string;
            _chatContent = dict["c"] as string;
            return true;
        }
    }


    /// <summary>
    /// 请求发送表情
    /// </summary>
    public class ApplyExpression : ApiParameter
    {
        /// <summary>
        /// 表情ID
        /// </summary>
        public string _expressionID { get; set; }
        /// <summary>
        /// Uses key "e" and the same null-to-"" substitution as ApplyRoomEmoji.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["e"] = string.IsNullOrEmpty(_expressionID) ? "" : _expressionID;
            return ht;
        }
    }

    /// <summary>
    /// 表情推送
    /// </summary>
    public class PlayerExpression : ApiParameter
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID { get; set; }
        /// <summary>
        /// 玩家id
        /// </summary>
        public string _userID { get; set; }
        /// <summary>
        /// 表情ID
        /// </summary>
        public string _expressionID { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string _sex { get; set; }

        /// <summary>
        /// Requires four string keys; "d" carries the sender's gender text into _sex.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("e") || !(dict["e"] is string) ||
                !dict.Contains("d") || !(dict["d"] is string))
            {
                return false;
            }

            _roomID = dict["r"] as string;
            _userID = dict["u"] as string;
            _expressionID = dict["e"] as string;
            _sex = dict["d"] as string;
            return true;
        }
    }

    /// <summary>
    /// 获取道具价格信息
    /// </summary>
    public class GetPropCostInfoParam : ApiParameter
    {
        /// <summary>
        /// 小盲注（最低注）
        /// </summary>
        public string _smallBlind { get; set; }
        /// <summary>
        /// The small-blind value goes under "a" as text, with "" for null or empty.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["a"] = string.IsNullOrEmpty(_smallBlind) ? "" : _smallBlind;
            return ht;
        }
    }

    /// <summary>
    /// 道具价格信息api类
    /// </summary>
    public class PropCostInfo : ApiParameter
    {
        //免费道具使用的次数
        public int _freePropCount { get; set; }
        //使用的筹码数量
        public int useChips { get; set; }
        /// <summary>
        /// Both counts must arrive as strings before conversion. For example {"a": "3", "b": "500"}
        /// passes the check, while a boxed int 3 under "a" fails the is-string test, so the method
        /// returns false.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a") || !(dict["a"] is string) ||
                !dict.Contains("b") || !(dict["b"] is string))
            {
                return false;
            }
            _freePropCount = ApiParamHelper.GetIntFromIDict(dict, "a");
            useChips = ApiParamHelper.GetIntFromIDict(dict, "b");
            return true;
        }
    }

    /// <summary>
    /// 请求道具
    /// </summary>
    public class ApplyUseProp : ApiParameter
    {
        /// <summary>
        /// 使用道具的玩家的id（被作用玩家的id）
        /// </summary>
        public string _targetUserID { get; set; }
        /// <summary>
        /// 道具的类型:1普通，2高级
        /// </summary>
        public string _propID { get; set; }
        /// <summary>
        /// Target user under "t" and prop id under "p", each defaulting to "".
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["t"] = string.IsNullOrEmpty(_targetUserID) ? "" : _targetUserID;
            ht["p"] = string.IsNullOrEmpty(_propID) ? "" : _propID;
            return ht;
        }
    }

    /// <summary>
    /// 请求道具
    /// </summary>
    public class PlayerUseProp : ApiParameter
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID;
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string _userID;
        /// <summary>
        /// 使用道具的玩家的id（被作用玩家的id）
        /// </summary>
        public string _targetUserID;
        /// <summary>
        /// 道具的类型:1普通，2高级
        /// </summary>
        public string _propType;
        
        /// <summary>
        /// All four keys are validated as strings before any field is written, so a rejected
        /// payload leaves the previous values in place.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("t") || !(dict["t"] is string) ||
                !dict.Contains("p") || !(dict["p"] is string))
            {
                return false;
            }
            _roomID = ApiParamHelper.GetStringFromIDict(dict, "r");
            _userID = ApiParamHelper.GetStringFromIDict(dict, "u");
            _targetUserID = ApiParamHelper.GetStringFromIDict(dict, "t");
            _propType = ApiParamHelper.GetStringFromIDict(dict, "p");
            return true;
        }
    }

    /// <summary>
    /// 请求赠送礼物
    /// </summary>
    public class ApplyPresentGift : ApiParameter
    {
        /// <summary>
        /// 赠送玩家的id（被作用玩家的id）
        /// </summary>
        public string _targetUserID { get; set; }
        /// <summary>
        /// 礼物的类型:1普通，2高级
        /// </summary>
        public string _giftID { get; set; }
        /// <summary>
        /// Target under "t" and gift id under "g"; empty inputs are sent as "".
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["t"] = string.IsNullOrEmpty(_targetUserID) ? "" : _targetUserID;
            ht["g"] = string.IsNullOrEmpty(_giftID) ? "" : _giftID;
            return ht;
        }
    }

    /// <summary>
    /// 推送赠送礼物
    /// </summary>
    public class PlayerPresentGift : ApiParameter
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID { get; set; }
        /// <summary>
        /// 赠送的玩家的id
        /// </summary>
        public string _userID { get; set; }
        /// <summary>
        /// 接受玩家的玩家的id
        /// </summary>
        public string _targetUserID { get; set; }
        /// <summary>
        /// 礼物的类型:： 1普通，2高级
        /// </summary>
        public string _giftID { get; set; }
        
        /// <summary>
        /// Same all-or-nothing validation as the other push types, over keys "r", "u", "t" and "g".
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("t") || !(dict["t"] is string) ||
                !dict.Contains("g") || !(dict["g"] is string))
            {
                return false;
            }
            _roomID = dict["r"] as string;
            _userID = dict["u"] as string;
            _targetUserID = dict["t"] as string;
            _giftID = dict["g"] as string;
            return true;
        }
    }
    /// <summary>
    /// 请求赠送礼物给所有人
    /// </summary>
    public class ApplyPresentGiftAll : ApiParameter
    {
        /// <summary>
        /// 礼物的类型:1普通，2高级
        /// </summary>
        public string _giftID { get; set; }
        /// <summary>
        /// Carries only the gift id under "g", since there is no single target.
        /// </summary>
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["g"] = string.IsNullOrEmpty(_giftID) ? "" : _giftID;
            return ht;
        }
    }

    /// <summary>
    /// 推送赠送礼物给所有人
    /// </summary>
    public class PlayerPresentAll : ApiParameter
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID { get; set; }
        /// <summary>
        /// 赠送的玩家的id
        /// </summary>
        public string _userID { get; set; }
        /// <summary>
        /// 接受玩家的玩家的id
        /// </summary>
        public IList _targetUserID { get; set; }
        /// <summary>
        /// 礼物的类型:： 1普通，2高级
        /// </summary>
        public string _giftID { get; set; }
        
        /// <summary>
        /// "t" must be an IList rather than a string. The list reference is stored as it is,
        /// without copying and without checking its element types.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("t") || !(dict["t"] is IList) ||
                !dict.Contains("g") || !(dict["g"] is string))
            {
                return false;
            }
            _roomID = dict["r"] as string;
            _userID = dict["u"] as string;
            _giftID = dict["g"] as string;
            _targetUserID = dict["t"] as IList;
            return true;
        }
    }
    public class RoomChatData:ApiParameter
    {
        ///自己的名字
        public string _userName { get; set; }
        /// <summary>
        /// 房间id
        /// </summary>
        public string _roomID { get; set; }
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string _userID { get; set; }
        /// <summary>
        /// 聊天内容
        /// </summary>
        public string _chatContent { get; set; }
        /// <summary>
        /// 头像链接
        /// </summary>
        public string _headUrl { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string _sex { get; set; }
        /// <summary>
        /// 是否是快捷聊天
        /// </summary>
        public string _quickChatID { get; set; }

        /// <summary>
        /// 自定义解析
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        public override bool FromDictionary(IDictionary dict)
        {
            // Five string keys are required, including "d" for gender and "a" for the quick-chat
            // id. _userName and _headUrl are not filled by this parse.
            if (!dict.Contains("r") || !(dict["r"] is string) ||
                !dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("c") || !(dict["c"] is string) ||
                !dict.Contains("d") || !(dict["d"] is string) ||
                !dict.Contains("a") || !(dict["a"] is string)
                )
            {
                return false;
            }
            _roomID = dict["r"] as string;
            _userID = dict["u"] as string;
            _chatContent = dict["c"] as string;
            _sex = dict["d"] as string;
            _quickChatID = dict["a"] as string;
            return true;
        }
    }


    public class RoomPlayerAddFriend : ApiParameter
    {
        /// <summary>
        /// 玩家A Id
        /// </summary>
        public string _sendUserID { get; set; }
        /// <summary>
        /// 玩家A收到的玩家B Id
        /// </summary>
        public string _recvUserID { get; set; }
        /// <summary>
        /// Maps "u" to the sending player and "t" to the receiving player, and returns false unless
        /// both are strings.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("u") || !(dict["u"] is string) ||
                !dict.Contains("t") || !(dict["t"] is string))
            {
                return false;
            }
            _sendUserID = dict["u"] as string;
            _recvUserID = dict["t"] as string;
            return true;
        }
    }
}
