/*
 * Fluent parameter object for the role gift-pack popup. Each setter returns
 * IRoleGiftPackDetailWindowInfo so calls can be chained while filling the role info and the
 * confirm event.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // 角色礼包详情弹窗的参数
    public interface IRoleGiftPackDetailWindowInfo
    {
        TFShopRoleInfo _roleBaseInfo { get; set; }
        IEvent _confirmEvent { get; set; }

        IRoleGiftPackDetailWindowInfo SetRoleInfo(TFShopRoleInfo info);
        IRoleGiftPackDetailWindowInfo OKEvent(string strEventName);
        IRoleGiftPackDetailWindowInfo OKParameter(object eventData);
    }
}
