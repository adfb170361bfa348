/*
 * Shows one list entry as either normal or highlighted by switching two child objects to opposite
 * states.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace VELLAVO.Views {
    internal class PropShopLeftItem: UIView
    {
        private GameObject _normal;
        private GameObject _select;

        internal void Init()
        {
            _normal = GetChildGameObject("PaymentProvider_Normal");
            _select = GetChildGameObject("PaymentProvider_Highlight");
        }

        public void SetSelect(bool bShow)
        {
            // Init must run first; each child is null-checked, so an entry missing either child
            // still switches the other.
            if(_normal != null)
            {
                _normal.SetActive(!bShow);
            }

            if(_select != null)
            {
                _select.SetActive(bShow);
            }
        }
    }
}
