/*
 * Places this tip view at the given local position when it is initialized.
 */
using UnityEngine;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class WifiTips : UIView
    {
        public void Init(Vector3 wifiTipPos)
        {
            transform.localPosition = wifiTipPos;
        }
    }
}
