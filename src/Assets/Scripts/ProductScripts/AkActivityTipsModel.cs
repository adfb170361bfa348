/*
 * Keeps one shared queue of activity progress tips waiting to pop up at the table, keyed by
 * activity id and stage id. Every insert first removes any tip with the same pair and then
 * appends. As a result, the newest tip for a stage sits at the end and duplicates never pile up.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 牌桌上待弹出的活动进度提示: 空闲时弹出，领奖失败的重新放回
    public class AkActivityTipsModel
    {
        private static AkActivityTipsModel _instance;

        private List<AKGameActivityTipIItem> _tipsList = new List<AKGameActivityTipIItem>();

        public static AkActivityTipsModel Instance()
        {
            if (_instance == null)
            {
                _instance = new AkActivityTipsModel();
            }
            return _instance;
        }

        // 同一活动阶段只留最新的一条
        public void SaveAllData(List<AKGameActivityTipIItem> tipsList)
        {
            if (tipsList == null)
            {
                return;
            }
            foreach (AKGameActivityTipIItem tip in tipsList)
            {
                InsertData(tip);
            }
        }

        public void InsertGetRewardFailedData(AKGameActivityTipIItem tip)
        {
            InsertData(tip);
        }

        public List<AKGameActivityTipIItem> GetAllData()
        {
            // Returns the live list, not a copy, so any change the caller makes alters the model.
            return _tipsList;
        }

        // 奖励已在活动中心领取
        public void DeleteData(int actId, int stageId)
        {
            _tipsList.RemoveAll(tip => tip.m_actId == actId && tip.m_stageId == stageId);
        }

        public void Clear()
        {
            _tipsList.Clear();
        }

        private void InsertData(AKGameActivityTipIItem tip)
        {
            if (tip == null)
            {
                return;
            }
            // Example: inserting a second tip for activity 5, stage 2 drops the first one and
            // leaves a single entry at the end.
            DeleteData(tip.m_actId, tip.m_stageId);
            _tipsList.Add(tip);
        }
    }
}
