/*
 * Pairs a card id with the remaining countdown time as private fields.
 */
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class UsedTimeRoleExpCard
    {
        private int card_id;
        private long leftTime;//倒计时剩余时间
    }
}
