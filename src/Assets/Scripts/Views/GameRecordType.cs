/*
 * Numeric codes for a hand's outcome, cast from the server's integer fields. 0 is also the parse
 * default, so a missing field reads as Lose.
 */
namespace VELLAVO.ApiModel
{
    // 牌局结果类型，也用于技能详情里每一步的类型
    public enum GameRecordType
    {
        Lose = 0,
        CompareWin = 1,
        FollowWin = 2,
        KnockWin = 3,
        ThreeOfKindWin = 4,
        StraightWin = 5,
        FlushWin = 6,
        FullHouseWin = 7,
        FourOfKindWin = 8,
        StraightFlushWin = 9,
        Tied = 10,
        FollowedCard = 11,      // 被跟牌
        FollowCard = 12,        // 跟牌
        Skill = 13,             // 角色技能
    }
}
