/*
 * View modes of the personal panel, numbered 0 to 4.
 */
namespace VELLAVO.Views
{
    //个人面板开关状态
    public enum EM_PropertyViewType
    {
        None = 0,

        Active = 1,

        Normal = 2,

        OtherWatching = 3,

        SelfWatching = 4,
    }
}
