/*
 * Stores a display label on a field. Only fields can carry this attribute, and the label is fixed
 * at construction.
 */
using System;

namespace VELLAVO.Common
{
    /// <summary>
    /// 枚举值在Inspector中显示的名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TFEnumLabelAttribute : Attribute
    {
        public readonly string _label;

        public TFEnumLabelAttribute(string label)
        {
            _label = label;
        }
    }
}
