/*
 * Init caches the Image component on the same GameObject into _maskImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class CommonMaskView : UIView
    {
        public Image _maskImage;

        public void Init()
        {
            _maskImage = gameObject.GetComponent<Image>();
        }
    }
}
