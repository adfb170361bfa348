/*
 * Fills a profile panel that shows another player's details: sex icon, name, UID, level bar,
 * Facebook badge, avatar, friend state, either a prop strip or a play record, and the cost of
 * using a prop. InitComponent resolves every widget once by child path, and InitClickEvent then
 * wires the buttons to the shared v_Dispatcher, so the click wiring needs the fields and button
 * list that InitComponent filled. A typical refresh starts with PrepareUpdateUserInfo, which
 * clears the panel and shows cached data at once, then SetScenceShowStatus picks which sections
 * are visible, and RefreshBaseInfo, RefreshPlayGameInfo and SetPropCostStatus fill in data as it
 * arrives. Each setter checks its widget for null, so a prefab that lacks a child just leaves that
 * part blank.
 */
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine.UI;
using System.Globalization;
using DG.Tweening;

namespace VELLAVO.Views
{
    /// <summary>
    /// 用户详细信息面板插件
    /// </summary>
    public class OtherInfoDetailsPlugin : BaseInfoDetailsPlugin
    {
        #region  路径常量
        /// <summary>
        /// Child paths passed to transform.Find, relative to this panel's root. If a child in the
        /// prefab is renamed or moved, the lookup returns null, the matching field stays null, and
        /// every null-guarded update for it silently does nothing.
        /// </summary>
        private const string C_PATH_ROOT_SEX_IMAGE = "Image_Sex";
        private const string C_PATH_ROOT_NAME_TEXT = "Text_Name";
        private const string C_PATH_ROOT_FB_ICON = "Image_FB";
        private const string C_PATH_ROOT_UID_TEXT = "Text_UID";
        private const string C_PATH_ROOT_LEVEL_TEXT = "Level/Image_LeBG/Text_LV";
        private const string C_PATH_ROOT_LEVEL_SLIDER = "Level/Slider";
        private const string C_PATH_ROOT_LEVEL_INFO_NUM = "Level/Text_LvNum";
        private const string C_PATH_ROOT_SIGN_INTRODUCTION = "Signature/Image_SignatureBG/Text_Entry/Text_Signature";
        private const string C_PATH_ROOT_SIGN_DESC = "Signature/Image_SignatureBG/Text_Entry";
        private const string C_PATH_ROOT_ADD_FRIEND_BTN = "Button_AddFriend";
        private const string C_PATH_ROOT_ALREADY_ADD_FRIEND_IMG = "Friend_State/Image_State1";
        private const string C_PATH_ROOT_IS_FRIEND_IMAGE = "Friend_State/Image_State3";
        private const string C_PATH_ROOT_FORBIT_FRIEND_IMAGE = "Friend_State/Image_State2";
        private const string C_PATH_ROOT_IS_FB_FRIEND_IMAGE = "Friend_State/Image_State4";
        /// <summary>
        /// The prop strip and the record block below are shown in turn by SetScenceShowStatus:
        /// props outside the hall, record inside it.
        /// </summary>
        private const string C_PATH_ROOT_PROP_PARENT_OBJ = "prop";
        private const string C_PATH_ROOT_PROP_COST_TEXT1 = "prop/Illustrate/Text_1";
        private const string C_PATH_ROOT_PROP_COST_TEXT2 = "prop/Illustrate/Text_2";
        private const string C_PATH_ROOT_PROP_COST_BAG_IMG = "prop/Illustrate/Image_Bag";
        private const string C_PATH_ROOT_PROP_COST_CHIP_IMG = "prop/Illustrate/Image_Chip";
        private const string C_PATH_ROOT_PROP_SCRLL_RECT = "prop/Content/Scroll View";
        private const string C_PATH_ROOT_PROP_LEFT_BTN = "prop/Image_Left";
        private const string C_PATH_ROOT_PROP_RIGHT_BTN = "prop/Image_Right";
        /// <summary>
        /// Parent of the prop slots. InitUsePropBtn expects its children to be named Image_Prop1,
        /// Image_Prop2 and so on, in order.
        /// </summary>
        private const string C_PATH_ROOT_PROP_CHILD_PARENT_OBJ = "prop/Content/Scroll View/Viewport/Content";
        private const string C_PATH_ROOT_RECORD_PARENT_OBJ = "Record";
        private const string C_PATH_ROOT_RECORD_BESTWIN_NUM_TEXT = "Record/Text_BiggestWinNUM";
        private const string C_PATH_ROOT_RECORD_MACHINE_TEXT = "Record/Text_MachineNumberNUM";
        private const string C_PATH_ROOT_RECORD_WIN_RATE_TEXT = "Record/Text_WinningRateNUM";
        private const string C_PATH_ROOT_HEAD_IMAGE = "Head/Image_MyAvatar";
        private const string C_PATH_ROOT_HEAD_SCALE_UP_BTN = "Head/Button_MagnifyingGlass";
        #endregion

