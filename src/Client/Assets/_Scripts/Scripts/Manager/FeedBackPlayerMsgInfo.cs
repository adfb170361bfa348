/*
 * A feedback message written by the player, read from and written to a dictionary with the same
 * keys a to g in both directions. The item type and the two bool flags are in neither dictionary,
 * so they live only in memory and start at their defaults on every new object.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 玩家发出的反馈
    public class FeedBackPlayerMsgInfo : ApiParameter
    {
        public string m_itemType = "0";
        public string m_msgType = "";
        public string m_quesId = "";
        public string m_quesDesc = "";
        public string m_url = "";
        public string localImageFileName = "";
        public string m_bSendSuccess = "0";
        public string _time = "";
        public bool m_bQuickManualQues = false;         // 从客服回复里点"转人工"发出的问题
        public bool m_bRefreshImgImmediately = false;   // 带本地图片，显示时立即刷新

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            m_msgType = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            m_quesId = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            m_quesDesc = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            m_url = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            localImageFileName = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            // The send result is a string, "0" by default, rather than a bool.
            m_bSendSuccess = ApiParamHelper.GetStringFromIDict(dict, "f", "0");
            _time = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            return true;
        }

        public override IDictionary ToDictionary()
        {
            // Every key is written, even when its value is an empty string.
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = m_msgType;
            dict["b"] = m_quesId;
            dict["c"] = m_quesDesc;
            dict["d"] = m_url;
            dict["e"] = localImageFileName;
            dict["f"] = m_bSendSuccess;
            dict["g"] = _time;
            return dict;
        }
    }
}
