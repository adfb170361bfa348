/*
 * Runs the dialog that unlocks a theme scene with one of three sale options, each with its own
 * duration and price. SetSceneInfo stores the scene in v_CurSceneInfo, fills the option labels and
 * the currency icon, and selects option 1. Toggle clicks then call SetSelectToggle, which records
 * the 1-based choice in v_CurSelectIndex and shows its price. The confirm button runs
 * BuySceneHandle, which recomputes that price, compares it with the user's chips or diamonds, and
 * then asks for confirmation, points the user to the shop, or dispatches the unlock request. Init
 * must run before SetSceneInfo, and SetSceneInfo before any click.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class PropSceneUnlockView : UIView
    {
        private const string C_PATH_SCENE_DESC_TEXT = "Panel/Tip_Text";
        private const string C_PATH_CLOSE_BTN = "Panel/Button_Close";
        private const string C_PATH_CONFIRM_BTN = "Panel/Button_Confirm";
        private const string C_PATH_MONEY_ICON = "Panel/Button_Confirm/Image_Bg1/Chip/Image_Chip";
        private const string C_PATH_MONEY_COUNT_TEXT = "Panel/Button_Confirm/Image_Bg1/Chip/Text";

        private const string C_PATH_TOGGLE_ONE = "Panel/Toggle_Group/Toggle1";
        private const string C_PATH_TOGGLE_TWO = "Panel/Toggle_Group/Toggle2";
        private const string C_PATH_TOGGLE_THREE = "Panel/Toggle_Group/Toggle3";

        private const string C_PATH_TOGGLE_ONE_TEXT = "Panel/Toggle_Group/Toggle1/Label";
        private const string C_PATH_TOGGLE_TWO_TEXT = "Panel/Toggle_Group/Toggle2/Label";
        private const string C_PATH_TOGGLE_THREE_TEXT = "Panel/Toggle_Group/Toggle3/Label";

        private Text v_SceneDesc;
        private Button v_CloseBtn;
        private Button v_ConfirmBtn;
        private Image v_moneyIcon;
        private Text v_moneyCountText;

        private Toggle v_SelectOne;
        private Toggle v_SelectTwo;
        private Toggle v_SelectThree;

        private Text v_SelectOneText;
        private Text v_SelectTwoText;
        private Text v_SelectThreeText;

        /// <summary>
        /// Scene set by SetSceneInfo. The price and purchase methods read its _sellInfoList, so it
        /// must be set before the toggles or the confirm button are used.
        /// </summary>
        private ThemeSceneInfo v_CurSceneInfo;
        /// <summary>
        /// 1-based option chosen by SetSelectToggle (1 to 3, matching _sellInfoList[0] to [2]). 0
        /// means nothing has been chosen yet, and BuySceneHandle rejects it.
        /// </summary>
        private int v_CurSelectIndex = 0;
        public void Init()
        {
            // Each lookup runs only while its field is still null, so a repeated Init reuses the
            // widgets already found.
            if (v_SceneDesc == null)
            {
                v_SceneDesc = GetChildUIText(C_PATH_SCENE_DESC_TEXT);
            }

            if (v_CloseBtn == null)
            {
                v_CloseBtn = GetChildUIButton(C_PATH_CLOSE_BTN);
            }

            if (v_ConfirmBtn == null)
            {
                v_ConfirmBtn = GetChildUIButton(C_PATH_CONFIRM_BTN);
            }

            if (v_moneyIcon == null)
            {
                v_moneyIcon = GetChildUIImage(C_PATH_MONEY_ICON);
            }

            if (v_moneyCountText == null)
            {
                v_moneyCountText = GetChildUIText(C_PATH_MONEY_COUNT_TEXT);
            }

            if (v_SelectOne == null)
            {
                v_SelectOne = GetChildUIToggle(C_PATH_TOGGLE_ONE);
            }

            if (v_SelectTwo == null)
            {
                v_SelectTwo = GetChildUIToggle(C_PATH_TOGGLE_TWO);
            }

            if (v_SelectThree == null)
            {
                v_SelectThree = GetChildUIToggle(C_PATH_TOGGLE_THREE);
            }

            if (v_SelectOneText == null)
            {
                v_SelectOneText = GetChildUIText(C_PATH_TOGGLE_ONE_TEXT);
            }

            if (v_SelectTwoText == null)
            {
                v_SelectTwoText = GetChildUIText(C_PATH_TOGGLE_TWO_TEXT);
            }

            if (v_SelectThreeText == null)
            {
                v_SelectThreeText = GetChildUIText(C_PATH_TOGGLE_THREE_TEXT);
            }
            
            // Handlers are wired after all lookups so that the null checks in InitClikcEvent see
            // the resolved widgets.
            InitClikcEvent();
        }

        public void SetSceneInfo(ThemeSceneInfo pInfo)
        {
            // A null scene leaves the previously shown scene and selection in place.
            if (pInfo == null)
            {
                return;
            }

            v_CurSceneInfo = pInfo;

            // Option labels are written only when there are exactly three sale entries. Any other
            // count keeps the old label texts.
            if(pInfo._sellInfoList.Count == 3)
            {
                v_SelectOneText.text = GetLeftTimeStr(pInfo._sellInfoList[0]._leftTime);
                v_SelectTwoText.text = GetLeftTimeStr(pInfo._sellInfoList[1]._leftTime);
                v_SelectThreeText.text = GetLeftTimeStr(pInfo._sellInfoList[2]._leftTime);
            }

            var desc = LocalizationManager.Instance().GetLocalizationText("PropSceneUnlockDescText");
            // The localized template receives the scene name as its {0} argument.
            v_SceneDesc.text = string.Format(desc, pInfo._sceneName);
            // Only the icon depends on the currency here. The price text is set by SetSelectToggle
            // below.
            if(pInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip)
            {
                v_moneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ChipIcon");
            }
            else
            {
                v_moneyIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Diamonds");
            }

            // Setting the toggles directly resets the visuals to the first option, so they agree
            // with SetSelectToggle(1).
            v_SelectOne.isOn = true;
            v_SelectTwo.isOn = false;
            v_SelectThree.isOn = false;

            SetSelectToggle(1);
        }

        private void InitClikcEvent()
        {
            if (v_CloseBtn != null)
            {
                v_CloseBtn.onClick.AddListener(()=> {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
                    FadeOut(false);
                });
            }

            if (v_ConfirmBtn != null)
            {
                v_ConfirmBtn.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
                    BuySceneHandle();
                });
            }

            if (v_SelectOne != null)
            {
                // Assigning onClick replaces any earlier handler on that object. Each toggle
                // always maps to a fixed option number.
                EventTriggerListener.Get(v_SelectOne.gameObject).onClick = OnToggleOneClick;
            }

            if (v_SelectTwo != null)
            {
                EventTriggerListener.Get(v_SelectTwo.gameObject).onClick = OnToggleTwoClick;
            }

            if (v_SelectThree != null)
            {
                EventTriggerListener.Get(v_SelectThree.gameObject).onClick = OnToggleThreeClick;
            }
        }

        private void OnToggleOneClick(GameObject go)
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
            SetSelectToggle(1);
        }

        private void OnToggleTwoClick(GameObject go)
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
            SetSelectToggle(2);
        }

        private void OnToggleThreeClick(GameObject go)
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0, true);
            SetSelectToggle(3);
        }

        private void SetSelectToggle(int index)
        {
            // With fewer than three entries nothing changes, so v_CurSelectIndex and the price
            // text keep their old values. An index other than 1 to 3 is also ignored.
            if(v_CurSceneInfo._sellInfoList.Count >= 3)
            {
                if(index == 1)
                {
                    v_CurSelectIndex = 1;
                    // The option number is 1-based and reads the entry one position below it. For
                    // example, option 2 shows the price of _sellInfoList[1].
                    v_moneyCountText.text = GetCurPrice(v_CurSceneInfo._sellInfoList[0]);
                }
                else if(index == 2)
                {
                    v_CurSelectIndex = 2;
                    v_moneyCountText.text = GetCurPrice(v_CurSceneInfo._sellInfoList[1]);
                }
                else if(index == 3)
                {
                    v_CurSelectIndex = 3;
                    v_moneyCountText.text = GetCurPrice(v_CurSceneInfo._sellInfoList[2]);
                }
            }
        }

        private string GetLeftTimeStr(int leftSecs)
        {
            // A left time of -1 marks a permanent unlock, which gets a localized label instead of
            // a duration.
            if (leftSecs == -1)
            {
                return LocalizationManager.Instance().GetLocalizationText("SceneForever");
            }
            else
            {
                return VELLAVO.CtrlEvent.BackpackUtil.FormatTime(leftSecs, 2, 2);
            }
        }

        private string GetCurPrice(ThemeSceneInfo.SceneSellInfo pInfo)
        {
            // Permanent offers show the full price, because discounts apply only to timed ones.
            if (pInfo._leftTime == -1)
            {
                return pInfo._sellPrice.GetFormatSize();
            }
            else
            {
                // _discountInfo is a percentage, with 0 treated as 100 (no discount). Integer
                // division truncates: 85% of 999 gives 84915 / 100 = 849. BuySceneHandle repeats
                // this formula so the amount charged matches the amount shown.
                return ((((pInfo._discountInfo == 0) ? 100 : pInfo._discountInfo) * pInfo._sellPrice / 100).ToString()).GetFormatSize();
            }
        }

        //剩余时间格式化输出
        private string FormatTime(int second)
        {
            string day = LocalizationManager.Instance().GetLocalizationText("Day");
            string hour = LocalizationManager.Instance().GetLocalizationText("Hour");
            string minute = LocalizationManager.Instance().GetLocalizationText("Minute");
            string sec = LocalizationManager.Instance().GetLocalizationText("Second");
            if (second > 86400)
            {
                return FormatUtil.SecondsToDH_WithUnit(second, day, hour);
            }
            else if (second > 3600 &&
                second <= 86400)
            {
                return FormatUtil.SecondsToHM_WithUnit(second, hour, minute);
            }
            else if (second > 60 &&
            second <= 3600)
            {
                return FormatUtil.SecondsToMS_WithUnit(second, minute, sec);
            }
            else if (second <= 60)
            {
                return second.ToString() + sec;
            }
            else
            {
                return "";
            }
        }

        private void BuySceneHandle()
        {
            // Rejects no selection (0) or an out-of-range index before indexing _sellInfoList with
            // v_CurSelectIndex - 1.
            if (v_CurSelectIndex > 0 && v_CurSelectIndex < 4)
            {
                int buyIndex = v_CurSelectIndex - 1;
                long buyMoney = 0;              
                if (v_CurSceneInfo._sellInfoList[buyIndex]._leftTime == -1)
                {
                    buyMoney = v_CurSceneInfo._sellInfoList[buyIndex]._sellPrice;
                }
                else
                {
                    int discount = 100;
                    if (v_CurSceneInfo._sellInfoList[buyIndex]._discountInfo != 0)
                    {
                        discount = v_CurSceneInfo._sellInfoList[buyIndex]._discountInfo;
                    }

                    buyMoney = (int)discount * v_CurSceneInfo._sellInfoList[buyIndex]._sellPrice / 100;
                }
                // The user's balance in the scene's unlock currency, chips or diamonds.
                long haveMoney = v_CurSceneInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip
                    ? UserInfoManager.Instance()._selfBaseInfo._chipsCount : UserInfoManager.Instance()._selfBaseInfo._diamondsCount;

                // An affordable chip purchase that would leave fewer than 5000 chips asks for
                // confirmation first. For example, 6000 chips against a price of 2000 leaves 4000,
                // so the dialog appears and OK sends the request. Diamond purchases never take
                // this path.
                if (v_CurSceneInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip
                    && (UserInfoManager.Instance()._selfBaseInfo._chipsCount - buyMoney) < 5000L
                    && UserInfoManager.Instance()._selfBaseInfo._chipsCount >= buyMoney)
                {
                    // Literal backslash-n sequences in the localized text become real line breaks.
                    // {0} receives the current chip count and {1} the cost.
                    string confirmMessage = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
                    confirmMessage = string.Format(confirmMessage, UserInfoManager.Instance()._selfBaseInfo._chipsCount, buyMoney);
                    dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(confirmMessage)
                        .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                        .OKCallBack(()=> { RequestUnlock(); }, true).ShowBlackBg(true));
                }
                else if (haveMoney < buyMoney)
                {
                    // Reached for either currency when the balance is below the price, for example
                    // 1000 chips against a price of 2000.
                    bool bChip = v_CurSceneInfo.GetUnLockMoneyType() == ThemeSceneInfo.UnLockMoneyType.Chip ? true : false;
                    ShowNotEnoughMoneyTip(bChip);
                }
                else
                {
                    // The purchase is affordable and leaves enough behind, so the request goes out
                    // without any dialog.
                    RequestUnlock();
                }
            }
            else
            {
                Debug.LogWarning("PropSceneUnlockView BuySceneHandle failed");
            }
        }

        private void ShowNotEnoughMoneyTip(bool isChip)
        {
            bool bChip = isChip;
            // The tip text depends on the currency. Its single OK button opens the shop at the
            // matching area, and a close button dismisses it instead.
            string tipStr = bChip == true ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                    .Content(LocalizationManager.Instance().GetLocalizationText(tipStr))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow"))
                    .OKCallBack(() => { 
                        OnClickedShop(bChip ? ShopJumpAreaType.CHIP_TYPE : ShopJumpAreaType.DIAMONDS_TYPE);
                        }, true).ShowTwoBtn(false).ShowClose(true).ShowBlackBg(true));
        }

        /// <summary>
        /// Opens the shop view at the given area through the dispatcher. The diamonds area is the
        /// default.
        /// </summary>
        private void OnClickedShop(ShopJumpAreaType shopType = ShopJumpAreaType.DIAMONDS_TYPE)
        {
            ShopOpenType tShopOpenType = new ShopOpenType();
            tShopOpenType._areaType = shopType;
            dispatcher.Dispatch("ShowShopView", tShopOpenType);
        }

        private void RequestUnlock()
        {
            // The request carries the scene ID and the 1-based option number as a string, so
            // choosing option 2 sends "2".
            UnlockSceneApiParameter pParameter = new UnlockSceneApiParameter();
            pParameter._sceneID = v_CurSceneInfo._sceneID;
            pParameter._unlockSelectType = v_CurSelectIndex.ToString();
            Debug.LogFormat("RequestUnlockScene _unlockSelectType:{0}", v_CurSelectIndex.ToString());
            dispatcher.Dispatch("RequestUnlockScene", pParameter);
        }
    }
}
