namespace VELLAVO.ApiModel
{
    // 角色商城开关 goods_switch
    public class ShopRoleSwitch : ApiParameter
    {
    }
}
