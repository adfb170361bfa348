/*
 * The card action the player still has to take, where 0 means none.
 */
namespace VELLAVO.Views
{
    public enum EM_CurSelfOperateState
    {
        None = 0,

        WaitDrawCard = 1, //抽卡

        WaitFollowCard = 2, //跟牌

        WaitDiscard = 3, //弃牌
    }
}