        #region  变量
        /// <summary>
        /// Widget references filled by the Init*Part methods. Each stays null if its path is
        /// missing.
        /// </summary>
        private Image v_Sex_Image;
        private Text v_Name_Text;
        private GameObject v_Fb_icon;
        private Text v_Uid_Text;
        private Text v_Level_Text;
        private Slider v_Level_Slider;
        private Text v_Level_InfoNum;
        private Text v_Sign_Introduction;
        private Text v_Sign_Desc;
        private Button v_Add_Friend_Btn;
        private GameObject v_Already_Add_Friend_Image;
        private GameObject v_Is_Friend_Image;
        /// <summary>
        /// The four friend-state widgets (add button, already-applied, is-friend, not-allowed) are
        /// switched as a group, so at most one of them is visible after SetFriendStatus.
        /// </summary>
        private GameObject v_Forbit_Add_Friend_Image;
        private GameObject v_RecordParentObj;
        private Text v_Record_BestWinNumText;
        private Text v_Record_MachineNumText;
        private Text v_Record_WinRateText;
        private GameObject v_PropParentObj;
        private ScrollRect v_PropScroll;
        private Button v_PropLeftBtn;
        private Button v_PropRightBtn;
        /// <summary>
        /// Step of one arrow click, as a fraction of the scroll view's horizontal normalized
        /// position (0 = far left, 1 = far right). Five clicks cross the whole strip.
        /// </summary>
        private const float v_PropJumpPos = 0.2f;
        private Text v_PropCostText1;
        private Text v_PropCostText2;
        private GameObject v_PropCostBagIcon;
        private GameObject v_PropCostChipIcon;
        /// <summary>
        /// Holds the avatar sprite. InitHeadPart also takes a Button from the same object, so the
        /// avatar itself is clickable.
        /// </summary>
        private CircleImage v_Head_Image;
        private Button v_Head_Button;
        private Button v_Head_ScaleUp_Btn;
        /// <summary>
        /// Buttons added at runtime to each prop slot by InitUsePropBtn. InitPropClickEvent
        /// attaches a listener to each of them.
        /// </summary>
        private List<Button> v_PropUseBtnList = new List<Button>();
        #endregion

