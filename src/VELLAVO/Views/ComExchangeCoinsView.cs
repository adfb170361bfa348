/*
 * Popup that shows one diamonds-for-coins exchange offer and passes on the player's confirmation.
 * Awake runs Init, which finds the child widgets by their hierarchy paths and attaches the click
 * handlers. UpdateExchangeInfo must then be called with an offer. It fills in the icon, the coin
 * amount and the diamond price, and it keeps the offer. Both buttons play the close sound and fade
 * the window out. Only the OK button dispatches "SeparateRequestExchangeCoins", and only once an
 * offer has been stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    //弹出兑换金币窗口
    public class ComExchangeCoinsView : UIView
    {
        private GameObject _blackBg;//黑色背景
        private Button _closeButton;//关闭按钮
        private Button _okButton;//确认按钮
        private Text _okButtonBuyText;//确认按钮上的钻石数量
        private Image _goodsIcon;//兑换物品图标
        private Text _goodsCount;//兑换物品数量
        /// <summary>
        /// Set only by UpdateExchangeInfo when it gets a non-null offer; while this stays null, OK
        /// just closes the window.
        /// </summary>
        private DiamondsExchangeGoods _exchangeGoods;//兑换的商品
        protected override void Awake()
        {
            base.Awake();
            Init();
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init()
        {
            _closeButton = GetChildUIButton("Panel/Button_Close");
            _blackBg = GetChildGameObject("BackMask");
            _okButton = GetChildUIButton("Panel/Button_OK");
            _okButtonBuyText = GetChildUIText("Panel/Button_OK/Icon/Text");
            _goodsIcon = GetChildUIImage("Panel/Content/Image_Chip");
            _goodsCount = GetChildUIText("Panel/Content/Text_Save2");
            InitClick();
        }
        private void InitClick()
        {
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(delegate
                {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                    FadeOut(false);
                });
            }
            if (_okButton != null)
            {
                // The window fades out first, then the stored offer is dispatched, so the popup is
                // already closing when the exchange request starts.
                _okButton.onClick.AddListener(delegate
                {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                    FadeOut(false);
                    if (_exchangeGoods != null)
                    {
                        dispatcher.Dispatch("SeparateRequestExchangeCoins", _exchangeGoods);
                    }
                });
            }
        }
        /// <summary>
        /// 设置兑换商品的所需数量和得到的物品
        /// </summary>
        /// <param name="pInfo"></param>
        public void UpdateExchangeInfo(DiamondsExchangeGoods pInfo)
        {
            if (pInfo == null)
            {
                Debug.Log("ComExchangeCoinsView UpdateExchangeInfo, Pinfo = null");
                return;
            }
            _exchangeGoods = pInfo;
            long chips = -1;
            // TryParse writes 0 when it fails, so the -1 start value is always replaced. "5000"
            // gives 5000, and a non-numeric count gives 0; that number picks the chip image id.
            long.TryParse(pInfo._buyCoinsCount, out chips);
            string chipImgId = FormatUtil.ChipImgId(chips);
            string spiriteName = LocalImageLoader.GetSpiriteNameByRewardType("1", chipImgId);
            _goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spiriteName);
            _goodsIcon.SetNativeSize();
            string localizeStr = LocalizationManager.Instance().GetLocalizationText("Chip");
            // The label formats the raw count string and joins it to the localized "Chip" text,
            // while the icon uses the parsed number.
            string pathString = StringBuilderHelper.GetPathString(FormatUtil.MoneyFormatFullWithoutSymbol(pInfo._buyCoinsCount), localizeStr);
            _goodsCount.text = pathString;
            _okButtonBuyText.text = pInfo._costDiamondsCount.ToString();
        }
    }
}
