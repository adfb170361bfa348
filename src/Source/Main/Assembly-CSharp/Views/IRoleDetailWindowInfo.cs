/*
 * Fluent parameter object for the role detail popup. Each setter returns IRoleDetailWindowInfo so
 * calls can be chained while filling the role info and the confirm event.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // 角色详情弹窗的参数
    public interface IRoleDetailWindowInfo
    {
        TFShopRoleInfo _roleBaseInfo { get; set; }
        IEvent _confirmEvent { get; set; }

        IRoleDetailWindowInfo SetRoleInfo(TFShopRoleInfo info);
        IRoleDetailWindowInfo OKEvent(string strEventName);
        IRoleDetailWindowInfo OKParameter(object eventData);
    }
}
