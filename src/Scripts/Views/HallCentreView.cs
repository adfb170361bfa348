/*
 * A hall centre panel with three buttons: lobby opens the room list, coming-soon shows a localized
 * tip, and play-now either joins a recommended room or dispatches a generic quick play.
 * RefreshPlayNowRecommendText picks a room for the player's chip count, stores it in
 * _playNowRoomInfo and writes a bet and carry summary under the play-now button. The click handler
 * reads that stored room. Init must run first so the buttons and label exist.
 */
using UnityEngine;
using strange.extensions.mediation.api;
using UnityEngine.UI;
using DG.Tweening;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class HallCentreView : UIView
    {
        Button _playNowBtn;
        Button _lobbyBtn;
        Button _comingSoonBtn;
        Text _playNowRecommendText;
        /// <summary>
        /// Null means no room fits the player, which makes play-now dispatch AKPlayNow instead of a
        /// blind match.
        /// </summary>
        AKBlindRoomInfo _playNowRoomInfo;      
        
        public void Init()
        {
            InitClick();
        }

        private void InitClick()
        {
            _lobbyBtn = GetChildUIButton("Panel/Button_Lobby");
            _lobbyBtn.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowRoomListView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });
            _comingSoonBtn = GetChildUIButton("Panel/Button_ComingSoon");
            _comingSoonBtn.onClick.AddListener(() =>
            {
                TipParamConfig inf = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                inf.Content = LocalizationManager.Instance().GetLocalizationText("ComingSoon");
                inf.ShowTime = 2;
                dispatcher.Dispatch("ShowCommonTip", inf);
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            _playNowBtn = GetChildUIButton("Panel/Button_PlayNow");
            GetChildUIButton("Panel/Button_PlayNow").onClick.AddListener(() =>
            {
                // With a stored room, only its blind goes into the match request.
                if(_playNowRoomInfo != null)
                {
                    AKApplyBlindMatch akApplyBlindMatch = new AKApplyBlindMatch();
                    akApplyBlindMatch._roomSmallBlind = _playNowRoomInfo._roomBlind;
                    dispatcher.Dispatch("AKJoinRoomShowAni", akApplyBlindMatch);
                }
                else
                {
                    dispatcher.Dispatch("AKPlayNow");
                }
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            _playNowRecommendText = GetChildUIText("Panel/Button_PlayNow/Text");
            // Blank until a recommendation passes the carry check.
            _playNowRecommendText.text = "";
        }

        public void RefreshPlayNowRecommendText()
        {
            long myCoins = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            AKBlindRoomInfo akRoomInfo = RoomListModel.Instance.GetRecommendRoomInfo(myCoins);
            RefreshPlayNowRecommendText(akRoomInfo);
        }

        /// <summary>
        /// Returns false when the room is null, leaving any earlier recommendation and text in
        /// place. It also returns false, after clearing the stored room, when chips fall outside
        /// the carry range. Example: carry 1000–5000 with 6000 chips makes isCoinsLarger true. A
        /// room with min equal to max fails only on the lower bound.
        /// </summary>
        public bool RefreshPlayNowRecommendText(AKBlindRoomInfo akRoomInfo)
        {
            if(akRoomInfo == null)
            {
                return false;
            }
            _playNowRoomInfo = akRoomInfo;
            string carryStr = "";
            string betStr = "";
            string recommendStr = "";
            if (akRoomInfo != null)
            {
                long myCoins = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                bool isCoinsLarger = myCoins > akRoomInfo._roomCarryMax && akRoomInfo._roomCarryMin != akRoomInfo._roomCarryMax; // 符合推荐--自己上限大于场次上限--剔除场次上限和下限都为0的场次
                bool isCoinsSmaller = myCoins < akRoomInfo._roomCarryMin; // 符合推荐--自己下限小于场次下限
                if (isCoinsLarger || isCoinsSmaller)
                {
                    _playNowRoomInfo = null;
                    return false;
                }
                string carryMin = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMin.ToString());
                string carryMax = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMax.ToString());
                // Carry text is "min-max" for a real range, and "Min x" when min equals max or max
                // is 0 or less.
                if (akRoomInfo._roomCarryMax > 0)
                {
                    if(akRoomInfo._roomCarryMin == akRoomInfo._roomCarryMax)
                    {
                        carryStr = StringBuilderHelper.GetPathString(new string[] { "Min ", carryMin });
                    }
                    else
                    {
                        carryStr = StringBuilderHelper.GetPathString(new string[] { carryMin,"-", carryMax });
                    }
                }
                else
                {
                    carryStr = StringBuilderHelper.GetPathString(new string[] { "Min ", carryMin });
                }
                
                betStr = StringBuilderHelper.GetPathString(new string[] { "Bet ", FormatUtil.GetFormatSize(akRoomInfo._roomBlind.ToString()) });
                // Result reads as the localized CompareSmall label, then "Bet" with the blind,
                // then the carry text, joined by " / ".
                recommendStr = StringBuilderHelper.GetPathString(new string[] {LocalizationManager.Instance().GetLocalizationText("CompareSmall"), " / ", betStr ," / ", carryStr });
            }
            if(_playNowRecommendText != null)
            {
                _playNowRecommendText.text = recommendStr;
            }
            return true;
        }

        public override void FadeIn()
        {
            base.FadeIn();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
        }

        /// <summary>
        /// 刷新中间按钮的状态
        /// </summary>
        public void RefreshCenterBtnState(bool isShow)
        {
            // Play-now uses interactable, while the other two turn the Button component's enabled
            // flag off, which stops their clicks.
            if (_playNowBtn != null)
            {
                _playNowBtn.interactable = isShow;
            }
            if (_lobbyBtn != null)
            {
                _lobbyBtn.enabled = isShow;
            }
            if (_comingSoonBtn != null)
            {
                _comingSoonBtn.enabled = isShow;
            }
        }
    }
}
