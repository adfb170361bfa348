/*
 * Drives the waiting panel shown at an empty table. Init looks up the child objects once, hides
 * them and wires the buttons, so it must run before anything else; every reference starts null.
 * RefreshStatus stores the empty-desk notice, switches to the play-now suggestion, writes the
 * button label from the notice's blind info and asks for the room list, which RefreshRoomList
 * later passes to the list view. Status changes all go through SetStatus, which derives each
 * child's visibility from the single current status. The play-now click uses the stored notice to
 * choose between a match request for a given blind and a generic play-now request.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using System.Collections.Generic;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class AKEmptyTableView : UIView
    {
        /// <summary>
        /// SetStatus maps each value to visible children: MatchSuccess shows only the success tip,
        /// SuggestPlayNow shows the change-room tip, play-now button and room list button,
        /// SelectBlind shows the change-room tip and the room list, and None hides all of them.
        /// </summary>
        public enum EmptyTableStatus
        {
            None = 0,
            MatchSuccess,
            SuggestPlayNow,
            SelectBlind
        }

        const string C_WAIT_MATCH_SEC_COUNT_DOWN = "C_WAIT_MATCH_SEC_COUNT_DOWN";
        /// <summary>
        /// Child paths passed to GetChildGameObject or GetChildUIText in Init; renaming a child in
        /// the prefab means changing the matching string here.
        /// </summary>
        const string C_PATH_MATCH_WAIT_TEXT = "Matching/Text/Text";
        const string C_PATH_MATCH_SUCCESS = "Matching_Success";
        const string C_PATH_SUGGEST_CHANGE_ROOM_TIP = "Tip_Change_Table";
        const string C_PATH_PLAY_NOW_BTN = "Button_PlayNow";
        const string C_PATH_PLAY_NOW_BTN_Text = "Button_PlayNow/Text";

        const string C_MATCH_ROOM_LIST_BTN = "Button_Tab";
        const string C_PATH_MENU_LIST_PARENT = "Menu_List";
        const string C_PATH_MENU_LIST_CLICK_TARGET = "Menu_List/Click_RaycastTarget";
        const string C_PATH_MENU_LIST = "Menu_List/List/ComPaymentCode/Viewport/Content";
        const string C_PATH_SCROLLRECT_LIST = "Menu_List/List/ComPaymentCode";

        public const string C_EMPTY_TABLE_COUND_DOWN = "C_EMPTY_TABLE_COUND_DOWN";

        /// <summary>
        /// Every method that changes this field then calls SetStatus with it, so the field and the
        /// visible children stay in step.
        /// </summary>
        public EmptyTableStatus m_CurWaitStatus = EmptyTableStatus.None;

        GameObject v_MatchSuccessTips = null;
        GameObject v_MatchSuggestChangeRoom = null;
        GameObject v_MatchPlayNowBtn = null;
        GameObject v_MatchRoomListBtn = null;
        GameObject v_MatchRoomListParent = null;

        Text v_PlayNowText = null;
        Button v_PlayNowBtn = null;
        Button v_RoomListBtn = null;
        Button v_RoomListBgClickTarget = null;

        AKEmptyRoomListView v_RoomListView = null;
        /// <summary>
        /// Set by RefreshStatus and cleared by ClearInfo; OnClickPlayNow reads its blind to decide
        /// which request to dispatch.
        /// </summary>
        AKEmptyDeskNotify v_CurEmptyDeskNotify = null;

        ScrollRect v_RoomListScrollRect = null;

        public override void FadeIn()
        {
            base.FadeIn();
        }
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);

        }
        /// <summary>
        /// Only dispatches while the panel is active in the hierarchy, so Escape does nothing while
        /// it is hidden; the base implementation is not called, which leaves closing to whatever
        /// handles the event.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            if (gameObject.activeInHierarchy)
            {
                this.dispatcher.Dispatch(ViewEvent.EmptyViewPressEscapeEvent);
            }
        }

        /// <summary>
        /// Any button that Init could not find is skipped, so a missing child leaves that action
        /// without a listener instead of throwing.
        /// </summary>
        private void InitBtnHandle()
        {
            if (null != v_PlayNowBtn)
            {
                v_PlayNowBtn.onClick.AddListener(OnClickPlayNow);
            }

            if (null != v_RoomListBtn)
            {
                v_RoomListBtn.onClick.AddListener(OnClickShowRoomList);
            }

            if (null != v_RoomListBgClickTarget)
            {
                v_RoomListBgClickTarget.onClick.AddListener(OnClickHideRoomList);
            }
        }

        void OnClickPlayNow()
        {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);

            // With a stored notice whose blind is, say, 100, the match request is dispatched with
            // 100 as its payload; with no notice or a zero blind, the play-now request is
            // dispatched with no payload.
            if(v_CurEmptyDeskNotify != null && v_CurEmptyDeskNotify._roomBlindInfo._roomBlind != 0L)
            {
                this.dispatcher.Dispatch(ViewEvent.RequestEmptyDeskMatchGame, v_CurEmptyDeskNotify._roomBlindInfo._roomBlind);
            }
            else
            {
                this.dispatcher.Dispatch(ViewEvent.RequestEmptyDeskPlayNow);
            }
        }

        void OnClickShowRoomList()
        {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);

            // The status is set first so the room list parent is active before its scroll position
            // is changed.
            m_CurWaitStatus = EmptyTableStatus.SelectBlind;
            SetStatus(m_CurWaitStatus);

            if(v_RoomListScrollRect != null && v_RoomListView != null)
            {
                // A ScrollRect's vertical normalized position runs from 0 at the bottom to 1 at
                // the top; the list view supplies the value for its recommended entry.
                v_RoomListScrollRect.verticalNormalizedPosition = v_RoomListView.GetRecommendPosition();
            }
        }

        void OnClickHideRoomList()
        {
            // Closing the list returns to SuggestPlayNow rather than None, so the play-now and
            // room list buttons reappear.
            m_CurWaitStatus = EmptyTableStatus.SuggestPlayNow;
            SetStatus(m_CurWaitStatus);
        }

        /// <summary>
        /// Each lookup runs only while its field is still null, so a second call keeps the
        /// references already found; the found objects are hidden at once, so nothing shows until a
        /// status is set.
        /// </summary>
        public void Init()
        {
            if (null == v_MatchSuccessTips)
            {
                v_MatchSuccessTips = GetChildGameObject(C_PATH_MATCH_SUCCESS);
                v_MatchSuccessTips.SetActive(false);
            }

            if (null == v_MatchSuggestChangeRoom)
            {
                v_MatchSuggestChangeRoom = GetChildGameObject(C_PATH_SUGGEST_CHANGE_ROOM_TIP);
                v_MatchSuggestChangeRoom.SetActive(false);
            }

            if (null == v_MatchPlayNowBtn)
            {
                v_MatchPlayNowBtn = GetChildGameObject(C_PATH_PLAY_NOW_BTN);
                v_MatchPlayNowBtn.SetActive(false);

                if (null != v_MatchPlayNowBtn)
                {
                    v_PlayNowBtn = v_MatchPlayNowBtn.GetComponent<Button>();
                }

                if (null == v_PlayNowText)
                {
                    v_PlayNowText = GetChildUIText(C_PATH_PLAY_NOW_BTN_Text);
                }
            }

            if (null == v_MatchRoomListBtn)
            {
                v_MatchRoomListBtn = GetChildGameObject(C_MATCH_ROOM_LIST_BTN);
                v_MatchRoomListBtn.SetActive(false);

                if (null != v_MatchRoomListBtn)
                {
                    v_RoomListBtn = v_MatchRoomListBtn.GetComponent<Button>();
                }
            }

            if (null == v_MatchRoomListParent)
            {
                v_MatchRoomListParent = GetChildGameObject(C_PATH_MENU_LIST_PARENT);
                v_MatchRoomListParent.SetActive(false);
            }

            if (null == v_RoomListBgClickTarget)
            {
                GameObject bgTarget = GetChildGameObject(C_PATH_MENU_LIST_CLICK_TARGET);
                if(null != bgTarget)
                {
                    // The background gets a Button added at runtime so a click outside the list
                    // can close it through OnClickHideRoomList.
                    v_RoomListBgClickTarget = bgTarget.AddComponent<Button>() as Button;
                }
            }

            if(null == v_RoomListView)
            {
                GameObject listGo = GetChildGameObject(C_PATH_MENU_LIST);
                if(null != listGo)
                {
                    // The room list view component is added to the list content here;
                    // RefreshRoomList and OnClickShowRoomList both depend on it.
                    v_RoomListView = listGo.AddComponent<AKEmptyRoomListView>() as AKEmptyRoomListView;
                }
            }

            if(null == v_RoomListScrollRect)
            {
                GameObject listGo = GetChildGameObject(C_PATH_SCROLLRECT_LIST);
                if(null != listGo)
                {
                    v_RoomListScrollRect = listGo.GetComponent<ScrollRect>();
                }
            }

            InitBtnHandle();

        }
        
        /// <summary>
        /// A null notice is ignored and the current status and stored notice stay as they were.
        /// </summary>
        public void RefreshStatus(AKEmptyDeskNotify param)
        {
            if (null == param)
                return;

            v_CurEmptyDeskNotify = param;
            m_CurWaitStatus = EmptyTableStatus.SuggestPlayNow;
            SetStatus(m_CurWaitStatus);

            RefreshPlayNowText(param._roomBlindInfo);

            // A room list request is sent each time a notice arrives; RefreshRoomList is the
            // method that takes a list and hands it to the list view.
            this.dispatcher.Dispatch(ViewEvent.RequestRoomListInfo);
        }

        /// <summary>
        /// A null or empty list is ignored, so the entries already in the list view stay shown.
        /// </summary>
        public void RefreshRoomList(List<AKBlindRoomInfo> pList)
        {
            if(null != v_RoomListView && null != pList && pList.Count > 0)
            {
                v_RoomListView.SetData(pList);
            }
        }

        /// <summary>
        /// Dropping the notice makes later play-now clicks send the generic request, and status
        /// None hides every status child.
        /// </summary>
        public void ClearInfo()
        {
            v_CurEmptyDeskNotify = null;

            m_CurWaitStatus = EmptyTableStatus.None;
            SetStatus(m_CurWaitStatus);
        }

        /// <summary>
        /// Visibility is computed from the status alone, so calling this twice with the same value
        /// changes nothing; children Init did not find are skipped.
        /// </summary>
        private void SetStatus(EmptyTableStatus status)
        {
            if (null != v_MatchSuccessTips)
            {
                v_MatchSuccessTips.SetActive(EmptyTableStatus.MatchSuccess == status);
            }

            if (null != v_MatchSuggestChangeRoom)
            {
                v_MatchSuggestChangeRoom.SetActive( status == EmptyTableStatus.SuggestPlayNow || status == EmptyTableStatus.SelectBlind);
            }

            if (null != v_MatchPlayNowBtn)
            {
                v_MatchPlayNowBtn.SetActive(EmptyTableStatus.SuggestPlayNow == status);
            }

            if (null != v_MatchRoomListBtn)
            {
                v_MatchRoomListBtn.SetActive(EmptyTableStatus.SuggestPlayNow == status);
            }

            if (null != v_MatchRoomListParent)
            {
                v_MatchRoomListParent.SetActive(EmptyTableStatus.SelectBlind == status);
            }
        }

        /// <summary>
        /// A zero blind in the notice is replaced by the recommended room for the player's chip
        /// count. If the chips fall outside that room's carry range the label is left as it was:
        /// with 5000 chips, min 1000 and max 4000 it returns early, but with min and max both 4000
        /// the chips above max are accepted, since equal bounds are treated as a minimum only.
        /// </summary>
        private void RefreshPlayNowText(AKBlindRoomInfo akRoomInfo)
        {
            if (null != v_PlayNowText && null != akRoomInfo)
            {
                long myChip = UserInfoManager.Instance()._selfBaseInfo._chipsCount;

                if (akRoomInfo._roomBlind == 0)
                {
                    akRoomInfo = RoomListModel.Instance.GetRecommendRoomInfo(myChip);
                    if ((myChip > akRoomInfo._roomCarryMax && akRoomInfo._roomCarryMin != akRoomInfo._roomCarryMax) ||
                        (myChip < akRoomInfo._roomCarryMin))
                    {
                        return;
                    }
                }

                string sCarry = "";
                string sBlind = "";
                string sText = "";
                string sMinStr = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMin.ToString());
                string sMaxStr = FormatUtil.GetFormatSize(akRoomInfo._roomCarryMax.ToString());
                // The carry text is the formatted min, a dash and the formatted max when max is
                // positive and differs from min; otherwise it is Min followed by the formatted
                // min.
                if (akRoomInfo._roomCarryMax > 0)
                {
                    if (akRoomInfo._roomCarryMin == akRoomInfo._roomCarryMax)
                    {
                        sCarry = StringBuilderHelper.GetPathString("Min ", sMinStr);
                    }
                    else
                    {
                        sCarry = StringBuilderHelper.GetPathString(sMinStr, "-", sMaxStr);
                    }
                }
                else
                {
                    sCarry = StringBuilderHelper.GetPathString("Min ", sMinStr);
                }

                sBlind = StringBuilderHelper.GetPathString("Bet ", FormatUtil.GetFormatSize(akRoomInfo._roomBlind.ToString()));

                // The final label joins the localized text, the blind text and the carry text with
                // slashes.
                sText = StringBuilderHelper.GetPathString(  LocalizationManager.Instance().GetLocalizationText("CompareSmall"), " / ", sBlind, " / ", sCarry);

                v_PlayNowText.text = sText;
            }
        }
    }
}
