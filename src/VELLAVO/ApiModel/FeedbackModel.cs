/*
 * Process-wide singleton holding the current user's feedback messages; Clear empties the list in
 * place, so held references to _msgList stay valid.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 当前用户的反馈记录，换账号登录时清空
    public class FeedbackModel
    {
        private static readonly FeedbackModel _instance = new FeedbackModel();
        public static FeedbackModel Instance { get { return _instance; } }

        public List<FeedbackMsgInfo> _msgList = new List<FeedbackMsgInfo>();

        public void Clear()
        {
            _msgList.Clear();
        }
    }
}
