/*
 * Lists where the personal-info panel was opened from; the two AK entries are aliases of existing
 * values, so FromAKSeat equals 3 and FromAKEmptySeat equals 2.
 */
namespace VELLAVO.Views
{
    // 个人信息面板从哪里打开
    public enum PersonalShowFromType
    {
        FromHallSelfInfo = 0,       // 大厅中自己的信息
        FromHallOhterInfo = 1,      // 大厅中他人的信息
        FromGameOtherSeat = 2,      // 牌桌上他人的头像
        FromGameSelfSeat = 3,       // 牌桌上自己的头像
        FromAKSeat = FromGameSelfSeat,          // AK牌桌上自己的座位
        FromAKEmptySeat = FromGameOtherSeat,    // AK牌桌上他人的座位
    }
}
