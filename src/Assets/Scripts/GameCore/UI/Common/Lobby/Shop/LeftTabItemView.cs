/*
 * A payment channel button in the shop's left column, holding a normal and a highlighted copy of
 * the same content: a logo, a text label and a SIM badge. Init hides both copies and their logos
 * and texts. SetChannel then shows the logos and SIM badges for a Channel, or SetNormalText shows
 * a text label in place of the logos. SetSelect switches which copy is visible and records the
 * state that IsSelect returns.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    class LeftTabItemView : UIView
    {
        private GameObject _normal;
        private GameObject _select;

        private Image _normalLogo;
        private Image _selectLogo;

        private Text _normalText;
        private Text _selectText;

        private Image _normalSim;
        private Image _selectSim;

        private bool _isSelect;
        public Channel _channel;

        /// <summary>
        /// Must be called before the other methods, which use these cached children without null
        /// checks. The SIM badges are not reset here; only SetChannel changes them.
        /// </summary>
        internal void Init()
        {
            this._normal = this.GetChildGameObject("PaymentProvider_Normal");
            this._select = this.GetChildGameObject("PaymentProvider_Highlight");

            this._normalLogo = this.GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_Icon");
            this._selectLogo = this.GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_Icon");

            this._normalText = this.GetChildUIText("PaymentProvider_Normal/Text");
            this._selectText = this.GetChildUIText("PaymentProvider_Highlight/Text");

            this._normalSim = this.GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_SIM");
            this._selectSim = this.GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_SIM");

            this._isSelect = false;

            this._normal.SetActive(false);
            this._select.SetActive(false);

            this._normalLogo.gameObject.SetActive(false);
            this._selectLogo.gameObject.SetActive(false);

            this._normalText.gameObject.SetActive(false);
            this._selectText.gameObject.SetActive(false);

        }

        /// <summary>
        /// Both logos come from BaseShopMediator by channel name, and native size is applied so
        /// each icon keeps its own proportions.
        /// </summary>
        public void SetChannel(Channel channel)
        {
            this._channel = channel;

            this._normalLogo.gameObject.SetActive(true);
            this._selectLogo.gameObject.SetActive(true);

            this._normalText.gameObject.SetActive(false);
            this._selectText.gameObject.SetActive(false);

            this._normalLogo.sprite = BaseShopMediator.GetNormalIcon(this._channel._channelName);
            this._normalLogo.SetNativeSize();

            this._selectLogo.sprite = BaseShopMediator.GetSelectedIcon(_channel._channelName);
            this._selectLogo.SetNativeSize();

            // SIM badge: None hides both badges, while First and Second load their own normal and
            // highlighted sprites. Any other value keeps the badges as they were.
            switch (this._channel._simCard)
            {
                case SimCardEnum.None:
                    this._normalSim.gameObject.SetActive(false);
                    this._selectSim.gameObject.SetActive(false);
                    break;
                case SimCardEnum.First:
                    this._normalSim.gameObject.SetActive(true);
                    this._selectSim.gameObject.SetActive(true);
                    this._normalSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM1_1");
                    this._selectSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM1_2");
                    break;
                case SimCardEnum.Second:
                    this._normalSim.gameObject.SetActive(true);
                    this._selectSim.gameObject.SetActive(true);
                    this._normalSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM2_1");
                    this._selectSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM2_2");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Text mode: hides the logos and puts the same text in both copies. The SIM badges are
        /// left as they were.
        /// </summary>
        public void SetNormalText(string text)
        {
            this._normalLogo.gameObject.SetActive(false);
            this._selectLogo.gameObject.SetActive(false);

            this._normalText.gameObject.SetActive(true);
            this._selectText.gameObject.SetActive(true);

            this._normalText.text = text;
            this._selectText.text = text;
        }

        /// <summary>
        /// The normal copy shows when unselected and the highlighted copy when selected. A missing
        /// child is skipped, but _isSelect is updated either way.
        /// </summary>
        public void SetSelect(bool bShow)
        {
            if (null != this._normal)
            {
                this._normal.SetActive(!bShow);
            }

            if (null != this._select)
            {
                this._select.SetActive(bShow);
            }
            this._isSelect = bShow;
        }

        public bool IsSelect()
        {
            return this._isSelect;
        }

    }
}
