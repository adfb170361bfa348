/*
 * Holds the top and bottom colors of a vertical text gradient, white over black by default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    // 文字上下渐变色：上方 firstColor，下方 secondColor
    public class GradientColor : UIBehaviour
    {
        public Color firstColor = Color.white;
        public Color secondColor = Color.black;
    }
}
