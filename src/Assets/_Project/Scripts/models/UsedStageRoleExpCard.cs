/*
 * Pairs a card id with a remaining count as private fields.
 */
namespace VELLAVO.ApiModel
{
    public class UsedStageRoleExpCard
    {
        private int card_id;
        private long leftCount;
    }
}
