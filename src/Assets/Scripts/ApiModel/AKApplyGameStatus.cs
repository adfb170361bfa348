/*
 * Declares no fields or overrides, so it behaves exactly as its ApiParameter base.
 */
namespace VELLAVO.ApiModel
{
    public class AKApplyGameStatus : ApiParameter
    {
        public AKApplyGameStatus()
        {

        }
    }
}
