/*
 * Parses role records from short-keyed server dictionaries and builds role-related request
 * dictionaries. TFBaseRoleInfo reads the shared fields, and each subclass calls it first before
 * reading its own keys. Several subclass keys (e, q, r, s) repeat letters the base already read,
 * and the later read sets or reinterprets a field. TFBackpackRoleData can also be built directly
 * from an experience card, a card config or a backpack role, so cards and owned roles share one
 * type in role lists. The three request classes add a key only when its value is non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.ApiModel
{
    // 玩家拥有角色请求解析类
    public class TFRoleInfos :ApiParameter
    {
        /// <summary>
        /// The same list instance is handed to the helper on every parse and exposed unchanged
        /// through RoleDataList.
        /// </summary>
        private List<TFBackpackRoleData> _requestRoleDataList = new List<TFBackpackRoleData>();
        public List<TFBackpackRoleData> RoleDataList
        {
            get{ return _requestRoleDataList;}
        }
        public override bool FromDictionary(IDictionary dict)
        {
            // The roles come from the list under key r, and the helper's boolean result is
            // returned as the parse result.
            return ApiParamHelper.TryGetListFromIDict<TFBackpackRoleData>(dict,"r",_requestRoleDataList);
        }

    }
    // 体验卡信息
    public class TFExperienceCardInfo : TFBaseRoleInfo
    {
        public string ExperienceID = "";//体验卡ID
        public string ExperienceName = "";
        public bool IsUsing = false;//是否正在使用（选中状态）
        public bool IsLookedOver = false;//是否看过（小红点）
        public int ExperienceCount = 0;//体验卡数量
        public override bool FromDictionary(IDictionary dict)
        {
            // The base fails only on a null dictionary, and in that case the card fields are
            // skipped.
            if (!base.FromDictionary(dict)) return false;
            int isUsing = ApiParamHelper.GetIntFromIDict(dict, "m", -1);
            this.IsUsing = isUsing == 1;
            int isLookedOver = ApiParamHelper.GetIntFromIDict(dict, "n", -1);
            this.IsLookedOver = isLookedOver == 1;

            this.ExperienceID = ApiParamHelper.GetStringFromIDict(dict, "o", "");
            // Key p replaces the role name the base read from b.
            this.RoleName = ApiParamHelper.GetStringFromIDict(dict, "p", "");
            // Key s is also what the base stores as SkinId, so both fields end up with the same
            // string.
            this.ExperienceName = ApiParamHelper.GetStringFromIDict(dict,"s","");
            this.ValidTime = ApiParamHelper.GetIntFromIDict(dict, "q", -1);
            this.ExperienceCount = ApiParamHelper.GetIntFromIDict(dict, "r", -1);
            return true;
        }
    }
    // 通过卡碎片兑换角色返回的信息
    public class TFRespExperienceCardInfo : TFBaseRoleInfo
    {
        public long SoldAfterTotalChip = -1;
        public bool IsUsing = false;
        public int RoleOwnType = 0;
        public int OwnValidTimer = 0;
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            if (!base.FromDictionary(dict)) return false;
            // Key e, which the base read as RoleType, is read again here as ExpireTime, replacing
            // the key-q value the base put there. RoleType is then changed only for own types 2
            // and 3 and otherwise keeps the key-e number.
            this.ExpireTime = ApiParamHelper.GetIntFromIDict(dict, "e", -1);
            int isUsing = ApiParamHelper.GetIntFromIDict(dict, "m", -1);
            this.IsUsing = isUsing == 1;
            int exist = ApiParamHelper.GetIntFromIDict(dict, "n", -1);
            this.IsExist = exist == 1;
            this.DiscountPrice = ApiParamHelper.GetStringFromIDict(dict, "o", "");
            this.SoldAfterTotalChip = ApiParamHelper.GetInt64FromIDict(dict, "p", -1);
            this.RoleOwnType = ApiParamHelper.GetIntFromIDict(dict,"q",-1);
            
            // Own type 2 maps to RoleType 2 (round-limited) and 3 to RoleType 1 (time-limited),
            // which is what GetIsExpireRoundType and GetIsExpireTimeType test; for example, q = 3
            // makes GetIsExpireTimeType true.
            if(RoleOwnType == 2)
            {
                RoleType = 2;//两轮角色
            }
            else if(RoleOwnType == 3)
            {
                RoleType = 1;//限时角色
            }

            this.OwnValidTimer = ApiParamHelper.GetIntFromIDict(dict, "r", -1);
            // ExperienceCount mirrors OwnValidTimer, so both carry the key-r value.
            this.ExperienceCount = OwnValidTimer;
            return true;
        }

    }

    // 角色背包某个角色信息
    public class TFBackpackRoleInfo : TFBaseRoleInfo
    {
        public bool IsUsing = false;//是否正在使用（选中状态）
        public bool IsLookedOver = false;//是否看过（小红点）
        public override bool FromDictionary(IDictionary dict)
        {
            if (!base.FromDictionary(dict)) return false;
            // Only the value 1 sets these flags; missing keys default to -1 and read as false.
            int isUsing = ApiParamHelper.GetIntFromIDict(dict, "m", -1);
            this.IsUsing = isUsing == 1;
            int isLookedOver = ApiParamHelper.GetIntFromIDict(dict, "n", -1);
            this.IsLookedOver = isLookedOver == 1;
            return true;
        }
    }
    // 角色数据
    public class TFBackpackRoleData : TFBaseRoleInfo
    {
        /// <summary>
        /// This field hides the inherited ExperienceCount, so assignments through this type touch
        /// only this one. FromDictionary sets both fields from key r, while the constructors set
        /// only this one.
        /// </summary>
        public int ExperienceCount = 0;//体验卡数量
        public string ExperienceName = "";//体验卡名称
        public string ExperienceID = "";
        public bool IsUsing = false;//是否正在使用（选中状态）
        public bool IsLookedOver = false;//是否看过（小红点）
        public bool IsExperience = false;//是否使用体验卡
        public bool IsSelected = false;//是否被选中
        public int RoleIndex = 0;//角色下标
        public int CardType = 0;//从背包获取返回类型 1 角色 2 体验卡

        public TFBackpackRoleData(){}
        /// <summary>
        /// Copies an experience card into a backpack row so cards and owned roles can share one
        /// list. RoleType, IsExist, DiscountPrice and SkinId are not copied and keep their
        /// defaults. A null card is logged and leaves an all-default object.
        /// </summary>
        public TFBackpackRoleData(TFExperienceCardInfo pCardInfo)
        {
            if(pCardInfo == null)
            {
              Debug.LogError("TFBackpackRoleData | InitWithExperienceCardInfo() | pCardInfo = null");
              return ;
            }
            this.RoleID = pCardInfo.RoleID;
            this.RoleName = pCardInfo.RoleName;
            this.RoleRarity = pCardInfo.RoleRarity;
            this.RolePrice = pCardInfo.RolePrice;
            this.ExpireTime = pCardInfo.ExpireTime;
            this.SellPrice = pCardInfo.SellPrice;
            this.RoleDesc = pCardInfo.RoleDesc;
            this.IsMan = pCardInfo.IsMan;
            this.Constellation = pCardInfo.Constellation;
            this.listInterest = pCardInfo.listInterest;
            this.RoleImgUrl = pCardInfo.RoleImgUrl;
            this.RoleImgID = pCardInfo.RoleImgID;
            this.ExperienceName = pCardInfo.ExperienceName;
            this.ExperienceID = pCardInfo.ExperienceID;
            this.ValidTime = pCardInfo.ValidTime;
            this.ExperienceCount = pCardInfo.ExperienceCount;
            this.IsUsing = pCardInfo.IsUsing;
            this.IsLookedOver = pCardInfo.IsLookedOver;
            this.IsExperience = true;
        }

        /// <summary>
        /// Builds a row from a card config. valid_timer fills both ExpireTime and ValidTime, the
        /// exchange price becomes text for SellPrice, and card_name serves as both role name and
        /// card name.
        /// </summary>
        public TFBackpackRoleData(RoleExpCardCfgApi pCardInfo)
        {
            if(pCardInfo == null)
            {
              Debug.LogError("TFBackpackRoleData | InitWithExperienceCardInfo() | pCardInfo = null");
              return ;
            }
            this.RoleID = pCardInfo.role_id;
            this.RoleName = pCardInfo.card_name;
            this.ExpireTime = pCardInfo.valid_timer;
            this.SellPrice = pCardInfo.exchange_price.ToString();
            this.RoleDesc = pCardInfo.description;
            this.RoleImgUrl = pCardInfo.image_url;
            this.RoleImgID = pCardInfo.image_id;
            this.ExperienceName = pCardInfo.card_name;
            this.ExperienceID = pCardInfo.card_id;
            this.ValidTime = pCardInfo.valid_timer;
            this.ExperienceCount = pCardInfo.exchange_count;
            this.IsExperience = true;
        }
        /// <summary>
        /// Copies an owned role; the experience fields keep their defaults and IsExperience is
        /// false.
        /// </summary>
        public TFBackpackRoleData(TFBackpackRoleInfo pRoleInfo)
        {
            if(pRoleInfo == null)
            {
              Debug.LogError("TFBackpackRoleData | InitWithExperienceCardInfo() | pCardInfo = null");
              return ;
            }
            this.RoleID = pRoleInfo.RoleID;
            this.RoleName = pRoleInfo.RoleName;
            this.RoleRarity = pRoleInfo.RoleRarity;
            this.RolePrice = pRoleInfo.RolePrice;
            this.ExpireTime = pRoleInfo.ExpireTime;
            this.SellPrice = pRoleInfo.SellPrice;
            this.RoleDesc = pRoleInfo.RoleDesc;
            this.IsMan = pRoleInfo.IsMan;
            this.Constellation = pRoleInfo.Constellation;
            this.listInterest = pRoleInfo.listInterest;
            this.RoleImgUrl = pRoleInfo.RoleImgUrl;
            this.RoleImgID = pRoleInfo.RoleImgID;
            this.IsUsing = pRoleInfo.IsUsing;
            this.IsLookedOver = pRoleInfo.IsLookedOver;
            this.IsExperience = false;
        }
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            // The base parse already read most of these keys, and the repeated reads store the
            // same values. The exceptions: key e goes into ExpireTime here while the base put it
            // in RoleType, so both hold the key-e value, and key s goes into ExperienceName as
            // well as the base's SkinId.
            if (!base.FromDictionary(dict)) return false;
            this.RoleID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            this.RoleName = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            this.RoleRarity = ApiParamHelper.GetIntFromIDict(dict, "c", -1);
            this.RolePrice = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            this.ExpireTime = ApiParamHelper.GetIntFromIDict(dict, "e", -1);
            this.SellPrice = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            this.RoleDesc = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            int isMan = ApiParamHelper.GetIntFromIDict(dict, "h", -1);
            this.IsMan = isMan == 1;
            this.Constellation = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            this.listInterest = ApiParamHelper.GetStringFromIDict(dict, "j", "");
            this.RoleImgUrl = ApiParamHelper.GetStringFromIDict(dict, "k", "");
            this.RoleImgID = ApiParamHelper.GetStringFromIDict(dict, "l", "");
            int isUsing = ApiParamHelper.GetIntFromIDict(dict, "m", -1);
            this.IsUsing = isUsing == 1;
            int isLookedOver = ApiParamHelper.GetIntFromIDict(dict, "n", -1);
            this.IsLookedOver = isLookedOver == 1;
            this.ExperienceID = ApiParamHelper.GetStringFromIDict(dict, "o", "");
            this.ExperienceName = ApiParamHelper.GetStringFromIDict(dict,"s","");
            this.ValidTime = ApiParamHelper.GetIntFromIDict(dict, "q", -1);
            this.ExperienceCount = ApiParamHelper.GetIntFromIDict(dict, "r", -1);
            this.CardType = ApiParamHelper.GetIntFromIDict(dict, "u", -1);
            // Key u = 2 marks an experience card; 1, any other value or a missing key (-1) gives a
            // plain role.
            this.IsExperience = (CardType == 2);
            return true;
        }
    }
    /// <summary>
    /// 角色商店中角色信息
    /// </summary>
    public class TFShopRoleInfo : TFBaseRoleInfo
    {
        public bool isOwned = false;   // 是否已拥有
        public string DiscountInfo = "";    //  折扣信息  '8.8 折 'XX 天到期'  '限时促销'
        public string RoleTag = "-1";       //礼包签标 0新品,1推荐,不存在则传空
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            if (!base.FromDictionary(dict)) return false;
            // This state defaults to 0 instead of -1, but still only 1 counts as owned.
            int state = ApiParamHelper.GetIntFromIDict(dict, "m", 0);
            this.isOwned = state == 1;
            // Key n replaces the discount price the base read from z, with "0" as the default
            // instead of an empty string.
            this.DiscountPrice = ApiParamHelper.GetStringFromIDict(dict, "n", "0");
            this.DiscountInfo = ApiParamHelper.GetStringFromIDict(dict, "o", "");
            // Falls back to "-1", the same as the field's initial value, when p is missing.
            this.RoleTag = ApiParamHelper.GetStringFromIDict(dict, "p", "-1");
            return true;
        }

    }

    // 角色信息基类
    public class TFBaseRoleInfo : ApiParameter
    {
        public string RoleID = "";//角色ID
        public string RoleName = "";//角色名字
        public int RoleRarity = -1;//角色稀有度
        public string RolePrice = "";//角色原价
        public int RoleType = -1;//角色类型   0 永久 ,1 限时 ,2 限轮 ,3 强制 4 预留 5 限时抽奖也有加入该角色内
        public string SellPrice = "";//角色出售价格
        public string RoleDesc = "";//角色描述
        public bool IsMan = false;//角色性别   男
        public string Constellation = "";//角色星座
        public string listInterest = "";//角色的兴趣列表
        public string RoleImgUrl = "";//角色图片Url
        public string RoleImgID = "";//角色图片ID
        public string RewardType = "";//角色奖励类型
        public bool IsExist = false; //是否存在
        public string DiscountPrice = "";//折扣价
        public int ValidTime = -1;//有效时长
        public int ExpireTime = -1;//到期时间
        public int ExperienceCount = 0;//体验卡数量
        public string SkinId = "";//体验卡对应的皮肤ID
        public bool GetIsExpireTimeType()
        {
            // Time-limited means RoleType 1 and round-limited below means RoleType 2, following
            // the numbering in the RoleType comment.
            return (RoleType == 1);
        }
        public bool GetIsExpireRoundType()
        {
            return (RoleType == 2);
        }
        public override bool FromDictionary(IDictionary dict)
        {
            // Only a null dictionary fails. Every key is read with a default, so subclasses that
            // chain here always continue for non-null input.
            if (dict == null) return false;
            this.RoleID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            this.RoleName = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            this.RoleRarity = ApiParamHelper.GetIntFromIDict(dict, "c", -1);
            this.RolePrice = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            this.RoleType = ApiParamHelper.GetIntFromIDict(dict, "e", -1);
            this.SellPrice = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            this.RoleDesc = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            int isMan = ApiParamHelper.GetIntFromIDict(dict, "h", -1);
            this.IsMan = isMan == 1;
            this.Constellation = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            this.listInterest = ApiParamHelper.GetStringFromIDict(dict, "j", "");
            this.RoleImgUrl = ApiParamHelper.GetStringFromIDict(dict, "k", "");
            this.RoleImgID = ApiParamHelper.GetStringFromIDict(dict, "l", "");
            this.ExpireTime = ApiParamHelper.GetIntFromIDict(dict,"q",-1);
            // ValidTime starts as a copy of the key-q expiry; subclasses may later overwrite
            // either one.
            this.ValidTime = this.ExpireTime;
            this.ExperienceCount = ApiParamHelper.GetIntFromIDict(dict,"r",-1);
            this.SkinId = ApiParamHelper.GetStringFromIDict(dict,"s","");
            this.RewardType = ApiParamHelper.GetStringFromIDict(dict, "w", "");
            int exist = ApiParamHelper.GetIntFromIDict(dict, "y", -1);
            this.IsExist = (exist == 1);
            this.DiscountPrice = ApiParamHelper.GetStringFromIDict(dict, "z", "");
            return true;
        }
    }

    // 角色相关的请求参数类
    public class TFBaseRoleRequestParameter : ApiParameter
    {
        public string _roleID { set; get; }//角色ID
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            // A null or empty role ID gives an empty request dictionary rather than a key with no
            // value.
            if (!string.IsNullOrEmpty(this._roleID))
            {
                dict["i"] = this._roleID;
            }
            return dict;
        }
    }
    /// <summary>
    /// 体验卡参数对象
    /// </summary>
    public class TFExperienceCardParameter : ApiParameter
    {
        public string _roleID {set;get;}
        public string _userCount {set;get;}
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            // Each key is checked separately, so the request can carry a, b, both or neither.
            if (!string.IsNullOrEmpty(this._roleID))
            {
                dict["a"] = this._roleID;
            }
            if(!string.IsNullOrEmpty(this._userCount))
            {
                dict["b"] = _userCount.ToString();
            }
            return dict;
        }
    }

/// <summary>
/// 引导界面获取角色信息参数
/// </summary>
    public class GuideGetRoleRequestParameter : ApiParameter
    {
        public string _roleID { set; get; }//角色ID
        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(this._roleID))
            {
                dict["a"] = this._roleID;
            }
            return dict;
        }
    }

    // 角色商店中角色信息列表
    public class TFShopRoleInfoList : ApiParameter
    {
        public List<TFShopRoleInfo> _baseRoleInfoList;

        public override bool FromList(IList list)
        {
            // The list is replaced before the null check, so even a failed parse leaves an empty
            // list rather than the previous contents. When an item fails, the entries parsed
            // before it remain.
            _baseRoleInfoList = new List<TFShopRoleInfo>();
            if (list == null) return false;

            foreach (IDictionary iDict in list)
            {
                TFShopRoleInfo baseRoleInfo = new TFShopRoleInfo();
                if (baseRoleInfo.FromDictionary(iDict))
                {
                    _baseRoleInfoList.Add(baseRoleInfo);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }

}
