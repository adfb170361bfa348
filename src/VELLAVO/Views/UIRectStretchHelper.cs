/*
 * In Awake, anchors its RectTransform to the parent's corners with zero offsets, so it fills the
 * parent and follows the parent's size. An object without a RectTransform is left unchanged.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 把节点拉伸铺满父节点（适配不同屏幕比例）
    public class UIRectStretchHelper : MonoBehaviour
    {
        private void Awake()
        {
            RectTransform rt = transform as RectTransform;
            if (null != rt)
            {
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.one;
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
            }
        }
    }
}
