/*
 * Holds the settings for a role-display popup: a list of roles, a title type, a flag for a second
 * button, and for each of the two buttons and for closing, both an event and a delegate. The
 * events are set by name, and the button events also take a separate data object. Every setter
 * method returns IRoleShowWindowInfo, so a caller can build the whole configuration in one chained
 * expression.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // 角色展示弹窗的参数(链式设置)
    public interface IRoleShowWindowInfo
    {
        List<TFBaseRoleInfo> _roleInfoList { get; set; }
        IEvent _buttonOneEvent { get; set; }
        IEvent _buttonTwoEvent { get; set; }
        IEvent _closeEvent { get; set; }
        bool _showTwiceBtn { get; set; }
        RoleShowTitleType _titleType { get; set; }
        RoleShowWindowDelegate _buttonOneCallBack { get; set; }
        RoleShowWindowDelegate _buttonTwoCallBack { get; set; }
        RoleShowWindowDelegate _closeCallBack { get; set; }

        IRoleShowWindowInfo RoleInfos(List<TFBaseRoleInfo> infos);
        IRoleShowWindowInfo SetTitleType(RoleShowTitleType type);
        IRoleShowWindowInfo ShowTwiceBtn(bool flag);
        IRoleShowWindowInfo SetCloseEvent(string strEventName);
        IRoleShowWindowInfo BtnOneEvent(string strEventName);
        IRoleShowWindowInfo BtnOneParameter(object eventData);
        IRoleShowWindowInfo BtnTwoEvent(string strEventName);
        IRoleShowWindowInfo BtnTwoParameter(object eventData);
        IRoleShowWindowInfo BtnOneCallBack(RoleShowWindowDelegate pcwDelegate);
        IRoleShowWindowInfo BtnTwoCallBack(RoleShowWindowDelegate pcwDelegate);
        IRoleShowWindowInfo CloseCallBack(RoleShowWindowDelegate pcwDelegate);
    }
}
