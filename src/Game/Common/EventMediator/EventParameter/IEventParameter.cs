/*
 * Declares the contract for event parameters: each carries a settable SrcView string.
 */
namespace VELLAVO.Basement
{
    /// <summary>
    /// 事件参数
    /// </summary>
    public interface IEventParameter
    {
        string SrcView { get; set; }
    }
}
