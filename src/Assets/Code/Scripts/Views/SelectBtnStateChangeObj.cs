/*
 * Plain holder of two object references; it switches nothing itself.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 页签按钮的选中/未选中两种显示
    public class SelectBtnStateChangeObj
    {
        public GameObject goHighlight;
        public GameObject goNormal;
    }
}
