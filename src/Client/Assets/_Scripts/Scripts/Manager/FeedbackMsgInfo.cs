/*
 * Pairs an item type with slots for a player message and a support reply.
 */
namespace VELLAVO.ApiModel
{
    // 反馈记录的一条：玩家发的("0")或客服回复("1")
    public class FeedbackMsgInfo
    {
        public string itemType = "0";
        public FeedBackPlayerMsgInfo m_playerMsgInfo;
        public FeedbackSystemMsgInfo m_SysMsgInfo;
    }
}
