/*
 * Three phases of a touch; end and cancel share one value.
 */
namespace VELLAVO.Views
{
	//点击事件类型
	public enum TouchEventType
	{
		TouchEventTypeBegan,
		TouchEventTypeMove,
		TouchEventTypeEndAndCancel,
	}
}
