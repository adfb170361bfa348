/*
 * Lists the four kinds of target a localized text setting can point at; the members take the
 * values 0 to 3 in declaration order, and each carries a TFEnumLabel caption.
 */
using VELLAVO.Common;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    /// <summary>
    /// 多语言组件配置的文本显示类型
    /// </summary>
    public enum PressType
    {
        [TFEnumLabel("Button的TargetGrapgic")]
        TargetGrapgic,
        [TFEnumLabel("自定义目标Text")]
        CustomTargetText,
        [TFEnumLabel("自定义目标Image")]
        CustomTargetImage,
        [TFEnumLabel("混合目标")]
        MixTarget,
    }
}
