namespace VELLAVO.Common
{
    /// <summary>
    /// TFToolTip提示文字的颜色
    /// </summary>
    public enum DefaultColor
    {
        red,
    }
}
