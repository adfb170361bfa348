/*
 * Reads an activity-center open-room request from a string-keyed object dictionary into a label
 * id, an activity id, a blind list and an open type. The constructor first maps each enum value's
 * number, written as a string, to that value. It then looks up the "Type" string in that map.
 */
using System;
using System.Collections.Generic;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 活动中心请求数据解析
    /// </summary>
    public class ActivityOpenRoomListData
    {
        public string labelId = "";
        public string actId = "";
        public List<long> listBlind = new List<long>();
        public ActivityCenterOpenRoomType openType = ActivityCenterOpenRoomType.Type_User_Chip_Count;
        /// <summary>
        /// Maps "1" to "5" to the enum members and is rebuilt on every constructor call.
        /// </summary>
        Dictionary<string, ActivityCenterOpenRoomType> OpenTypeDic = new Dictionary<string, ActivityCenterOpenRoomType>();
        public ActivityOpenRoomListData(Dictionary<string,object> openDataDic)
        {
            foreach (ActivityCenterOpenRoomType itemType in Enum.GetValues(typeof(ActivityCenterOpenRoomType)))
            {
                int key = (int)itemType;
                OpenTypeDic[key.ToString()] = itemType;
            }

            if (openDataDic == null)
            {
                return;
            }
            object objLabelId = null;
            if (openDataDic.TryGetValue("LabelId", out objLabelId))
            {
                // The as cast gives null when the value has another type, which replaces the empty
                // default.
                labelId = objLabelId as string;
            }
            object objActId = null;
            if (openDataDic.TryGetValue("ActId", out objActId))
            {
                actId = objActId as string;
            }
            object objBlinds = null;
            if (openDataDic.TryGetValue("Blinds", out objBlinds))
            {
                // Only a List<long> is accepted. Any other type, such as a list of ints, sets
                // listBlind to null.
                listBlind = objBlinds as List<long>;
            }
            object objType = null;
            if(openDataDic.TryGetValue("Type", out objType))
            {
                string strType = objType as string;
                if (!string.IsNullOrEmpty(strType))
                {
                    // A known string such as "3" yields Type_Senior_Room_Level. An unknown one
                    // makes TryGetValue write the enum's zero value, which no member names, over
                    // the default.
                    OpenTypeDic.TryGetValue(strType, out openType);
                }
            }
        }

        public enum ActivityCenterOpenRoomType
        {
            Type_Primary_Room_Level = 1,  //初级房间无需免费币：定入场次数
            Type_Middle_Room_Level = 2,   //中级房间无需免费币：定入场次数
            Type_Senior_Room_Level = 3,   //高级房间无需免费币：定入场次数
            Type_User_Chip_Count = 4,     //用户可进入的任意房间：定入场次数
            Type_Least_Blind = 5,         //大于盲,小于大盲两倍：定入场次数
        }
    }
}
