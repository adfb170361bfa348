/*
 * Maps short-keyed server dictionaries onto gift-package, shop-role-list and prop objects, and
 * builds the small request dictionaries sent back. Responses arrive as IDictionary or IList. The
 * list wrappers walk each entry and hand it to a per-item FromDictionary, stopping with false at
 * the first entry that fails. TFPropData is the hub for props: its type code decides which payload
 * object to build. Its read-only properties then forward to whichever payload is non-null, so
 * callers read ID, count, name and image the same way for every prop kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.ApiModel
{
    // 玩家请求获取礼包信息类
    public class GiftPackageInfo:ApiParameter
    {
        public string _packageId { get; set; }//礼包ID
        public string _packageName { get; set; }//礼包名称
        public string _description { get; set; }//礼包描述
        public string _pacageprice { get; set; }//礼包价格
        public string _picUrl { get; set; }//礼包图片URL
        public string _picId { get; set; }//礼包图片ID
        public string _tag { get; set; }//礼包标签

        /// <summary>
        /// Parsing is all-or-nothing. Every one of the seven keys a to g must be present and hold a
        /// string, or no field is assigned and false is returned; a dictionary with a numeric value
        /// under d is rejected as a whole.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict.Contains("a") && dict["a"] is string &&
                dict.Contains("b") && dict["b"] is string &&
                dict.Contains("c") && dict["c"] is string &&
                dict.Contains("d") && dict["d"] is string &&
                dict.Contains("e") && dict["e"] is string &&
                dict.Contains("f") && dict["f"] is string &&
                dict.Contains("g") && dict["g"] is string)
            {
                _packageId = dict["a"] as string;
                _packageName = dict["b"] as string;
                _description = dict["c"] as string;
                _pacageprice = dict["d"] as string;
                _picUrl = dict["e"] as string;
                _picId = dict["f"] as string;
                _tag = dict["g"] as string;
                return true;
            }
            return false;
        }
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Only the package ID goes into the request, and a null or empty ID is still sent
            // under key a as an empty string rather than being left out.
            dict["a"] = string.IsNullOrEmpty(_packageId) ? "" : _packageId;
            return dict;
        }
    }
    // 通过获取到的LIst 对象解析
    public class GiftPackageDetailInfo:ApiParameter
    {
        /// <summary>
        /// Created up front so it can be read even before parsing; a call to FromList replaces its
        /// inner list.
        /// </summary>
        public TFShopRoleInfoList _roleList = new TFShopRoleInfoList();
        public override bool FromDictionary(IDictionary dict)
        {
            // The role list sits under key a. A missing key or a non-list value yields false
            // without calling FromList; otherwise the result is whatever the list parse returns.
            if (dict.Contains("a") && dict["a"] is IList)
            {
                return _roleList.FromList(dict["a"] as IList);
            }
            return false;
        }
    }
    // 请求礼包购买结果解析类
    public class BuyGiftPackageResponseParameter:ApiParameter
    {
        public TFShopRoleInfoList _roleList = new TFShopRoleInfoList();
        public override bool FromDictionary(IDictionary dict)
        {
            return true;
        }
    }

    // 游戏道具信息处理类
    public class TFPropDataList:ApiParameter
    {
        /// <summary>
        /// Filled in arrival order and never cleared here, so calling FromList twice on one
        /// instance appends the second batch after the first.
        /// </summary>
        public List<TFPropData> PropDataList { get; } = new List<TFPropData>();

        public override bool FromList(IList list)
        {
            if (list == null) return false;

            // Each element must be an IDictionary or the foreach cast throws. A failing item stops
            // the walk with false, but the items parsed before it stay in PropDataList.
            foreach (IDictionary dict in list)
            {
                TFPropData propData = new TFPropData();
                if (propData.FromDictionary(dict))
                {
                    PropDataList.Add(propData);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
    // 道具信息
    public class TFPropInfo : ApiParameter
    {
        public string PropID = "";
        public int PropTimeType = -1;
        public string PropName = "";
        public int ExpireTime = -1;
        public string PropDesc = "";
        public int PropCount = -1;
        public bool IsOpen = false;
        public string PropImgUrl = "";
        public string PropImgID = "";
        public override bool FromDictionary(IDictionary dict)
        {
            // Each key is read with an explicit default argument (empty string or -1), and the
            // method returns true regardless of what was found.
            this.PropID = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            this.PropTimeType = ApiParamHelper.GetIntFromIDict(dict, "b", -1);
            this.PropName = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            this.ExpireTime = ApiParamHelper.GetIntFromIDict(dict, "d", -1);
            this.PropDesc = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            this.PropCount = ApiParamHelper.GetIntFromIDict(dict, "f", -1);
            // Flag g is read as an int and only the value 1 counts as open; 0, any other number
            // and the -1 default all leave IsOpen false.
            int isOpen = ApiParamHelper.GetIntFromIDict(dict, "g", -1);
            this.IsOpen = isOpen == 1;
            this.PropImgUrl = ApiParamHelper.GetStringFromIDict(dict, "h", "");
            this.PropImgID = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            return true;
        }
    }

    /// <summary>
    /// 打开筹码箱类型返回数据解析
    /// </summary>
    public class TFRespOpenChipBox : ApiParameter
    {
        public long rewardCount = -1;
        public override bool FromDictionary(IDictionary dict)
        {
            // -1 doubles as the not-present marker: the read defaults to -1, and parsing reports
            // failure exactly when rewardCount is still -1 afterwards.
            rewardCount = ApiParamHelper.GetInt64FromIDict(dict,"a",-1);
            return (rewardCount != -1);
        }

    }
    // 添加所有道具类型标识
    public class TFPropData : ApiParameter
    {
        /// <summary>
        /// Set from the string code under key t in FromDictionary: codes 1 to 7 map in order from
        /// Chip_Box_Prop to Upgrade_Stuff_Prop. None is the field's default and stays when no code
        /// matched.
        /// </summary>
        public enum PropType
        {
         None,
        Chip_Box_Prop,
        Interactive_Prop,
        Expression_Prop,
        Experience_Prop,
        New_Role_Card,
        Rise_Start_Prop,
        Upgrade_Stuff_Prop
        }
        // tag类型
        public enum PropTabType
        {
            NormalProp, //普通道具
            UpgradeProp //升级道具
        }
       
        /// <summary>
        /// Both default to their first members, None and NormalProp, when FromDictionary meets an
        /// unknown type code or SetPropTabType gets an unknown tag.
        /// </summary>
        public PropType propType;
        public PropTabType tabType;
        public bool IsUsing = false;
        public bool IsSelected = false;
        /// <summary>
        /// Position inside the tab list (normal or upgrade) this prop belongs to, rewritten by
        /// TFPropModel whenever it rebuilds its tab lists; it is not an index into the combined
        /// list.
        /// </summary>
        public int PropIndex = 0;
        /// <summary>
        /// A single FromDictionary call on a fresh object sets at most one of these five payloads.
        /// The forwarding properties below test them in this order, so the first non-null one
        /// supplies every value.
        /// </summary>
        public TFPropInfo propInfo;
        public TFExperienceCardInfo experienceCardInfo;
        public RoleExpCardCfgApi roleExpCard;
        public RiseStartDebrisCfgApi riseStartDebris;
        public UpgradeStuffCfgApi upgradeStuff;
        
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            // The type code must be a string under key t. A missing or non-string t is logged and
            // rejected, which also stops TFPropDataList.FromList.
            if(!dict.Contains("t") || !(dict["t"] is string))
            {
                Debug.LogError("type is error !");
                return false;
            }
            string type = dict["t"] as string;
            // Each case builds its payload from the same dictionary, then reads the tab tag from
            // the key that payload kind uses: j, m, g or i. Experience cards (code 4) have no tag
            // key and are always normal props. An unrecognised code still returns true with no
            // payload, so such a prop reports an empty ID and a count of 0.
            switch(type) {
                case "1" :
                    //道具类型
                    this.propType = PropType.Chip_Box_Prop;
                    this.propInfo = new TFPropInfo();
                    this.propInfo.FromObject(dict);
                    SetPropTabType(dict["j"] as string);
                    break;
                case "2" :
                    this.propType = PropType.Interactive_Prop;
                    this.propInfo = new TFPropInfo();
                    this.propInfo.FromObject(dict);
                    SetPropTabType(dict["j"] as string);
                    break;
                case "3" :
                    this.propType = PropType.Expression_Prop;
                    this.propInfo = new TFPropInfo();
                    this.propInfo.FromObject(dict);
                    SetPropTabType(dict["j"] as string);
                    break;
                case "4" :
                    this.propType = PropType.Experience_Prop;
                    this.experienceCardInfo = new TFExperienceCardInfo();
                    this.experienceCardInfo.FromObject(dict);
                    this.tabType = PropTabType.NormalProp;
                    break;
                case "5" :
                    this.propType = PropType.New_Role_Card;
                    this.roleExpCard = new RoleExpCardCfgApi();
                    this.roleExpCard.FromObject(dict);
                    SetPropTabType(dict["m"] as string);
                    break;
                case "6" :
                    this.propType = PropType.Rise_Start_Prop;
                    this.riseStartDebris = new RiseStartDebrisCfgApi();
                    this.riseStartDebris.FromObject(dict);
                    SetPropTabType(dict["g"] as string);
                    break;
                case "7" :
                    this.propType = PropType.Upgrade_Stuff_Prop;
                    this.upgradeStuff = new UpgradeStuffCfgApi();
                    this.upgradeStuff.FromObject(dict);
                    SetPropTabType(dict["i"] as string);
                    break;
                default:
                    break;
            }
            return true;
        }
        
        /// <summary>
        /// 道具ID
        /// </summary>
        public string PropID
        {
            get
            {
                // Falls through the payloads in declaration order; with none set, the ID is an
                // empty string.
                if(propInfo != null) return propInfo.PropID;
                else if(experienceCardInfo != null) return experienceCardInfo.ExperienceID;
                else if(roleExpCard != null) return roleExpCard.card_id;
                else if(riseStartDebris != null) return riseStartDebris.debris_id;
                else if(upgradeStuff != null) return upgradeStuff.stuff_id;
                return "";
            }
        }
        /// <summary>
        /// 道具数量
        /// </summary>
        public int PropCount
        {
            get
            {
                if(propInfo != null) return propInfo.PropCount;
                else if(experienceCardInfo != null) return experienceCardInfo.ExperienceCount;
                else if(roleExpCard != null) return roleExpCard.exchange_count;
                else if(riseStartDebris != null) return riseStartDebris.debris_count;
                else if(upgradeStuff != null) return upgradeStuff.count;
                return 0;
            }
            // Unlike the getter, the setter writes to every non-null payload, not just the first
            // one.
            set
            {
                if(propInfo != null) propInfo.PropCount = value;
                if(experienceCardInfo != null) experienceCardInfo.ExperienceCount = value;
                if(roleExpCard != null) roleExpCard.exchange_count = value;
                if(riseStartDebris != null) riseStartDebris.debris_count = value;
                if(upgradeStuff != null) upgradeStuff.count = value;
            }
        }
        /// <summary>
        /// 变更类型 0 时限 ，1 次数
        /// </summary>
        public int PropTimeType
        {
            get
            {
                // Returns 0 for time-limited and 1 for count-limited. Card payloads derive it: a
                // non-zero ExpireTime (or exchange_type) means time-limited, so ExpireTime 3600
                // gives 0 and ExpireTime 0 gives 1. Debris and upgrade stuff always give 1, and no
                // payload gives 0.
                if(propInfo != null) return propInfo.PropTimeType;
                if(experienceCardInfo != null) return experienceCardInfo.ExpireTime != 0 ? 0 : 1;
                if(roleExpCard != null) return roleExpCard.exchange_type != 0 ? 0 : 1;
                if(riseStartDebris != null) return 1;
                if(upgradeStuff != null) return 1;
                return 0;
            }
        }
        /// <summary>
        /// 变更类型为0的时候时间为1970年开始时间,需要转换成剩余时间
        /// </summary>
        public int PropTime
        {
            get
            {
                // Plain props hold an absolute expiry in seconds, so the remaining time is expiry
                // minus the current UTC timestamp. For example, 5000 - 4200 = 800, and the result
                // turns negative once the expiry has passed.
                if(propInfo != null) return 
                (propInfo.ExpireTime - FormatUtil.GetUTCTimestamp());
                // Card payloads already hold a duration and return it unchanged; debris and
                // upgrade stuff have no time and give 0.
                if(experienceCardInfo != null) return experienceCardInfo.ValidTime;
                if(roleExpCard != null) return roleExpCard.valid_timer;
                return 0;
            }
        }
        /// <summary>
        /// 道具名称
        /// </summary>
        public string PropName
        {
            get
            {
                // Experience cards report the role name here. ExperiencePropName below returns the
                // card's own name instead, and that is the only difference between the two
                // getters.
                if(propInfo != null) return propInfo.PropName;
                else if(experienceCardInfo != null) return experienceCardInfo.RoleName;
                else if(roleExpCard != null) return roleExpCard.card_name;
                else if(riseStartDebris != null) return riseStartDebris.debris_name;
                else if(upgradeStuff != null) return upgradeStuff.stuff_name;
                return "";
            }
        }
         /// <summary>
        /// 体验卡名称
        /// </summary>
        public string ExperiencePropName
        {
             get
            {
                if(propInfo != null) return propInfo.PropName;
                else if(experienceCardInfo != null) return experienceCardInfo.ExperienceName;
                else if(roleExpCard != null) return roleExpCard.card_name;
                else if(riseStartDebris != null) return riseStartDebris.debris_name;
                 else if(upgradeStuff != null) return upgradeStuff.stuff_name;
                return "";
            }
        }
        /// <summary>
        /// 道具描述
        /// </summary>
        public string PropDesc
        {
            get
            {
                if(propInfo != null) return propInfo.PropDesc;
                // For experience cards the description is the role description.
                if(experienceCardInfo != null) return experienceCardInfo.RoleDesc;
                else if(roleExpCard != null) return roleExpCard.description;
                else if(riseStartDebris != null) return riseStartDebris.description;
                else if(upgradeStuff != null) return upgradeStuff.description;
                return "";
            }
        }

        public string PropUrl
        {
            get
            {
                // Each payload keeps its image URL under a different field name; this getter gives
                // one access point, falling back to an empty string.
                if(propInfo != null) return  propInfo.PropImgUrl;
                if(experienceCardInfo != null) return  experienceCardInfo.RoleImgUrl;
                if(roleExpCard != null) return roleExpCard.image_url;
                if(riseStartDebris != null) return riseStartDebris.img_url;
                if(upgradeStuff != null) return upgradeStuff.img_url;
                return "";
            }
        }
 
        public void SetPropTabType(string type)
        {
            // Tag 1 selects NormalProp and tag 2 selects UpgradeProp. Null or any other value
            // leaves tabType unchanged, which on a fresh object means NormalProp.
            switch(type)
            {
                case "1" :
                    this.tabType = PropTabType.NormalProp;
                    break;
                case "2":
                    this.tabType = PropTabType.UpgradeProp;
                    break;
                default:
                    break;
            }
        }
    }
    // 请求打开筹码箱道具类解析类
    public class TFOpenChipParameter:ApiParameter
    {
        public string _propId { get; set; }//道具编号
        public string _reduceCount { get; set; }//数量
        public override IDictionary ToDictionary()
        {
            // Both values are sent exactly as set, the prop ID under i and the count under a, with
            // no empty-value filtering unlike the role request classes.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["i"] = this._propId;
            dict["a"] = this._reduceCount;
            return dict;
        }
    }
}
