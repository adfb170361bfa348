/*
 * Drives one row of an activity list: given an AKActivityDetail, it shows either a normal stage
 * row or a star-ranking row, picked by the activity type. Init must run first, because it caches
 * every child widget and wires the buttons, and the later methods quietly skip any widget that was
 * not found. For normal rows, _refreshShowingRoot picks a single action area from the button type:
 * claim, progress, go-to-room, detail, or already-claimed. That choice reads the current room
 * blind, whether a game is running, and the player's chip count, so it runs again whenever the
 * object is enabled. Clicks only dispatch events ("GetAward", "AK_BtnGoToTargetRoom",
 * "ShowActivityWindow", "ShowCommonTip"); another class handles them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class AKActivityItem : ScrollItem
    {
        /// <summary>
        /// The detail currently shown; SetItemData compares against this reference to skip
        /// rebinding the same object.
        /// </summary>
        private AKActivityDetail m_CurDetail;

        public AKActivityDetail ActovityDetail{ get { return m_CurDetail; } }

        /// <summary>
        /// Progress label format, e.g. progress 3 and need 10 give "3/10".
        /// </summary>
        private const string C_STR_PROGRESS_TEXT = "{0}/{1}";

        /************************ Normal ****************************/
        private Text m_textNormalTitle;
        private Text m_textNormalContent;
        private Text m_textAward;
        private Image m_imgAward;
        private Image m_imgAwardProgress;
        private RectTransform m_rectAwardProgress;
        private Text m_textAwardProgress;
        private GameObject m_goProgressMask;
        private Button m_btnAllItem;
        private Button m_BtnGetAward;
        private Button m_BtnGetDetail;
        private Button m_BtnGoToTarget;
        private GameObject m_RootProgress;
        private GameObject m_goAlreadyGetAward;
        private AKActivityView activityView;
        private Transform tfGetRewardLight;
        private Text m_textTip;
        private GameObject m_goLogo;
        private GameObject m_goNormal;
        private RectTransform m_rectProgress2;
        /// <summary>
        /// Design size of the reward image, read once in _initView; it stays zero if the image was
        /// not found, and then the load callback never reactivates the image.
        /// </summary>
        private Vector2 rewardIconSize = Vector2.zero;
        /************************ Start Ranking ****************************/
        private GameObject m_goStarRanking;

        private Text m_textStarTitle;
        private Image m_imgRankIcon;
        private Text m_textStarNum;
        private Text m_textRankNum;
        private Text m_textStarDesc;

        public override void Init ()
        {
            _initView ();
            _initClickEvent ();
        }

        void _initView ()
        {
            // Every path is relative to this item's transform; a missing child leaves its field
            // null, and each use checks for that.
            m_goNormal = GetChildGameObject ("Normal");
            m_textNormalTitle = GetChildUIText ("Normal/BG/Text_Title");
            m_textNormalContent = GetChildUIText ("Normal/Text_Content");
            m_textAward = GetChildUIText ("Reward/Text_Chip");
            m_imgAward = GetChildUIImage ("Reward/Image_Chip");
            if (null != m_imgAward) {
                rewardIconSize = m_imgAward.rectTransform.sizeDelta;
            }
            m_goLogo = GetChildGameObject ("Reward/Image_Icon");
            m_imgAwardProgress = GetChildUIImage ("Normal/Progress/Image_Progress_1");
            m_rectAwardProgress = GetChildUIRectTransform ("Normal/Progress/Progress_2");
            m_goProgressMask = GetChildGameObject ("Normal/Progress/Image_Progress_Mask");
            m_textAwardProgress = GetChildUIText ("Normal/Progress/Text_Progress");
            m_BtnGetAward = GetChildUIButton ("Normal/Button_GetAward");
            m_BtnGetDetail = GetChildUIButton ("Normal/Button_GetDetail");
            m_BtnGoToTarget = GetChildUIButton ("Normal/Button_GoToTarget");
            m_RootProgress = GetChildGameObject ("Normal/Progress");
            m_goAlreadyGetAward = GetChildGameObject ("Normal/AlreadyGetAward");
            m_textTip = GetChildUIText ("Normal/Text_Tip");
            m_rectProgress2 = GetChildUIRectTransform ("Normal/Progress/Progress_2/Image_Progress_2");
            tfGetRewardLight = transform.Find ("Normal/EF_Light");

            // The AKActivityView is expected exactly five ancestors above this item; it is needed
            // by _getNeedShowProgressInfo to ask whether a game is running.
            Transform tfActivityView = transform.parent.parent.parent.parent.parent;
            if (null != tfActivityView) {
                activityView = tfActivityView.GetComponent<AKActivityView> ();
            }
            // The Button on the row itself; clicking anywhere on the row does the same as the
            // detail button.
            m_btnAllItem = GetComponent<Button> ();
            m_goStarRanking = GetChildGameObject ("StarRanking");
            m_textStarTitle = GetChildUIText ("StarRanking/BG/Text_Title");
            m_imgRankIcon = GetChildUIImage ("StarRanking/Image_Ranking");
            m_textStarNum = GetChildUIText ("StarRanking/Text_Score");
            m_textRankNum = GetChildUIText ("StarRanking/Text_Ranking/Text_Num");
            m_textStarDesc = GetChildUIText ("StarRanking/Text_Content");
        }

        void _initClickEvent ()
        {
            // Each button gets one listener that plays a click sound and then calls its handler,
            // so Init should run once per item, or the listeners stack up.
            if (null != m_BtnGetAward) {
                m_BtnGetAward.onClick.AddListener (delegate {
                    SoundManager.Instance().PlayActionSound ("CommonClickBtn", 0, true);
                    _onClickGetAward ();
                });
            }

            if (null != m_BtnGetDetail) {
                m_BtnGetDetail.onClick.AddListener (delegate {
                    SoundManager.Instance().PlayActionSound ("CommonOpenPopWindow", 0, true);
                    _onClickGetDetail ();
                });
            }

            if (null != m_BtnGoToTarget) {
                m_BtnGoToTarget.onClick.AddListener (delegate {
                    SoundManager.Instance ().PlayActionSound ("CommonClickBtn", 0, true);
                    _onClickGoToTargetRoom ();
                });
            }

            if (null != m_btnAllItem) {
                m_btnAllItem.onClick.AddListener (delegate {
                    SoundManager.Instance ().PlayActionSound ("CommonClickBtn", 0, true);
                    _onClickGetDetail ();
                });
            }
        }

        /// <summary>
        /// A null pData hides the row. Passing the same detail instance again is a no-op, so
        /// changed fields on that same object are not redrawn here; OnEnable only refreshes the
        /// action area.
        /// </summary>
        public override void SetItemData (object pData)
        {
            if (null == pData) {
                gameObject.SetActive (false);
                return;
            }
            if (m_CurDetail == pData) {
                return;
            }
            m_CurDetail = (AKActivityDetail)pData;
            if (null == m_CurDetail) {
                return;
            }

            if (null != m_textAward) {
                m_textAward.text = m_CurDetail.m_rewardName.ToString ();
            }

            // The image load is asynchronous. The placeholder logo stays visible only while the
            // load has not succeeded, and the award image is shown again only when the load
            // succeeds and a nonzero design size was captured.
            LocalImageLoader.GetInstance ().LoadImageTexture (m_imgAward, m_CurDetail.m_iconUrl
                , EM_LocalLoaderType.ActivityImg, delegate(Image img, bool ret) {
                    if (null != m_goLogo) {
                        m_goLogo.gameObject.SetActive (!ret);
                    }
                    if (ret == true && null != m_imgAward && false == rewardIconSize.Equals (Vector2.zero)) {
                        m_imgAward.gameObject.SetActive (true);
                    }
                });

            // Activity type "3" is the star-ranking layout; every other value, including unknown
            // ones, uses the normal layout.
            bool bNormal = !m_CurDetail.m_actType.Equals ("3");
            ShowNormalItem (bNormal);
            if (bNormal) {
                if (null != m_textNormalTitle) {
                    m_textNormalTitle.text = m_CurDetail.m_title;
                }

                if (null != m_textNormalContent) {
                    m_textNormalContent.text = m_CurDetail.m_stageDesc;
                }
                _refreshShowingRoot ();
            } else {
                if (null != m_textStarTitle) {
                    m_textStarTitle.text = m_CurDetail.m_title;
                }

                // The rank icon is looked up again here rather than reusing the field cached in
                // _initView.
                m_imgRankIcon = GetChildUIImage ("StarRanking/Image_Ranking");
                AKActivityDetail.AKActivityStarRankInfo rankInfo = m_CurDetail.m_starRankInfo;
                // With no rank info, the title is set but the icon, score, ranking and description
                // keep whatever values they had before.
                if (null == rankInfo) {
                    return;
                }
                LocalImageLoader.GetInstance ().LoadImageTexture (m_imgRankIcon, rankInfo.m_url
                    , EM_LocalLoaderType.ActivityImg, delegate(Image img, bool ret) {            
                        if (ret == true && null != img) {
                            img.gameObject.SetActive (true);
                        }
                    });

                if (null != m_textStarNum) {
                    m_textStarNum.text = rankInfo.m_num;
                }

                if (null != m_textRankNum) {
                    // Unranked entries get a trailing "+", e.g. ranking "100" with m_isRank false
                    // shows "100+".
                    string _flag = rankInfo.m_isRank == true ? "" : "+";
                    m_textRankNum.text = string.Format ("{0}{1}", rankInfo.m_ranking, _flag);
                }

                if (null != m_textStarDesc) {
                    m_textStarDesc.text = rankInfo.m_desc;
                }
            }
        }

        /// <summary>
        /// Unity calls this on every enable. The normal action area is recomputed because the room
        /// blind, game state and chips can change while the row is hidden.
        /// </summary>
        public void OnEnable ()
        {
            if (m_CurDetail == null) {
                return;
            }

            if (!m_CurDetail.m_actType.Equals ("3")) {
                _refreshShowingRoot ();
            }
        }

        /// <summary>
        /// 显示普通活动项（如果是false则显示排名）
        /// </summary>
        /// <param name="bShow">If set to <c>true</c> b show.</param>
        public void ShowNormalItem (bool bShow)
        {
            if (null == m_goNormal || null == m_goStarRanking) {
                return;
            }
            m_goNormal.SetActive (bShow);
            m_goStarRanking.SetActive (!bShow);
        }

        /// <summary>
        /// Only changes interactability, not visibility. The mediator uses it to block repeated
        /// claims while a request is in flight.
        /// </summary>
        public void RefreshBtnEnble (bool isShow)
        {
            if (m_BtnGetAward != null) {
                m_BtnGetAward.interactable = isShow;
            }
        }

        /// <summary>
        /// Needs all six widgets; if any is missing, nothing changes. Everything is hidden first,
        /// so exactly one area is left visible for known button types, and none for unknown ones.
        /// </summary>
        void _refreshShowingRoot ()
        {
            if (null == m_RootProgress || null == m_BtnGetAward || null == m_BtnGetDetail || null == m_BtnGoToTarget || null == m_goAlreadyGetAward || null == m_textTip) {
                return;
            }

            m_RootProgress.SetActive (false);
            m_BtnGetAward.gameObject.SetActive (false);
            m_BtnGetDetail.gameObject.SetActive (false);
            m_BtnGoToTarget.gameObject.SetActive (false);
            m_goAlreadyGetAward.SetActive (false);
            m_textTip.gameObject.SetActive (false);

            ShowLight (false);

            string strBtnType = m_CurDetail.m_btnType;
            switch (strBtnType) {
            // "1": the reward can be claimed, so the claim button shows with the highlight effect.
            case "1":
                m_BtnGetAward.gameObject.SetActive (true);
                ShowLight (true);
                break;
            // "2": still in progress. The progress ring shows only when the player is in an
            // eligible room or in a game; otherwise the row offers a room that fits the player's
            // chips, or a tip explaining why none does.
            case "2":
                if (true == _getNeedShowProgressInfo ()) {
                    _refreshProgressInfo ();
                    m_RootProgress.gameObject.SetActive (true);
                    break;
                } else {
                    long roomBlind = 0;
                    bool isOverTopChip = _checkChipMatch (ref roomBlind);
                    // A positive blind means _checkChipMatch found a room whose carry range
                    // accepts the player's chips; the return value only chooses between the two
                    // tip texts.
                    if (roomBlind > 0) {
                        m_BtnGoToTarget.gameObject.SetActive (true);
                    } else {
                        m_textTip.gameObject.SetActive (true);
                        string strTipInfo = isOverTopChip == true ? "OverTopChip" : "NoEnoughChips";
                        m_textTip.text = LocalizationManager.Instance ().GetLocalizationText (strTipInfo);
                    }
                }
                break;
            // "3" shows the detail button; "4" shows the already-claimed marker.
            case "3":
                m_BtnGetDetail.gameObject.SetActive (true);
                break;
            case "4":
                m_goAlreadyGetAward.SetActive (true);
                break;
            default:
                Debug.LogErrorFormat ("Undefine: {0}", strBtnType);
                break;
            }
        }

        public void ShowLight (bool bShow)
        {
            if (null == tfGetRewardLight) {
                return;
            }
            tfGetRewardLight.gameObject.SetActive (bShow);
        }

        /// <summary>
        /// True when the player's current room blind is in the activity's blind list, or when the
        /// parent view reports a game in progress. It is false when the detail or the list is null.
        /// </summary>
        bool _getNeedShowProgressInfo ()
        {
            if (null != m_CurDetail && null != m_CurDetail.m_blindList) {
                // 直接在满足活动的某房间里
                if (true == m_CurDetail.m_blindList.Contains (m_CurDetail.m_curRoomBlind)) {
                    return true;
                }

                // 在游戏过程中
                if (null != activityView && true == activityView.GetIsGaming ()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// fAmount is the filled fraction. For example, 3 of 10 gives 0.3, a fill of 0.3, and the
        /// end cap rotated -108 degrees. The cap shows only strictly between 0 and 1, and the mask
        /// shows below 0.5.
        /// </summary>
        void _refreshProgressInfo ()
        {
            if (null == m_CurDetail || null == m_imgAwardProgress || null == m_rectAwardProgress) {
                return;
            }
            int curProgress = m_CurDetail.m_progress;
            int needProgress = m_CurDetail.m_need;
            m_textAwardProgress.text = string.Format (C_STR_PROGRESS_TEXT, curProgress, needProgress);

            float fAmount = curProgress / (float)needProgress;
			m_imgAwardProgress.fillAmount = fAmount;
			m_rectAwardProgress.localEulerAngles = new Vector3(0, 0, fAmount * -360);
            m_rectAwardProgress.gameObject.SetActive (0 < fAmount && fAmount < 1);

            if (null != m_rectProgress2) {
                m_rectProgress2.transform.localEulerAngles = new Vector3 (0, 0, -90);
            }

            if (null != m_goProgressMask) {
                m_goProgressMask.SetActive (fAmount < 0.5f);
            }
        }

        /// <summary>
        /// The payload must be three ints in this order (activity id, stage id, item index); the
        /// mediator checks for length 3 and ignores anything else.
        /// </summary>
        void _onClickGetAward ()
        {
            if (null != m_CurDetail) {
                int[] arrData = { m_CurDetail.m_actId, m_CurDetail.m_stageID, _itemIndex };
                dispatcher.Dispatch ("GetAward", arrData);
            }
        }

        void _onClickGetDetail ()
        {
            if (null == m_CurDetail) {
                return;
            }
            // Only jump type "0" opens the activity window; any other value makes the click do
            // nothing.
            string strJumpType = m_CurDetail.m_actJumpType;
            if (strJumpType == "0") {
                ActivityEvetData pEventData = new ActivityEvetData ();
                pEventData.labelId = m_CurDetail.m_lableId;
                pEventData.isRoom = 1;
                pEventData.isClick = false;
                dispatcher.Dispatch ("ShowActivityWindow", pEventData);
            }
        }

        /// <summary>
        /// Runs the chip check again at click time, since chips or the room list may have changed
        /// since the row was drawn.
        /// </summary>
        void _onClickGoToTargetRoom ()
        {
            long roomBlind = 0;
            bool isOverTopChip = _checkChipMatch (ref roomBlind);
            if (roomBlind > 0) {
                dispatcher.Dispatch ("AK_BtnGoToTargetRoom", roomBlind);
            } else {
                string strContent = isOverTopChip == true ? "OverTopChipsToTargetRoom" : "NoEnoughChipsToTargetRoom";
                TipParamConfig pTipCfg = new TipParamConfig (Type_Common_Tip.Type_Middle_Common_Tip);
                pTipCfg.Content = LocalizationManager.Instance ().GetLocalizationText (strContent);
                dispatcher.Dispatch ("ShowCommonTip", pTipCfg);
            }
        }

        /// <summary>
        /// Walks every blind in the activity list and looks up the room with that blind.
        /// targetBlind is left at the last blind whose carry range fits the chips. The return value
        /// is the one set by the last blind that failed its range: true if the chips were over the
        /// maximum, false if under the minimum. A null room entry returns false at once.
        /// </summary>
        bool _checkChipMatch (ref long targetBlind)
        {
            if (null == m_CurDetail || m_CurDetail.m_blindList.Count == 0) {
                return false;
            }
            List<AKBlindRoomInfo> roomInfoList = RoomListModel.Instance.RoomInfoList;
            UserBaseInfo pSelfInfo = UserInfoManager.Instance ()._selfBaseInfo;
            if (null == roomInfoList || null == pSelfInfo) {
                return false;
            }

            long selfChipsCount = pSelfInfo._chipsCount;

            // 初始化为负，表明若在循环中没有对下限带入
            bool isOverTopChip = false;
            List<long> mblindList = m_CurDetail.m_blindList;
            for (int i = 0; i < mblindList.Count; ++i) {
                // Example: blinds [100, 200], where room 100 carries 2000-20000 and room 200
                // carries 4000-40000. With 3000 chips, 100 fits, so targetBlind is 100; 200 is
                // under its minimum, so the result is false.
                long mblind = mblindList [i];
                for (int n = 0; n < roomInfoList.Count; ++n) {
                    AKBlindRoomInfo info = roomInfoList [n];
                    if (null == info) {
                        return false; 
                    }
                    if (mblind.Equals (info._roomBlind)) {
                        // Rooms with equal min and max carry have no upper limit here: chips above
                        // max still count as fitting.
                        bool isDoubleChipRoom = info._roomCarryMax != info._roomCarryMin;
                        if (selfChipsCount < info._roomCarryMin) {
                            // 下限小于
                            isOverTopChip = false;
                            // break leaves only the room loop; the blind loop continues, so later
                            // blinds can overwrite both results.
                            break;
                        } else if (selfChipsCount > info._roomCarryMax && isDoubleChipRoom) {
                            // 上限大于，且为双上限房间
                            isOverTopChip = true;
                            break;
                        } else if (selfChipsCount < info._roomCarryMin || isDoubleChipRoom && selfChipsCount > info._roomCarryMax) {
                            // 上述都不满足且条件不满足的房间
                            break;
                        } else {
                            targetBlind = mblind;
                            break;
                        }
                    }
                }
            }
            return isOverTopChip;
        }
    }
}
