/*
 * A field-only attribute that carries a tooltip text and a DefaultColor, both fixed at
 * construction and exposed as readonly fields for whatever code reads the attribute.
 */
using System;

namespace VELLAVO.Common
{
    /// <summary>
    /// Inspector中字段的带颜色提示
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TFToolTipAttribute : Attribute
    {
        public readonly string _tooltip;
        public readonly DefaultColor _color;

        public TFToolTipAttribute(string tooltip, DefaultColor color)
        {
            _tooltip = tooltip;
            _color = color;
        }
    }
}
