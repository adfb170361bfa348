/*
 * One gacha machine card: Refresh binds a NiudanInfo, shows the reward text, currency icons and
 * prices, and subscribes to NiudanTimerManager by niudan id so the free-spin countdown can tick
 * and finish. OnDisable unsubscribes with the same two callbacks. Both buttons route through
 * CheckMoney, which may spin at once for a free single, open a recharge prompt, ask for
 * confirmation when chips would run low, or dispatch "SpinEgg" with a NiudanSpinParam. Refresh
 * must run before any click, because every handler reads _eggInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using strange.extensions.mediation.impl;

namespace VELLAVO.Views
{
    public class EggItem : UIView
    {
        /// <summary>
        /// Null until Refresh. The button handlers and ShowFreeOrPrice dereference it without a
        /// check.
        /// </summary>
        public NiudanInfo _eggInfo { get; private set; }
        private Text _rewardDesc;
        private Image _onceMoneyIcon;
        private Text _oncePriceText;
        private Image _tenMoneyIcon;
        private Text _tenPriceText;
        private GameObject _freeTimeGo;
        private GameObject _freeEFGo;
        private Text _freeCountdownText;
        private Coroutine _freeCountdown;
        private Animation _anim;
        /// <summary>
        /// Set in Refresh. It picks both the balance to compare against and the recharge message
        /// and shop area.
        /// </summary>
        private bool _isChip;
        
        protected override void Awake()
        {
            base.Awake();
            _rewardDesc = GetChildUIText("Image_Bg1/Text");
            _onceMoneyIcon = GetChildUIImage("Button1/Chip/Image_Chip");
            _oncePriceText = GetChildUIText("Button1/Chip/Text");
            _tenMoneyIcon = GetChildUIImage("Button2/Chip/Image_Chip");
            _tenPriceText = GetChildUIText("Button2/Chip/Text");
            _freeTimeGo = GetChildGameObject("Image_Bg2");
            _freeEFGo = GetChildGameObject("Button1/EF_Free");
            _freeCountdownText = GetChildUIText("Image_Bg2/Text");
            _anim = GetComponent<Animation>();
            // Button1 is the single spin. It passes the free flag as it stands at click time, so a
            // free single needs no balance.
            GetChildUIButton("Button1").onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
                CheckMoney(true, _eggInfo._isFree);
            });
            // Button2 is the ten spin and is never sent as free.
            GetChildUIButton("Button2").onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
                CheckMoney(false, false);
            });
        }

        private void OnDisable()
        {
            // The null check covers a card that is disabled before any Refresh. Unsubscribing
            // needs the same method delegates that Refresh registered.
            if (_eggInfo != null)
            {
                NiudanTimerManager.Instance().UpdateListener(_eggInfo._niudanId, false, SecondCallback, FinishCallback);
            }
        }

        public void PlaySpinAnim()
        {
            _anim.Play();
        }
        
        public void Refresh(NiudanInfo info)
        {
            _eggInfo = info;
            _isChip = _eggInfo._moneyType == NiudanInfo.MoneyType.chip;
            _rewardDesc.text = string.Format(LocalizationManager.Instance().GetLocalizationText("EggRewardDesc"),
                info._rewardMinCount);

            // Money types other than chip and diamond leave the icon sprites as they were.
            switch (info._moneyType)
            {
                case NiudanInfo.MoneyType.chip:
                    _onceMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ChipIcon");
                    _tenMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ChipIcon");
                    break;
                case NiudanInfo.MoneyType.diamond:
                    _onceMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Diamonds");
                    _tenMoneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Diamonds");
                    break;
            }

            // The icons are re-enabled before SetNativeSize because a previous free egg may have
            // hidden the single icon. ShowFreeOrPrice then decides the final state.
            if (!_onceMoneyIcon.gameObject.activeInHierarchy) _onceMoneyIcon.gameObject.SetActive(true);
            _onceMoneyIcon.SetNativeSize();

            if (!_tenMoneyIcon.gameObject.activeInHierarchy) _tenMoneyIcon.gameObject.SetActive(true);
            _tenMoneyIcon.SetNativeSize();

            _tenPriceText.text = FormatUtil.GetFormatSize(info._tenPrice);
            // The price state is shown first, then the timer is subscribed, so a tick or finish
            // arriving right away lands on a consistent view.
            ShowFreeOrPrice();
            NiudanTimerManager.Instance().UpdateListener(_eggInfo._niudanId, true, SecondCallback, FinishCallback);
        }

        /// <summary>
        /// A free egg hides the single icon, shows a fixed label and the free effect, and hides the
        /// timer. A paid egg shows the single price and shows the timer only while _freeLeftCount
        /// is above 0.
        /// </summary>
        public void ShowFreeOrPrice()
        {
            if (_eggInfo._isFree)
            {
                _onceMoneyIcon.gameObject.SetActive(false);
                _oncePriceText.text = "ฟรี";
                _freeEFGo.SetActive(true);
                _freeTimeGo.SetActive(false);
            }
            else
            {
                _onceMoneyIcon.gameObject.SetActive(true);
                _oncePriceText.text = FormatUtil.GetFormatSize(_eggInfo._oncePrice);
                _freeEFGo.SetActive(false);
                _freeTimeGo.SetActive(_eggInfo._freeLeftCount > 0);
            }
        }

        public void GoRecharge()
        {
            string contentStr = _isChip ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText(contentStr))
                .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow")).ShowTwoBtn(false)
                .ShowClose(true).ShowBlackBg(true).OKCallBack(delegate
                {
                    ShopOpenType info = new ShopOpenType();
                    // Chip eggs open the Chip shop area. Every other money type opens the GoldBar
                    // area.
                    info._areaType = _isChip ? ShopJumpAreaType.Chip : ShopJumpAreaType.GoldBar;
                    dispatcher.Dispatch("ShowShopView", info);
                }, true));
        }

        private void SecondCallback(string text)
        {
            // The timer manager formats the countdown text before passing it in.
            _freeCountdownText.text = text;
        }

        private void FinishCallback()
        {
            // FinishCallback re-reads _eggInfo._isFree, so the button becomes free only if the
            // info was updated first. The timer panel is then hidden either way.
            ShowFreeOrPrice();
            _freeTimeGo.SetActive(false);
        }

        private void CheckMoney(bool isOnce, bool isFree)
        {
            // A free single skips every balance check. Spin receives isTen = false.
            if (isOnce && _eggInfo._isFree)
            {
                Spin(!isOnce, isFree);
                return;
            }

            long costMoney = isOnce ? _eggInfo._oncePrice : _eggInfo._tenPrice;
            // Chips or diamonds are compared, depending on the egg's money type.
            long havaMoney = _isChip ? UserInfoManager.Instance()._selfBaseInfo._chipsCount : UserInfoManager.Instance()._selfBaseInfo._diamondsCount;
            if (costMoney > havaMoney)
            {
                GoRecharge();
                return;
            }

            // For chip eggs only, a spin that would leave fewer than 5000 chips needs
            // confirmation. For example, holding 12000 with a cost of 8000 leaves 4000, so the
            // confirm window opens and Spin runs only on OK.
            if (_isChip && havaMoney - costMoney < 5000)
            {
                // Literal backslash-n sequences in the localized text become real line breaks.
                // Format argument 0 is the current chip count and argument 1 is the cost.
                string tip = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
                tip = string.Format(tip, UserInfoManager.Instance()._selfBaseInfo._chipsCount, costMoney);
                dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(tip)
                    .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK")).OKCallBack(delegate
                    {
                        Spin(!isOnce, isFree);
                    }, true).ShowBlackBg(true));
                return;
            }

            Spin(!isOnce, isFree);
        }

        /// <summary>
        /// isTen is the inverse of the caller's isOnce. The request is only dispatched here, and
        /// the reward display is handled elsewhere.
        /// </summary>
        private void Spin(bool isTen, bool isFree)
        {
            NiudanSpinParam param = new NiudanSpinParam();
            param._niudanId = _eggInfo._niudanId;
            param._isFree = isFree;
            param._isTen = isTen;
            dispatcher.Dispatch("SpinEgg", param);
        }
    }
}
