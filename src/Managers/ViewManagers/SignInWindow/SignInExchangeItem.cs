/*
 * Drives one exchange card. It shows a reward's name, duration, icon and price, and turns a click
 * into either a not-enough-coins tip or a confirmation dialog. Init must run before SetDetailInfo,
 * because it caches the child objects and registers the click handler. Both the price colour and
 * the click check compare the price against SignInAwardModel.Instance._currentCoins.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;


using UnityEngine.UI;
using strange.extensions.dispatcher.api;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    /// <summary>
    /// 签到兑换
    /// </summary>
    public class SignInExchangeItem : UIView
    {
        private GameObject _itemBgRole;
        private GameObject _itemBgChips;
        //要兑换物品的图像
        private Image _itemIcon;
        //要兑换物品的名字 
        private Text _itemName;
		private Text _itemTime;
		//兑换按钮
		public GameObject _itemBtnGo;
        //要兑换的价格    
        private Text _itemPrice;
        
        /// <summary>
        /// Layout size of the icon, restored after each image change so every icon shows at the
        /// same size.
        /// </summary>
        private Vector2 _orignIconSizeDelta;

		private Button _exchangeBtn;
		private SignInExchangeCell _exchangeCell;
        private Outline _priceLine;


        internal void Init()
        {
            _itemBgRole = GetChildGameObject("Chip/Image_BG_Role");
            _itemBgChips = GetChildGameObject("Chip/Image_BG_Chip");
            _itemIcon = GetChildUIImage("Chip/Image_Chip");
            _itemName = GetChildUIText("Chip/Text_Prize");
			_itemTime = GetChildUIText("Chip/Text_Time");
            _itemPrice = GetChildUIText("Button_R/Text");

            _orignIconSizeDelta = _itemIcon.GetComponent<RectTransform>().sizeDelta;
            _itemIcon.preserveAspect = true;

            _priceLine = _itemPrice.GetComponent<Outline>();

            _exchangeBtn = GetChildUIButton("Button_R");
            // Reads whichever cell the latest SetDetailInfo stored, so a reused card exchanges its
            // current entry. Does nothing before the first SetDetailInfo.
            _exchangeBtn.onClick.AddListener(() =>
            {
                if (null == _exchangeCell)
                {
                    return;
                }

                long price = 0;
                // A price that fails to parse stays 0, so it always passes the coin check below.
                long.TryParse(_exchangeCell._price, out price);

                // With too few coins, a tip with a localized message and ShowTime 2 is dispatched
                // along with a click sound, and no dialog opens.
                if (SignInAwardModel.Instance._currentCoins < price)
                {
                    TipParamConfig param =  new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    param.Content = LocalizationManager.Instance().GetLocalizationText("CoinsNotWorthNotExchange");
                    param.ShowTime = 2;
					dispatcher.Dispatch("ShowCommonTip", param);
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                    return;
                }

                string itemImgId = LocalImageLoader.GetSpiriteNameByRewardType(_exchangeCell._rewardType, _exchangeCell._imgId);

                // The dialog shows the price, the reward description and the reward's image, by
                // URL and by sprite name. Confirming dispatches "LoadChipsBuyGoods" with this cell
                // as its parameter.
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                    .Content(string.Format(LocalizationManager.Instance().GetLocalizationText("ExchangeDefine"), _exchangeCell._price, _exchangeCell._rewardDesc))
                    .ShowImage(true)
                    .ShowImageUrl(_exchangeCell._imgUrl)
                    .ShowImageId(itemImgId)
                    .ShowBlackBg(true)
                    .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                    .OKParameter(_exchangeCell)
                    .OKEvent("LoadChipsBuyGoods", true));
                
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
            });

			_itemBtnGo = GetChildGameObject("Button_R");
            
        }





        /// <summary>
        /// Refreshes every part of the card from info and re-enables the button at the end, undoing
        /// any earlier SetExchangeBtnEnble(false).
        /// </summary>
        public void SetDetailInfo(SignInExchangeCell info)
        {
            _exchangeCell = info;

            // Reward type "3" shows the role background and any other type shows the chip
            // background, so exactly one is active. SetActive is called only when the state
            // changes.
            if (_itemBgRole.activeSelf != (info._rewardType == "3"))
            {
                _itemBgRole.SetActive(info._rewardType == "3");
            }

            if (_itemBgChips.activeSelf != (info._rewardType != "3"))
            {
                _itemBgChips.SetActive(info._rewardType != "3");
            }

            _itemName.text = info._rewardName;

            // -1下架道具
            if (info._time == 0)
            {
                if (!_itemTime.gameObject.activeSelf)
                {
                    _itemTime.gameObject.SetActive(true);
                }

                _itemTime.text = LocalizationManager.Instance().GetLocalizationText("Permanent");//"永久";
            }
            else if (info._time < 0)
            {
                if (_itemTime.gameObject.activeSelf)
                {
                    _itemTime.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!_itemTime.gameObject.activeSelf)
                {
                    _itemTime.gameObject.SetActive(true);
                }

                // A positive value shows as the number followed by the localized singular word
                // when it is 1, or the plural otherwise; for example, 7 gives "7" followed by the
                // "Days" text.
                string time = info._time == 1 ? LocalizationManager.Instance().GetLocalizationText("Day") : LocalizationManager.Instance().GetLocalizationText("Days");
                _itemTime.text = string.Format("{0}{1}", info._time, time);
            }
            
            // 刷新物品的图片
            if (!string.IsNullOrEmpty(info._imgUrl))
            {
                // Success restores the layout size and shows the icon; failure hides it.
                LocalImageLoader.GetInstance().LoadImageTexture(_itemIcon, info._imgUrl, EM_LocalLoaderType.ItemImg,
                  (UnityEngine.UI.Image img, bool ret) =>
                  {
                      if (ret)
                      {
						
                          _itemIcon.rectTransform.sizeDelta = _orignIconSizeDelta;
                          if (!_itemIcon.gameObject.activeSelf)
                          {
							_itemIcon.gameObject.SetActive(true);
						  }
					}
                      else
                      {
                          if (_itemIcon.gameObject.activeSelf)
                          {
							_itemIcon.gameObject.SetActive(false);
						}
                    }
                  });
            }
            else
            {
                // Without a URL, the sprite name is built from the reward type and image id and
                // loaded through the cache.
                string itemImgId = LocalImageLoader.GetSpiriteNameByRewardType(info._rewardType, info._imgId);
                _itemIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(itemImgId);
                _itemIcon.rectTransform.sizeDelta = _orignIconSizeDelta;
            }
            
            // 显示兑换按钮
            if (_itemBtnGo.activeSelf != (info._isCanExchange == 1))
            {
                _itemBtnGo.SetActive(info._isCanExchange == 1);
            }
            // 刷新物品兑换的价格 统一处理
            _itemPrice.text = info._price;
            // _price must hold a whole number in long range, because long.Parse is used here. An
            // unaffordable price is drawn in a fixed dark colour without its outline; an
            // affordable one is white with the outline.
            if (SignInAwardModel.Instance._currentCoins < long.Parse(info._price))
            {
                if (_priceLine != null)
                {
                    _priceLine.enabled = false;
                }
                _itemPrice.color = new Color(0.2196078f, 0.4862745f, 0.4196079f, 1);
            }
            else
            {
                _itemPrice.color = new Color(1, 1, 1, 1);
                if (_priceLine != null)
                {
                    _priceLine.enabled = true;
                }
            }

            SetExchangeBtnEnble(true);
        }

        /// <summary>
        /// Switches the Button component, not the object: the button stays visible, but a disabled
        /// component ignores clicks.
        /// </summary>
        public void SetExchangeBtnEnble(bool isShow)
        {
            if (_exchangeBtn != null)
            {
                _exchangeBtn.enabled = isShow;
            }
        }
    }
}
