/*
 * Play-now button overlay. On Awake it hooks its child button to dispatch "AKPlayNow" and, if a
 * parent was already set, attaches itself at that parent's origin and shows itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class PopupPlayNowView : UIView
    {
        protected override void Awake()
        {
            base.Awake();
            Init ();
        }

        Button _playBuuton;
        Transform _parentTransform;

        public void Init()
        {
            _playBuuton = GetChildUIButton ("HallCentre/Panel/Button_PlayNow");
            _playBuuton.onClick.AddListener (PlayNowClick);

            // SetParentTransform only stores the parent; it takes effect when Init runs, which
            // Awake does once.
            if (_parentTransform != null)
            {
                this.gameObject.transform.SetParent (_parentTransform);
                this.gameObject.transform.localPosition = Vector3.zero;
                this.gameObject.SetActive (true);
            }
        }

        public void PlayNowClick()
        {
            dispatcher.Dispatch ("AKPlayNow");
        }

        public void SetParentTransform(Transform pParentTransform)
        {
            if (pParentTransform != null)
            {
                _parentTransform = pParentTransform;
            }
        }
    }
}
