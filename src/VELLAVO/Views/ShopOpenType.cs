/*
 * Holds which shop area to open, plus an optional string selection parameter.
 */
namespace VELLAVO.Views
{
    public class ShopOpenType
    {
        public ShopJumpAreaType _areaType;
        public string _selectParam;
        public ShopOpenType() { }
        public ShopOpenType(ShopJumpAreaType _type)
        {
            _areaType = _type;
        }
    }
}
