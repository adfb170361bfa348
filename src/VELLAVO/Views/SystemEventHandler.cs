/*
 * Forwards pointer down, up, click, enter and exit events from the Unity event system to public
 * delegates that callers assign. An unassigned delegate makes that event do nothing. Enter and
 * exit delegates take no arguments, so the event data is dropped for them. Click, enter and exit
 * are virtual, so subclasses can override them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
/// <summary>
/// 事件代理类
/// </summary>
public class SystemEventHandler: MonoBehaviour,IPointerDownHandler, IPointerUpHandler,IPointerClickHandler,IPointerExitHandler,IPointerEnterHandler
{
    public SystemPointerEventDelegate _OnClick = null;
    public SystemPointerEventDelegate _OnDown = null;
    public SystemPointerEventDelegate _OnUp = null;
    public SystemEventVoidDelegate _OnExit = null;
    public SystemEventVoidDelegate _OnEnter = null;

    // 定义一个代表鼠标悬停的delegate
    public delegate void SystemEventVoidDelegate();
    // 定义一个Pointer的delegate
    public delegate void SystemPointerEventDelegate(PointerEventData evt);
    // 定义一个BaseEventData的delegate
    public delegate void SystemBaseEventDelegate(BaseEventData evt);

	// 鼠标点击
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (_OnClick != null)
            _OnClick(eventData);
    }
	//鼠标向下
	public void OnPointerDown(PointerEventData eventData)
    {
     	if(_OnDown!=null)
			_OnDown(eventData);
	
    }
	//鼠标抬起
	public void OnPointerUp(PointerEventData eventData)
    {
		if(_OnUp!=null)
			_OnUp(eventData);
    }
	//鼠标离开
	public virtual void OnPointerExit(PointerEventData eventData)
    {
		if(_OnExit!=null)
			_OnExit();
    }
	//鼠标进入
	public virtual void OnPointerEnter(PointerEventData eventData)
    {
		if(_OnEnter!=null)
			_OnEnter();
    }
}
}
