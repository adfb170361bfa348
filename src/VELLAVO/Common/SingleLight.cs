/*
 * Caches the Image on this object and lets callers set its alpha. The color is set to white with
 * the given alpha, which replaces any tint on the Image.
 */
using VELLAVO.Common;
using VELLAVO.Views;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    public class SingleLight : UIView
    {
        public Image _lightImage;
        protected override void Awake()
        {
            base.Awake();

            // An Image must be on the same object, because SetImageAlpha uses this reference
            // without a check.
            _lightImage = this.gameObject.GetComponent<Image>();
        }

        public void SetImageAlpha(float alpha)
        {
            _lightImage.color = new Color(1f, 1f, 1f, alpha);
        }
    }
}
