/*
 * Shows one payment channel as an entry in a drop-down list, with a normal look and a highlighted
 * look. Init finds the two state roots and their logo and SIM images, and wires the entry's input.
 * A click dispatches "HideRoomShopPopDownView" with the entry's channel. Pressing the entry
 * highlights it, and releasing it dispatches "PointUpRoomShopMoveEvent" with the entry itself.
 * SetChannelInfo stores the channel and fills both looks, so Init must run first because
 * SetChannelInfo writes to the images Init looks up.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Views;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views {
    public class PopDownListItem : UIView {
        /// <summary>
        /// The normal and highlight roots are siblings, and SetSelect keeps exactly one of them
        /// active whenever both were found.
        /// </summary>
        private GameObject _normal;
        private GameObject _select;
        private Image _normalLogo;
        private Image _selectLogo;
        private Image _normalSim;
        private Image _selectSim;

        /// <summary>
        /// Stays null until SetChannelInfo runs, and the click handler does nothing while it is
        /// null.
        /// </summary>
        public Channel _channel;

        internal void Init() {
            _normal = GetChildGameObject("PaymentProvider_Normal");
            _select = GetChildGameObject("PaymentProvider_Highlight");
            _normalLogo = GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_Icon");
            _selectLogo = GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_Icon");
            _normalSim = GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_SIM");
            _selectSim = GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_SIM");

            // The switch sound plays on every click, even when no channel has been assigned yet.
            base.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                Debug.Log("PopDownListItem click");
                if (_channel == null) { return; }
                dispatcher.Dispatch("HideRoomShopPopDownView", _channel);
            });

            // Init adds a listener and a component each time it runs, so it runs once per entry; a
            // second call would double every click and pointer callback.
            MultiPointHandle handle = this.gameObject.AddComponent<MultiPointHandle>();
            if (null != handle) {
                handle.downCallback = delegate () {
                    // Pressing only turns the highlight on; clearing it is left to whoever handles
                    // the pointer-up event.
                    SetSelect(true);
                };
                handle.upCallback = delegate () {
                    // The entry passes itself rather than its channel, so the receiver can tell
                    // which row was released.
                    dispatcher.Dispatch("PointUpRoomShopMoveEvent", this);
                };
            }
        }

        public void SetSelect(bool status) {
            // The null checks let this run safely before Init has found the children.
            if (null != _normal) {
                _normal.SetActive(!status);
            }

            if (null != _select) {
                _select.SetActive(status);
            }
        }

        public void SetChannelInfo(Channel info) {
            _channel = info;
            // Each logo is resized to its sprite's native size, so the layout follows the sprite
            // art.
            _normalLogo.sprite = BaseShopMediator.GetNormalIcon(_channel._channelName);
            _normalLogo.SetNativeSize();
            _selectLogo.sprite = BaseShopMediator.GetTableSelectedIcon(_channel._channelName);
            _selectLogo.SetNativeSize();
            // None hides both SIM badges, and First or Second shows both with matching normal
            // ("_1") and highlight ("_2") sprites. Any other value leaves the badges as a previous
            // channel set them.
            switch (_channel._simCard) {
                case SimCardEnum.None:
                    _normalSim.gameObject.SetActive(false);
                    _selectSim.gameObject.SetActive(false);
                    break;
                case SimCardEnum.First:
                    _normalSim.gameObject.SetActive(true);
                    _selectSim.gameObject.SetActive(true);
                    _normalSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM1_1");
                    _selectSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM1_2");
                    break;
                case SimCardEnum.Second:
                    _normalSim.gameObject.SetActive(true);
                    _selectSim.gameObject.SetActive(true);
                    _normalSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM2_1");
                    _selectSim.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Store_SIM2_2");
                    break;
                default:
                    break;
            }
        }
    }
}
