/*
 * Models for the room list. LocalRoomItemConfigApi parses per-slot art names and color strings,
 * which RoomListModel.SetLocalRoomConfig turns into LocalRoomItemConfig entries. RoomItemData
 * joins one room's info with its slot config and activity tasks. RoomActivityInfoList,
 * RoomActivityInfo and RoomActivityTaskInfo parse rooms keyed by small blind, each with its task
 * list, from single-letter keys. PropCostCfg flattens a dictionary of entries into a map from
 * award id to cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 房间列表本地配置api
    /// </summary>
    public class LocalRoomItemConfigApi : ApiParameter
    {
        /// <summary>
        /// Each list holds one value per room slot in order. Index i feeds slot i in
        /// RoomListModel.SetLocalRoomConfig, and a missing entry leaves that slot's default.
        /// </summary>
        public List<string> Name_Image_BG_List = new List<string>();
        public List<string> Name_Image_Chip_List = new List<string>();
        public string Image_Point_Green;
        public string Image_Point_Yellow;
        public string Image_Point_Red;
        /// <summary>
        /// These lists hold HTML color strings that RoomListModel later parses with
        /// ColorUtility.TryParseHtmlString.
        /// </summary>
        public List<string> Color_Room_Text_Assets_List = new List<string>();
        public List<string> Color_Text_Buta_List = new List<string>();
        public List<string> Color_Chip_Number_Text_Outline_List = new List<string>();
        public List<string> Color_Player_Online_Count_List = new List<string>();
        public List<string> Color_EF_Recommend_List = new List<string>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            ApiParamHelper.TryGetStringListFromIDict(dict, "Name_Image_BG", Name_Image_BG_List);
            ApiParamHelper.TryGetStringListFromIDict(dict, "Name_Image_Chip", Name_Image_Chip_List);
            this.Image_Point_Green = ApiParamHelper.GetStringFromIDict(dict, "Image_Point_Green", "");
            this.Image_Point_Yellow = ApiParamHelper.GetStringFromIDict(dict, "Image_Point_Yellow", "");
            this.Image_Point_Red = ApiParamHelper.GetStringFromIDict(dict, "Image_Point_Red", "");
            ApiParamHelper.TryGetStringListFromIDict(dict, "Color_Room_Text_Assets", Color_Room_Text_Assets_List);
            ApiParamHelper.TryGetStringListFromIDict(dict, "Color_Text_Buta", Color_Text_Buta_List);
            // The server keys for the last three lists differ from the field names:
            // "Text_Chip_Number_Outline", "Player_Online_Count" and "EF_Recommend".
            ApiParamHelper.TryGetStringListFromIDict(dict, "Text_Chip_Number_Outline", Color_Chip_Number_Text_Outline_List);
            ApiParamHelper.TryGetStringListFromIDict(dict, "Player_Online_Count", Color_Player_Online_Count_List);
            ApiParamHelper.TryGetStringListFromIDict(dict, "EF_Recommend", Color_EF_Recommend_List);

            // The helpers' results are not checked, so absent keys don't make parsing fail; only a
            // null dictionary returns false.
            return true;
        }

        /// <summary>
        /// 在线人数渐变颜色
        /// </summary>
        public class ColorPlayerNumber : ApiParameter
        {
            /// <summary>
            /// Read from keys "first" and "second", and empty when a key is absent.
            /// </summary>
            public string Color_Gradient_First;
            public string Color_Gradient_Second;

            public override bool FromDictionary(IDictionary dict)
            {
                if (dict == null)
                {
                    return false;
                }

                this.Color_Gradient_First = ApiParamHelper.GetStringFromIDict(dict, "first", "");
                this.Color_Gradient_Second = ApiParamHelper.GetStringFromIDict(dict, "second", "");
                return true;
            }
        }
    }

    /// <summary>
    /// 房间列表本地配置model
    /// </summary>
    public class LocalRoomItemConfig
    {
        /// <summary>
        /// Image names default to empty strings. Color fields stay default(Color), with all
        /// components zero, unless SetLocalRoomConfig writes a parsed value into them.
        /// </summary>
        public string Name_Image_BG = "";
        public string Name_Image_Chip = "";
        public string Image_Point_Green = "";
        public string Image_Point_Yellow = "";
        public string Image_Point_Red = "";
        public Color Color_Room_Text_Assets;
        public Color Color_Text_Buta;
        public Color Color_Text_Chip_Number_Outline;
        /// <summary>
        /// SetLocalRoomConfig never assigns this, so every config keeps this icon name.
        /// </summary>
        public string Image_Player_Icon = "Population_Icon";
        public Color Color_Player_Online_Count;
        public Color Color_EF_Recommend;
    }

    /// <summary>
    /// 房间列表单个数据model
    /// </summary>
    public class RoomItemData
    {
        /// <summary>
        /// Set by RoomListModel.ResetRecommendItem, which marks at most one item true.
        /// </summary>
        public bool bIsRecommendItem;
        /// <summary>
        /// Null when the room's index is past the number of configured slots.
        /// </summary>
        public LocalRoomItemConfig roomItemConfig;
        public AKBlindRoomInfo roomInfo;
        /// <summary>
        /// Null when no shown activity has a small blind equal to the room's blind; otherwise it is
        /// the same list object as that activity's task list.
        /// </summary>
        public List<RoomActivityTaskInfo> listActTaskInfo;
    }

    /// <summary>
    /// 所有房间数据model
    /// </summary>
    public class RoomActivityInfoList : ApiParameter
    {
        public override bool FromList(IList list)
        {
            if (list == null)
            {
                return false;
            }
            IEnumerator enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Each element must be a dictionary. The first one that fails to parse stops the
                // loop with false and leaves the earlier entries in the list.
                IDictionary dict = (IDictionary)enumerator.Current;

                RoomActivityInfo roomActivityInfo = new RoomActivityInfo();
                if (roomActivityInfo.FromDictionary(dict))
                {
                    this._reuqusetList.Add(roomActivityInfo);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        private List<RoomActivityInfo> _reuqusetList = new List<RoomActivityInfo>();
        public List<RoomActivityInfo> listActivityInfo
        {
            get
            {
                return this._reuqusetList;
            }
        }
    }

    /// <summary>
    /// 房间数据和单个房间任务数据
    /// </summary>
    public class RoomActivityInfo : ApiParameter
    {
        /// <summary>
        /// The -1 defaults mark a value missing from the payload.
        /// </summary>
        public int room_level = -1;
        public long small_blind = -1;
        public List<RoomActivityTaskInfo> listRATaskInfo = new List<RoomActivityTaskInfo>();
        public override bool FromDictionary(IDictionary dict)
        {
            room_level = ApiParamHelper.GetIntFromIDict(dict, "a", -1);
            small_blind = ApiParamHelper.GetInt64FromIDict(dict, "b", -1);
            // When the helper reports failure for the task list under "c", the whole entry fails.
            if (!ApiParamHelper.TryGetListFromIDict(dict, "c", listRATaskInfo))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 房间活动任务数据
    /// </summary>
    public class RoomActivityTaskInfo : ApiParameter
    {
        public string url = "";
        public string raward_count = "";
        public string act_condation = "";
        public int achieve_count = -1;
        public int achieve_need = -1;
        public string activity_id = "";
        public string label_id = "";
        /// <summary>
        /// Not parsed from the server. RoomListModel.SetRoomEffectActData sets it on tasks whose
        /// label and activity ids match, and MoveTaskToFirst reads it.
        /// </summary>
        public bool isShowEffect = false;
        public override bool FromDictionary(IDictionary dict)
        {
            url = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            raward_count = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            act_condation = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            achieve_count = ApiParamHelper.GetIntFromIDict(dict, "d", -1);
            achieve_need = ApiParamHelper.GetIntFromIDict(dict, "e", -1);
            // Key "f" holds the label id and "g" the activity id, the reverse of the field order
            // above.
            label_id = ApiParamHelper.GetStringFromIDict(dict, "f", "");
            activity_id = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            return true;
        }
    }

    public class PropCostCfg: ApiParameter
    {
        public Dictionary<string, long> m_propCostCfg = new Dictionary<string, long>();
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            IEnumerator enumerator = dict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Only each entry's value is used and its key is ignored. The value must be a
                // dictionary or the cast throws.
                IDictionary innerObj = (IDictionary)((DictionaryEntry)enumerator.Current).Value;

                string award_id = ApiParamHelper.GetStringFromIDict(innerObj, "a", "");
                Int64 x_cost = ApiParamHelper.GetInt64FromIDict(innerObj, "b", 0);

                // Dictionary.Add throws if two entries carry the same award id.
                m_propCostCfg.Add(award_id, x_cost);
            }
            return true;
        }
    }
}
