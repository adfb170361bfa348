/*
 * Chat message kinds: quick phrases (0) or expressions (1).
 */
namespace VELLAVO.Views
{
	#region 聊天类型
	public enum ChatType
	{
		QuickQuotations,			// 快捷话语
		Expression					// 表情
	}
	#endregion
}
