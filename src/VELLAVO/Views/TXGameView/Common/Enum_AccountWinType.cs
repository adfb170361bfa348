/*
 * Settlement win types. After None, numbering starts at 4, so the values 1 to 3 have no name.
 */
namespace VELLAVO.Views
{
    //结算时的赢牌类型
    public enum EM_AccountWinType
    {
        None = 0,

        ThreeOfKind = 4,

        Straight = 5,

        Flush = 6,

        FullHouse = 7,

        FourOfKind = 8,

        StraightFlush = 9,

        CommonBigWin = 10,

        Winner = 11,

        Tied = 12,
    }
}
