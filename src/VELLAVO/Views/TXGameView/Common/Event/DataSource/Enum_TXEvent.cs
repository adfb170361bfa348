/*
 * Activity tags are bit values, for example Hot|Limit = 5. Left-bar ids count from 1 to 4.
 */
namespace VELLAVO.Views
{
	//标签显示方式
	public enum EActivityTag
	{
		None = 0,
		Hot = 1,
		New = 2,
		Limit = 4
	}

	//标签显示方式
	public enum EActivityLeftBarID
	{
		None = 0,
		Play = 1,
		Show = 2,
		Rank = 3,
		Choice = 4
	}
}