        /// <summary>
        /// 准备更新用户信息
        /// </summary>
        public override void PrepareUpdateUserInfo(PersonalShowFromInfo from)
        {
            // Wipes the previous player's text, friend state and cost hints first, so stale data
            // from another profile is never shown while the new data loads.
            ClearInfoStatus();
            // Only an avatar already in the local sprite cache is shown at this point. Otherwise a
            // default head chosen by sex is shown, so the panel never waits on a download here.
            // RefreshBaseInfo later calls UpdateHeadAvatar with the full head URL.
            if (LocalImageLoader.GetInstance().IsImageSpriteCached(from._imgUrl))
            {
                UpdateHeadAvatar(from._sex, from._imgUrl, v_Head_Image);
            }
            else
            {
                LocalImageLoader.GetInstance().LoadDefaultHeadImage(from._sex, v_Head_Image);
            }
            // An empty sex value leaves the sex icon as it was. ClearInfoStatus does not reset
            // that icon.
            if (!string.IsNullOrEmpty(from._sex))
            {
                SetSexImage(from._sex);
            }

            v_Name_Text.text = from._userName;
            if (from._showViewFromType == PersonalShowFromType.FromHallOhterInfo)
            {
                TextExtension.StringIntercept(v_Name_Text, 300, "", "...");
            }
            else
            {
                TextExtension.StringIntercept(v_Name_Text, 300, "", "...");
            }
        }
        /// <summary>
        /// 设置场景显示状态
        /// </summary>
        public override void SetScenceShowStatus(bool isHallScene)
        {
            // The prop strip and the record block are mutually exclusive: with isHallScene true
            // only the record shows, and with it false only the props show.
            if (v_PropParentObj != null)
            {
                v_PropParentObj.SetActive(!isHallScene);
            }
            if(v_RecordParentObj != null)
            {
                v_RecordParentObj.SetActive(isHallScene);
            }

            // Keeps the avatar clickable, because the head button's clicks only arrive while the
            // image takes raycasts.
            if (v_Head_Image != null && !v_Head_Image.raycastTarget)
            {
                v_Head_Image.raycastTarget = true;
            }

            // Hides all friend-state widgets until SetFriendStatus or SetAddFriendBtnStatus
            // decides which one to show. Nothing is hidden unless all four widgets were found.
            if (v_Add_Friend_Btn != null && v_Already_Add_Friend_Image != null && v_Is_Friend_Image != null && v_Forbit_Add_Friend_Image != null)
            {
                v_Add_Friend_Btn.gameObject.SetActive(false);
                v_Already_Add_Friend_Image.SetActive(false);
                v_Is_Friend_Image.SetActive(false);
                v_Forbit_Add_Friend_Image.SetActive(false);
            }
        }
        /// <summary>
        /// 刷新基础信息
        /// </summary>
        public void RefreshBaseInfo(OtherBaseInfo info, bool isHall)
        {
            // A null info leaves the panel as ClearInfoStatus left it.
            if (info == null)
            {
                return;
            }
            // SetSexImage is called here without the empty check that PrepareUpdateUserInfo uses,
            // so any value other than "0", including empty, shows the male icon.
            SetSexImage(info._sex);
            if (v_Name_Text != null)
            {
                v_Name_Text.text = info._name;
                TextExtension.StringIntercept(v_Name_Text, 300, "", "...");
            }
            if (v_Level_Text != null)
            {
                v_Level_Text.text = StringBuilderHelper.GetPathString("LV.", info._levelInfo._level);
            }
            if (v_Level_InfoNum != null)
            {
                // Shows experience as "exp/maxexp", for example "250/1000".
                v_Level_InfoNum.text = StringBuilderHelper.GetPathString(info._levelInfo._exp, "/", info._levelInfo._maxexp);
            }
            if (v_Level_Slider != null)
            {
                float maxexp = 0.0f;
                // float.TryParse leaves 0 in the out value when the text does not parse, so an
                // unreadable exp or maxexp counts as 0.
                float.TryParse(info._levelInfo._maxexp, out maxexp);
                float exp = 0.0f;
                float.TryParse(info._levelInfo._exp, out exp);
                // 满级了
                if (info._levelInfo._level.Equals(v_maxLevel))
                {
                    v_Level_Slider.value = 1.0f;
                }
                else
                {
                    v_Level_Slider.value = exp / maxexp;
                }
            }
            if (v_Uid_Text != null)
            {
                // For example, a user ID of 10086 shows as "UID:10086".
                v_Uid_Text.text = string.Format("UID:{0}", info._userID);
            }
            if (v_Fb_icon != null)
            {
                // The Facebook badge appears only when the account type is FB. For any other type
                // it is hidden, which is also the cleared state.
                bool isFbAccount = info.GetUserAccountType() == OtherBaseInfo.UserAccountType.FB;
                v_Fb_icon.SetActive(isFbAccount);
            }
            // Replaces whatever avatar PrepareUpdateUserInfo showed, now using the head URL from
            // the full base info.
            UpdateHeadAvatar(info._sex, info._headUrl, v_Head_Image);
            // Friend state is set last because it depends on isHall as well as on the info flags.
            SetFriendStatus(info, isHall);
        }
        /// <summary>
        /// 刷新多个游戏信息
        /// </summary>
        public override void RefreshPlayGameInfo(UserGameInfo pGameInfo)
        {
            // A null record leaves the placeholders from ClearInfoStatus ("-", "-", "0 %").
            if (pGameInfo == null)
            {
                return;
            }
            if (v_Record_BestWinNumText != null)
            {
                // Only the biggest win is passed through FormatUtil.GetFormatSize. The play count
                // and rate are shown exactly as the strings arrive.
                v_Record_BestWinNumText.text = FormatUtil.GetFormatSize(pGameInfo._bigWin);
            }
            if (v_Record_MachineNumText != null)
            {
                v_Record_MachineNumText.text = pGameInfo._totalCount;
            }
            if (v_Record_WinRateText != null)
            {
                v_Record_WinRateText.text = pGameInfo._rate;
            }
        }
        /// <summary>
        /// 设置道具消耗状态
        /// </summary>
        public void SetPropCostStatus(PropCostInfo pInfo)
        {
            // Chooses one of three hints. A free prop in the bag comes first, then a low balance
            // warning, and only otherwise the chip cost.
            if (pInfo == null)
            {
                return;
            }
            // With free props left, the first text shows "1" next to the bag icon (one prop used),
            // and the second shows the remaining count through the localized format.
            if (pInfo._freePropCount > 0)
            {
                v_PropCostText1.gameObject.SetActive(true);
                v_PropCostText2.gameObject.SetActive(true);
                v_PropCostText1.text = "1";
                v_PropCostText2.text = (string.Format(LocalizationManager.Instance().GetLocalizationText("LeftPropsShowTip"), pInfo._freePropCount.ToString()));
                v_PropCostBagIcon.SetActive(true);
                v_PropCostChipIcon.SetActive(false);
            }
            else
            {
                // Uses the local player's own chip balance, not the viewed player's. If the
                // balance after paying would fall below 5000, only a warning shows, with no icon.
                // For example, 12000 chips minus a cost of 8000 leaves 4000, so the warning shows.
                // With 20000 chips, 12000 would remain, so the cost line shows instead.
                if (UserInfoManager.Instance()._selfBaseInfo._chipsCount - pInfo.useChips < 5000)
                {
                    v_PropCostText1.gameObject.SetActive(false);
                    v_PropCostText2.gameObject.SetActive(true);
                    v_PropCostText2.text = LocalizationManager.Instance().GetLocalizationText("PropCostTooMuchMoneyTip");
                    v_PropCostBagIcon.SetActive(false);
                    v_PropCostChipIcon.SetActive(false);
                }
                else
                {
                    v_PropCostText1.gameObject.SetActive(false);
                    v_PropCostText2.gameObject.SetActive(true);
                    // The cost line goes through FormatUtil.GetFormatSize and is paired with the
                    // chip icon, while the bag icon is hidden.
                    v_PropCostText2.text =string.Format( LocalizationManager.Instance().GetLocalizationText("PropCostChipsText"), FormatUtil.GetFormatSize(pInfo.useChips.ToString()));
                    v_PropCostBagIcon.SetActive(false);
                    v_PropCostChipIcon.SetActive(true);
                }

            }
        }
        /// <summary>
        /// 初始化组件
        /// </summary>
        protected override void InitComponent()
        {
            // Each Init*Part only looks up fields that are still null, except InitUsePropBtn,
            // which InitPropPart calls every time it runs.
            this.InitSexPart();
            this.InitNamePart();
            this.InitUidPart();
            this.InitLevelPart();
            this.InitSignPart();
            this.InitPropPart();
            this.InitRecordPart();
            this.InitHeadPart();
        }
        /// <summary>
        /// 初始化点击事件
        /// </summary>
        protected override void InitClickEvent()
        {
            // The handlers here use the fields and button list that InitComponent resolved. Where
            // a part is missing they log an error and skip wiring it.
            this.InitHeadClickEvent();
            this.InitSignClickEvent();
            this.InitPropClickEvent();
        }
        /// <summary>
        ///清除所有界面上的信息 
        /// </summary>
        protected override void ClearInfoStatus()
        {
            // Puts every field back to a neutral placeholder. The sex icon and avatar are left
            // alone, and the callers set them.
            if (v_Name_Text != null)
            {
                v_Name_Text.text = "";
            }
            if (v_Uid_Text != null)
            {
                v_Uid_Text.text = "UID:";
            }
            if (v_Level_Text != null)
            {
                v_Level_Text.text = "LV.";
            }
            if (v_Level_InfoNum != null)
            {
                v_Level_InfoNum.text = StringBuilderHelper.GetPathString("0", "/", "0");
            }
            if (v_Level_Slider != null)
            {
                v_Level_Slider.value = 0.0f;
            }
            if (v_Add_Friend_Btn != null)
            {
                v_Add_Friend_Btn.gameObject.SetActive(false);
            }
            if (v_Record_BestWinNumText != null)
            {
                v_Record_BestWinNumText.text = "-";
            }
            if (v_Record_MachineNumText != null)
            {
                v_Record_MachineNumText.text = "-";
            }
            if (v_Record_WinRateText != null)
            {
                v_Record_WinRateText.text = "0 %";
            }
            // Friend-state widgets are hidden as a group only when all four exist, so a partly
            // built prefab keeps whatever state it had.
            if (v_Add_Friend_Btn != null && v_Is_Friend_Image != null && v_Forbit_Add_Friend_Image != null && v_Already_Add_Friend_Image != null)
            {
                v_Add_Friend_Btn.gameObject.SetActive(false);
                v_Is_Friend_Image.SetActive(false);
                v_Forbit_Add_Friend_Image.SetActive(false);
                v_Already_Add_Friend_Image.SetActive(false);
            }
            // The prop cost hint stays hidden until SetPropCostStatus chooses one of its three
            // layouts.
            if (v_PropCostBagIcon != null && v_PropCostChipIcon != null && v_PropCostText1 != null && v_PropCostText2 != null)
            {
                v_PropCostBagIcon.SetActive(false);
                v_PropCostChipIcon.SetActive(false);
                v_PropCostText1.gameObject.SetActive(false);
                v_PropCostText2.gameObject.SetActive(false);
            }

            if (v_Fb_icon != null)
            {
                v_Fb_icon.SetActive(false);
            }
        }
        /// <summary>
        /// 初始化性别部分
        /// </summary>
        private void InitSexPart()
        {
            // Looked up once. Later calls keep the cached reference.
            if (v_Sex_Image == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_SEX_IMAGE);
                if (tempTransform != null)
                {
                    this.v_Sex_Image = tempTransform.gameObject.GetComponent<Image>();
                }
            }
        }
        /// <summary>
        /// 设置性别
        /// </summary>
        private void SetSexImage(string sexInfo)
        {
            if (v_Sex_Image != null)
            {
                // Only the exact string "0" selects the female sprite. Every other value falls
                // back to the male one.
                var spriteName = "Personal_Sex_Man";
                if (sexInfo.Equals("0"))
                {
                    spriteName = "Personal_Sex_Girl";
                }
                // Sprites come from AssetCacheManager's cache, so switching profiles repeatedly
                // does not load the same icon again.
                v_Sex_Image.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spriteName);
            }
        }
        /// <summary>
        /// 初始化昵称部分
        /// </summary>
        private void InitNamePart()
        {
            if (v_Name_Text == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_NAME_TEXT);
                if (tempTransform != null)
                {
                    this.v_Name_Text = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            // The Facebook badge sits beside the name, so it is resolved together with the name
            // text.
            if (v_Fb_icon == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_FB_ICON);
                if (tempTransform != null)
                {
                    this.v_Fb_icon = tempTransform.gameObject;
                }
            }

        }
        /// <summary>
        /// 初始化Uid部分
        /// </summary>
        private void InitUidPart()
        {
            if (v_Uid_Text == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_UID_TEXT);
                if (tempTransform != null)
                {
                    this.v_Uid_Text = tempTransform.gameObject.GetComponent<Text>();
                }
            }
        }
        /// <summary>
        /// 初始化等级部分
        /// </summary>
        private void InitLevelPart()
        {
            if (v_Level_Text == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_LEVEL_TEXT);
                if (tempTransform != null)
                {
                    this.v_Level_Text = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_Level_Slider == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_LEVEL_SLIDER);
                if (tempTransform != null)
                {
                    this.v_Level_Slider = tempTransform.gameObject.GetComponent<Slider>();
                }
            }
            if (v_Level_InfoNum == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_LEVEL_INFO_NUM);
                if (tempTransform != null)
                {
                    this.v_Level_InfoNum = tempTransform.gameObject.GetComponent<Text>();
                }
            }
        }
        /// <summary>
        /// 初始化个性签名部分
        /// </summary>
        private void InitSignPart()
        {
            // Besides the signature texts, this part also resolves the add-friend button and the
            // three friend-state images that SetFriendStatus switches.
            if (v_Sign_Introduction == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_SIGN_INTRODUCTION);
                if (tempTransform != null)
                {
                    this.v_Sign_Introduction = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_Sign_Desc == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_SIGN_DESC);
                if (tempTransform != null)
                {
                    this.v_Sign_Desc = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_Add_Friend_Btn == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_ADD_FRIEND_BTN);
                if (tempTransform != null)
                {
                    this.v_Add_Friend_Btn = tempTransform.gameObject.GetComponent<Button>();
                }
            }
            if (v_Already_Add_Friend_Image == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_ALREADY_ADD_FRIEND_IMG);
                if (tempTransform != null)
                {
                    this.v_Already_Add_Friend_Image = tempTransform.gameObject;
                }
            }
            if (v_Is_Friend_Image == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_IS_FRIEND_IMAGE);
                if (tempTransform != null)
                {
                    this.v_Is_Friend_Image = tempTransform.gameObject;
                }
            }
            if (v_Forbit_Add_Friend_Image == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_FORBIT_FRIEND_IMAGE);
                if (tempTransform != null)
                {
                    this.v_Forbit_Add_Friend_Image = tempTransform.gameObject;
                }
            }
        }
        /// <summary>
        /// 初始化签名点击事件
        /// </summary>
        private void InitSignClickEvent()
        {
            // Without the add-friend button nothing is wired, and an error is logged instead.
            if (v_Add_Friend_Btn == null)
            {
                Debug.LogError("SelfInfoDetailsPlugin InitSignClickEvent v_Add_Friend_Btn is null ");
                return;
            }
            // The click only plays a sound and raises "TryToAddFriend". Whatever listens on
            // v_Dispatcher sends the request and then calls SetAddFriendBtnStatus.
            v_Add_Friend_Btn.onClick.AddListener(delegate ()
            {
                // 点击声音
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                if (v_Dispatcher != null)
                {
                    v_Dispatcher.Dispatch("TryToAddFriend");
                }
            });
        }
        /// <summary>
        /// 设置添加好友按钮状态
        /// </summary>
        public void SetAddFriendBtnStatus(bool status)
        {
            // With status true the add button shows. With false the "already applied" image takes
            // its place. The is-friend and not-allowed images are always hidden here.
            if (v_Add_Friend_Btn != null && v_Already_Add_Friend_Image != null)
            {
                v_Add_Friend_Btn.gameObject.SetActive(status);
                v_Already_Add_Friend_Image.gameObject.SetActive(!status);
            }
            if (v_Is_Friend_Image != null)
            {
                v_Is_Friend_Image.gameObject.SetActive(false);
            }
            if (v_Forbit_Add_Friend_Image != null)
            {
                v_Forbit_Add_Friend_Image.SetActive(false);
            }
        }
        /// <summary>
        /// 设置是否是好友的状态
        /// </summary>
        private void SetFriendStatus(OtherBaseInfo info, bool isHall)
        {
            // Checks run in priority order and each returns early: already a friend, then a
            // request pending, then adding not allowed, and only then the add button. In the hall
            // all four widgets stay hidden whatever the flags say.
            if (v_Add_Friend_Btn != null && v_Forbit_Add_Friend_Image != null && v_Is_Friend_Image != null)
            {
                if (!isHall)
                {
                    if (info._isFriend)
                    {
                        v_Add_Friend_Btn.gameObject.SetActive(false);
                        v_Already_Add_Friend_Image.SetActive(false);
                        v_Is_Friend_Image.SetActive(true);
                        v_Forbit_Add_Friend_Image.SetActive(false);
                        return;
                    }
                    if (info._isApplyFriend)
                    {
                        v_Add_Friend_Btn.gameObject.SetActive(false);
                        v_Already_Add_Friend_Image.SetActive(true);
                        v_Is_Friend_Image.SetActive(false);
                        v_Forbit_Add_Friend_Image.SetActive(false);
                        return;
                    }
                    if (!info._isAllowAddFriend)
                    {
                        v_Add_Friend_Btn.gameObject.SetActive(false);
                        v_Already_Add_Friend_Image.SetActive(false);
                        v_Is_Friend_Image.SetActive(false);
                        v_Forbit_Add_Friend_Image.SetActive(true);
                        return;
                    }
                    v_Add_Friend_Btn.gameObject.SetActive(true);
                    v_Already_Add_Friend_Image.SetActive(false);
                    v_Is_Friend_Image.SetActive(false);
                    v_Forbit_Add_Friend_Image.SetActive(false);
                    return;
                }
                // Hall scene: no friend widget is shown.
                v_Add_Friend_Btn.gameObject.SetActive(false);
                v_Already_Add_Friend_Image.SetActive(false);
                v_Is_Friend_Image.SetActive(false);
                v_Forbit_Add_Friend_Image.SetActive(false);
            }
        }
        /// <summary>
        /// 初始化道具部分
        /// </summary>
        private void InitPropPart()
        {
            // Resolves the prop section's parent, cost hint widgets, scroll view and arrow
            // buttons, then builds the slot buttons.
            if (v_PropParentObj == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_PARENT_OBJ);
                if (tempTransform != null)
                {
                    this.v_PropParentObj = tempTransform.gameObject;
                }
            }
            if (v_PropCostBagIcon == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_COST_BAG_IMG);
                if (tempTransform != null)
                {
                    this.v_PropCostBagIcon = tempTransform.gameObject;
                }
            }
            if (v_PropCostChipIcon == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_COST_CHIP_IMG);
                if (tempTransform != null)
                {
                    this.v_PropCostChipIcon = tempTransform.gameObject;
                }
            }
            if (v_PropCostText1 == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_COST_TEXT1);
                if (tempTransform != null)
                {
                    this.v_PropCostText1 = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_PropCostText2 == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_COST_TEXT2);
                if (tempTransform != null)
                {
                    this.v_PropCostText2 = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_PropScroll == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_SCRLL_RECT);
                if (tempTransform != null)
                {
                    this.v_PropScroll = tempTransform.gameObject.GetComponent<ScrollRect>();
                }
            }
            if (v_PropLeftBtn == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_LEFT_BTN);
                if (tempTransform != null)
                {
                    this.v_PropLeftBtn = tempTransform.gameObject.GetComponent<Button>();
                }
            }
            if (v_PropRightBtn == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_PROP_RIGHT_BTN);
                if (tempTransform != null)
                {
                    this.v_PropRightBtn = tempTransform.gameObject.GetComponent<Button>();
                }
            }

            InitUsePropBtn();
        }
        /// <summary>
        /// 初始化道具点击按钮
        /// </summary>
        private void InitUsePropBtn()
        {
            // Returns without adding anything when the slot parent is missing, so the list stays
            // empty and no prop clicks are wired.
            Transform parent = this.transform.Find(C_PATH_ROOT_PROP_CHILD_PARENT_OBJ);
            if (parent != null)
            {
                var childCount = parent.transform.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    // Builds the slot name from the index plus one, so child count 3 looks for
                    // Image_Prop1, Image_Prop2 and Image_Prop3. A slot that breaks this naming is
                    // logged and skipped, so the list can be shorter than the child count.
                    string childStr = StringBuilderHelper.GetPathString("Image_Prop", (i + 1).ToString());
                    var child = parent.transform.Find(childStr);
                    if (null == child)
                    {
                        Debug.LogErrorFormat("OtherInfoDetailsPlugin | InitUsePropBtn error. child invalid: {0}", childStr);
                        continue;
                    }
                    // The Button is added at runtime to the slot's image object. Its name, which
                    // equals the slot object name, is what the click later dispatches.
                    var usePropBtn = child.gameObject.AddComponent<Button>();
                    if(usePropBtn != null)
                    {
                        v_PropUseBtnList.Add(usePropBtn);
                    }
                }
            }
        }
        /// <summary>
        /// 初始化道具点击事件
        /// </summary>
        private void InitPropClickEvent()
        {
            // All three scroll parts are needed for the arrows, so if any is missing nothing in
            // this method is wired, not even the prop slot clicks.
            if (v_PropScroll == null || v_PropLeftBtn == null || v_PropRightBtn == null)
            {
                Debug.LogError("InitPropClickEvent v_PropScroll == null || v_PropLeftBtn == null || v_PropRightBtn == null");
                return;
            }

            if (v_PropUseBtnList != null && v_PropUseBtnList.Count > 0)
            {
                for (int i = 0; i < v_PropUseBtnList.Count; i++)
                {
                    // propBtn is declared inside the loop, so each lambda captures its own button,
                    // and a click dispatches that slot's name, for example "Image_Prop2".
                    Button propBtn = v_PropUseBtnList[i];
                    if (propBtn != null)
                    {
                        propBtn.onClick.AddListener(delegate ()
                        {
                            // 点击声音
                            SoundManager.Instance().PlayActionSound("CommonClickBtn");
                            if (v_Dispatcher != null)
                            {
                                v_Dispatcher.Dispatch("TryToUseProp", propBtn.name);
                            }
                        });
                    }
                }
            }
            #region  滚动页切换

            v_PropLeftBtn.onClick.AddListener(delegate ()
            {
                // 点击声音
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                float currentValue = v_PropScroll.horizontalNormalizedPosition;
                // Moves left by one step while that stays at or above 0. For example, from 0.5 it
                // goes to 0.3. From 0.1 the step would give -0.1, so it clamps to 0, hides the
                // left arrow and shows the right one.
                if ((currentValue - v_PropJumpPos) >= 0.0f)
                {
                    v_PropScroll.horizontalNormalizedPosition = currentValue - v_PropJumpPos;
                }
                else
                {
                    v_PropScroll.horizontalNormalizedPosition = 0.0f;
                    v_PropLeftBtn.gameObject.SetActive(false);
                    v_PropRightBtn.gameObject.SetActive(true);

                }

            });
            v_PropRightBtn.onClick.AddListener(delegate ()
            {
                // 点击声音
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                float currentValue = v_PropScroll.horizontalNormalizedPosition;
                // Mirrors the left arrow. For example, from 0.5 it goes to 0.7. From 0.9 the step
                // would give 1.1, so it clamps to 1, hides the right arrow and shows the left one.
                if ((currentValue + v_PropJumpPos) <= 1.0f)
                {
                    v_PropScroll.horizontalNormalizedPosition = currentValue + v_PropJumpPos;
                }
                else
                {
                    v_PropScroll.horizontalNormalizedPosition = 1.0f;
                    v_PropLeftBtn.gameObject.SetActive(true);
                    v_PropRightBtn.gameObject.SetActive(false);
                }


            });
            // Keeps the arrows in step with the scroll position however it changes, including
            // dragging. At the right end only the left arrow shows, at the left end only the right
            // one, and in between both show.
            v_PropScroll.onValueChanged.AddListener(delegate (Vector2 value)
            {
                if (value.x >= 1)
                {
                    v_PropLeftBtn.gameObject.SetActive(true);
                    v_PropRightBtn.gameObject.SetActive(false);
                    return;
                }
                if (value.x <= 0)
                {
                    v_PropLeftBtn.gameObject.SetActive(false);
                    v_PropRightBtn.gameObject.SetActive(true);
                    return;
                }
                v_PropLeftBtn.gameObject.SetActive(true);
                v_PropRightBtn.gameObject.SetActive(true);
            });

            #endregion
        }
        /// <summary>
        /// 初始化游戏记录
        /// </summary>
        private void InitRecordPart()
        {
            // The record block is shown only in the hall (see SetScenceShowStatus).
            if (v_RecordParentObj == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_RECORD_PARENT_OBJ);
                if (tempTransform != null)
                {
                    this.v_RecordParentObj = tempTransform.gameObject;
                }
            }
            if (v_Record_BestWinNumText == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_RECORD_BESTWIN_NUM_TEXT);
                if (tempTransform != null)
                {
                    this.v_Record_BestWinNumText = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_Record_MachineNumText == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_RECORD_MACHINE_TEXT);
                if (tempTransform != null)
                {
                    this.v_Record_MachineNumText = tempTransform.gameObject.GetComponent<Text>();
                }
            }
            if (v_Record_WinRateText == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_RECORD_WIN_RATE_TEXT);
                if (tempTransform != null)
                {
                    this.v_Record_WinRateText = tempTransform.gameObject.GetComponent<Text>();
                }
            }
        }
        /// <summary>
        /// 初始化头像
        /// </summary>
        private void InitHeadPart()
        {
            if (v_Head_Image == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_HEAD_IMAGE);
                if (tempTransform != null)
                {
                    // The avatar's CircleImage and the Button that opens the large view are on the
                    // same object. raycastTarget is turned on so that clicks on the image reach
                    // the button.
                    this.v_Head_Image = tempTransform.gameObject.GetComponent<CircleImage>();
                    this.v_Head_Button = tempTransform.gameObject.GetComponent<Button>();
                    this.v_Head_Image.raycastTarget = true;
                }
            }
            if (v_Head_ScaleUp_Btn == null)
            {
                Transform tempTransform = this.transform.Find(C_PATH_ROOT_HEAD_SCALE_UP_BTN);
                if (tempTransform != null)
                {
                    this.v_Head_ScaleUp_Btn = tempTransform.gameObject.GetComponent<Button>();
                }
            }
        }

        /// <summary>
        /// 初始化头像点击事件
        /// </summary>
        private void InitHeadClickEvent()
        {
            // Without the avatar image nothing is wired here, since both handlers send its sprite.
            if (v_Head_Image == null)
            {
                Debug.LogError("SelfInfoDetailsPlugin InitHeadClickEvent somePart is null ");
                return;
            }
            if (v_Head_Button != null)
            {
                // The sprite is read at click time, so the large view shows whichever avatar is
                // loaded then: the default, the cached or the downloaded one.
                v_Head_Button.onClick.AddListener(delegate ()
                {
                    // 点击声音
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (v_Dispatcher != null && v_Head_Image != null)
                    {
                        v_Dispatcher.Dispatch("ShowBigHeadImage", v_Head_Image.sprite);
                    }
                });
            }
            if (v_Head_ScaleUp_Btn != null)
            {
                // The magnifier button raises the same "ShowBigHeadImage" event as tapping the
                // avatar.
                v_Head_ScaleUp_Btn.onClick.AddListener(delegate ()
                {
                    // 点击声音
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (v_Dispatcher != null && v_Head_Image != null)
                    {
                        v_Dispatcher.Dispatch("ShowBigHeadImage", v_Head_Image.sprite);
                    }
                });
            }
        }

        /// <summary>
        /// Counts the UTF-16 chars of the text, skipping those in the Unicode NonSpacingMark
        /// category, and returns 0 for null or empty. For example, "e" followed by the combining
        /// acute accent U+0301 counts as 1. A character outside the Basic Multilingual Plane counts
        /// as 2, because each surrogate half is counted.
        /// </summary>
        private int UserTextSpacingMarkChars(string userText)
        {
            if (string.IsNullOrEmpty(userText))
            {
                return 0;
            }

            int charCount = 0;
            for (int i = 0; i < userText.Length; i++)
            {
                UnicodeCategory category = char.GetUnicodeCategory(userText[i]);
                if (category != UnicodeCategory.NonSpacingMark)
                {
                    ++charCount;
                }
            }
            return charCount;
        }
    }
}
