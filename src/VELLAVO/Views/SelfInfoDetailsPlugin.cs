/*
 * Drives the player's own profile panel: it looks up child UI objects by fixed relative paths,
 * wires click handlers onto them, and fills them from user data. InitComponent's lookup methods
 * fill the fields that the InitClickEvent methods then check or dereference, so the lookups must
 * have run first. User edits are not saved here directly; they are sent as named events through
 * v_Dispatcher ("SetSelfSexStatus", "SaveEditInfo", "ChangeHeadSysImage", "ShowCommonTip").
 * SetScenceShowStatus switches between a hall layout, where name, sex and avatar can be edited,
 * and a room layout that only shows them.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;


namespace VELLAVO.Views {
    /// <summary>
    /// Own-profile variant of BaseInfoDetailsPlugin; v_Dispatcher, v_maxLevel, UpdateHeadAvatar,
    /// OpenAndroidAlbum and DeleteLocalImage come from the base class.
    /// </summary>
    public class SelfInfoDetailsPlugin : BaseInfoDetailsPlugin  {

        /// <summary>
        /// All paths are relative to this object's transform and are resolved with transform.Find
        /// in the Init*Part methods.
        /// </summary>
        private const string C_PATH_ROOT_SEX_MAN = "Image_Sex_Bg/Personal_Sex_Man";
        private const string C_PATH_ROOT_SEX_WOMAN = "Image_Sex_Bg/Personal_Sex_Girl";
        private const string C_PATH_ROOT_SEX_SLIDER = "Image_Sex_Bg/Slider";
        /// <summary>
        /// This path resolves to v_Sex_Arrow, which is only rotated; the clickable sex toggle is
        /// the Button on the C_PATH_ROOT_HALL_SEX root.
        /// </summary>
        private const string C_PATH_ROOT_SEX_CHANGE_BTN = "Image_Sex_Bg/Slider/Button_Sex";
        /// <summary>
        /// Used twice: as the source of v_Sex_ChangeBtn and of v_Sex_Hall_Sex, so both fields refer
        /// to the same object.
        /// </summary>
        private const string C_PATH_ROOT_HALL_SEX = "Image_Sex_Bg";
        private const string C_PATH_ROOT_ROOM_SEX = "Image_Sex";

        private const string C_PATH_ROOT_NAME_TEXT = "Name/Text_Name";
        private const string C_PATH_ROOT_NAME_BEGIN_EDIT_BTN = "Name/Button";
        private const string C_PATH_ROOT_NAME_EDIT_OK_BTN = "Name/Button_Yes";
        private const string C_PATH_ROOT_NAME_INPUT = "Name/NameTFInputField";
        private const string C_PATH_ROOT_ROOM_NAME = "Text_Name";
        private const string C_PATH_ROOT_HALL_NAME = "Name";

        private const string C_PATH_ROOT_FB_ICON = "Image_FB";


        private const string C_PATH_ROOT_UID_TEXT = "Text_UID";

        private const string C_PATH_ROOT_CHIPS_TEXT = "Image_Chip/Text_Number";
        private const string C_PATH_ROOT_DIAMONDS_TEXT = "Image_Diamonds/Text_Number";

        private const string C_PATH_ROOT_LEVEL_TEXT = "Level/Image_LeBG/Text_LV";
        private const string C_PATH_ROOT_LEVEL_SLIDER = "Level/Slider";
        private const string C_PATH_ROOT_LEVEL_INFO_NUM = "Level/Text_LvNum";

        private const string C_PATH_ROOT_SIGN_INTRODUCTION = "Signature/Image_SignatureBG/Text_Entry/Text_Signature";
        private const string C_PATH_ROOT_SIGN_DESC = "Signature/Image_SignatureBG/Text_Entry";
        private const string C_PATH_ROOT_SIGN_BEGIN_EDIT_BTN = "Signature/Button";
        private const string C_PATH_ROOT_SIGN_EDIT_PARENT_OBJ = "Signature/Edit";
        private const string C_PATH_ROOT_SIGN_INPUT = "Signature/Edit/SignTFInputField";
        private const string C_PATH_ROOT_SIGN_EDIT_OK_BTN = "Signature/Edit/Button_Yes";
        private const string C_PATH_ROOT_RECORD_BESTWIN_NUM_TEXT = "Record/Text_BiggestWinNUM";
        private const string C_PATH_ROOT_RECORD_MACHINE_TEXT = "Record/Text_MachineNumberNUM";
        private const string C_PATH_ROOT_RECORD_WIN_RATE_TEXT = "Record/Text_WinningRateNUM";


        private const string C_PATH_ROOT_HEAD_IMAGE = "Head/Image_MyAvatar";
        private const string C_PATH_ROOT_HEAD_CHANGE_LOCAL_BTN = "Head/Button_Camera";
        private const string C_PATH_ROOT_HEAD_SELECT_OBJ = "Head/HeadSelect";
        /// <summary>
        /// InitSystemHeadSelectPart appends 1 to MAX_SYSTEM_HEAD_COUNT to this path, giving
        /// SystemAvatar1 through SystemAvatar9.
        /// </summary>
        private const string C_PATH_ROOT_HEAD_SELECT_BTN = "Head/HeadSelect/Image_BG/SystemAvatar";
        /// <summary>
        /// The tenth slot in the picker is not a system avatar but the button that opens the local
        /// album.
        /// </summary>
        private const string C_PATH_ROOT_HEAD_SELECT_LOCAL_BTN = "Head/HeadSelect/Image_BG/SystemAvatar10";
        private const int MAX_SYSTEM_HEAD_COUNT = 9;
        


        private GameObject v_Sex_ManObj;
        private GameObject v_Sex_GirlObj;
        private Slider v_Sex_Slider;
        private Button v_Sex_ChangeBtn;
        private GameObject v_Sex_Arrow;
        private Image v_Sex_Room_Sex;
        private GameObject v_Sex_Hall_Sex;
        private Text v_Name_Text;
        private Button v_Name_BeginEditBtn;
        private Button v_Name_EditOkBtn;
        private TFInputField v_Name_InputField;
        private GameObject v_Name_Hall_Obj;
        private Text v_Name_Room_Text;

        private GameObject v_FbIcon;

        private Text v_Uid_Text;
        private Text v_ChipsText;
        private Text v_DiamondsText;
        private Text v_Level_Text;
        private Slider v_Level_Slider;
        private Text v_Level_InfoNum;
        private Text v_Record_BestWinNumText;
        private Text v_Record_MachineNumText;
        private Text v_Record_WinRateText;
        private CircleImage v_Head_Image;
        private Button v_Head_Button;
        private Button v_Head_GoToLocalBtn;
        private GameObject v_Head_SelectObj;
        private Button v_Head_SelectBtn;
        private Button v_GoToLocalAlbumBtn;
        /// <summary>
        /// Identity rotation shows the sex arrow for man; the 180° turn about Y mirrors it for
        /// woman.
        /// </summary>
        private Quaternion v_RightRot = Quaternion.Euler(0f, 0f, 0f);
        private Quaternion v_LeftRot = Quaternion.Euler(0f, 180f, 0f);

        /// <summary>
        /// Holds one SystemAvatarBtn per picker slot found; may hold fewer than
        /// MAX_SYSTEM_HEAD_COUNT if some paths are missing.
        /// </summary>
        private List<SystemAvatarBtn> v_SystemHeadBtnList = new List<SystemAvatarBtn>();

        /// <summary>
        /// The own-profile view needs no preparation, so this override returns at once.
        /// </summary>
        public override void PrepareUpdateUserInfo(PersonalShowFromInfo from)
        {
            return;
        }

        /// <summary>
        /// Resets the panel through ClearInfoStatus, then shows the hall or the room variant of the
        /// name and sex widgets. These fields are used without null checks, so the lookups in
        /// InitComponent must have found them.
        /// </summary>
        public override void SetScenceShowStatus(bool isHallScene) {

            ClearInfoStatus();

            v_Name_Hall_Obj.SetActive(isHallScene);
            v_Name_Room_Text.gameObject.SetActive(!isHallScene);
            v_Name_BeginEditBtn.gameObject.SetActive(isHallScene);
            v_Head_GoToLocalBtn.gameObject.SetActive(isHallScene);
            v_Sex_Room_Sex.gameObject.SetActive(!isHallScene);

            v_Sex_Hall_Sex.gameObject.SetActive(isHallScene);

            // Outside the hall the avatar cannot be clicked, so the system-avatar picker cannot be
            // opened there.
            v_Head_Button.interactable = isHallScene;
           
        }

        /// <summary>
        /// Only names that UserAvatar.IsSystemAvatar accepts are loaded, through the asset cache by
        /// name; any other name leaves the avatar unchanged.
        /// </summary>
        public void ChangeHeadSysImage(string imageName) {
            if (ApiModel.UserAvatar.IsSystemAvatar(imageName))  {
                if (v_Head_Image != null)  {

                    v_Head_Image.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(imageName);
                }

            }
        }

        public void ChangeHeadLocalImage(Texture2D texture) {
            // Clears the picker highlight before the custom image replaces the system avatar.
            RefreshSystemHeadPart("");

            if (v_Head_Image != null)  {
                // The sprite covers the whole texture with a centered pivot (0.5, 0.5).
                v_Head_Image.sprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f));
            }

            // Runs after the sprite has been created from the texture.
            DeleteLocalImage();
        }

        /// <summary>
        /// Pushes a full base-info snapshot into every widget that was found; a null info changes
        /// nothing. Each block checks its own field, so a missing object only skips that part.
        /// </summary>
        public void RefreshBaseInfo(UserBaseInfo info, bool isHall) {
            if (info == null)  {
                return;
            }

            if (v_Name_Text != null)
            {
                v_Name_Text.text = info._name;
                v_Name_Text.StringIntercept(300, "", "...");
            }

            if (v_Name_Room_Text != null) {
                v_Name_Room_Text.text = info._name;
                v_Name_Room_Text.StringIntercept(300, "", "...");
            }

            if (v_Name_InputField != null) 
            {
                // Seeds the input with the current name, so that editing starts from the stored
                // value.
                v_Name_InputField.text = info._name;
            }

            if (v_Level_Text != null) {
                v_Level_Text.text = StringBuilderHelper.GetPathString("Lv.",info._levelInfo._level);
            }

            if (v_Level_InfoNum != null) {
                v_Level_InfoNum.text = StringBuilderHelper.GetPathString(info._levelInfo._exp, "/", info._levelInfo._maxexp);
            }

            // A string that fails to parse leaves its value at 0. For example, exp "350" and
            // maxexp "500" give a fill of 0.7.
            if (v_Level_Slider != null)  {
                float max = 0;
                float.TryParse(info._levelInfo._maxexp, out max);
                float exp = 0;
                float.TryParse(info._levelInfo._exp, out exp);

                // At the level equal to v_maxLevel the bar is forced full, regardless of the exp
                // values.
                if (info._levelInfo._level.Equals(v_maxLevel)) {
                    v_Level_Slider.value = 1;
                }
                else {
                    v_Level_Slider.value = exp / max;
                }
            }

            if (v_Uid_Text != null) {
                v_Uid_Text.text = string.Format("UID:{0}", info._userID);
            }

            if (v_ChipsText != null)  {
                v_ChipsText.text = FormatUtil.MoneyFormatFull(info._chipsCount);
            }

            if (v_DiamondsText != null) {
                v_DiamondsText.text = FormatUtil.MoneyFormatFull(info._diamondsCount);
            }

            if (v_Sex_GirlObj != null && v_Sex_ManObj != null && v_Sex_Slider != null && v_Sex_Arrow != null) 
            {
                // Sex "0" means woman and any other string means man; slider 0 is woman and 1 is
                // man, matching the toggle handler in InitSexClickEvent.
                bool isWoman = info._sex.Equals("0");
                v_Sex_GirlObj.SetActive(isWoman);
                v_Sex_ManObj.SetActive(!isWoman);
                v_Sex_Slider.value = isWoman ? 0 : 1;
                v_Sex_Arrow.transform.rotation = isWoman ? v_LeftRot : v_RightRot;
                // Tells other listeners the current sex on every refresh, not only when the user
                // changes it.
                v_Dispatcher.Dispatch("SetSelfSexStatus", isWoman);
            }

            if (v_Sex_Room_Sex != null)
            {
                // The room layout uses a single Image whose sprite is swapped by name, rather than
                // the two hall objects.
                string spName = info._sex.Equals("0") ? "Personal_Sex_Girl" : "Personal_Sex_Man";

                v_Sex_Room_Sex.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spName);
            }

            if (v_FbIcon != null)
            {
                // The icon is visible only when the account manager reports the FB login type.
                bool isFB = AccountManager.Instance().IsFBLoginTpye();

                v_FbIcon.SetActive(isFB);
            }

            // The base class picks the avatar image from sex and head URL; the picker highlight is
            // then synced to the same URL.
            UpdateHeadAvatar(info._sex, info._headUrl, v_Head_Image);

            RefreshSystemHeadPart(info._headUrl);

        }

        /// <summary>
        /// Fills the record texts; a null argument leaves the placeholders set by ClearInfoStatus.
        /// The best win goes through FormatUtil.GetFormatSize, while count and rate are shown
        /// exactly as received.
        /// </summary>
        public override void RefreshPlayGameInfo(UserGameInfo pGameInfo)
        {
            if (pGameInfo == null)
            {
                return;
            }
            if (v_Record_BestWinNumText != null)
            {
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


        public void SetHeadSelectVisible(bool isShow) {
            if (v_Head_SelectObj != null) {
                v_Head_SelectObj.SetActive(isShow);
            }
        }

        /// <summary>
        /// Each part lookup skips fields that are already set, so only missing references are
        /// searched again; the exception is InitSystemHeadSelectPart, which rebuilds its list on
        /// every call.
        /// </summary>
        protected override void InitComponent()
        {
            InitSexPart();

            InitNamePart();

            InitUidPart();

            InitMoneyPart();

            InitLevelPart();

            InitRecordPart();

            InitHeadPart();

            InitSystemHeadSelectPart();
        }

       

        /// <summary>
        /// Needs the fields from InitComponent. The sex, name and head methods log an error and
        /// wire nothing if their required references are missing.
        /// </summary>
        protected override void InitClickEvent()
        {
            InitSexClickEvent();

            InitNameClickEvent();

            InitHeadClickEvent();

            InitSystemHeadSelectClickEvent();
        }



        /// <summary>
        /// Restores the panel's neutral state: record texts go back to "-", "-" and "0 %", the
        /// avatar accepts raycasts again, and the name row leaves edit mode. The four name fields
        /// are used without null checks.
        /// </summary>
        protected override void ClearInfoStatus() {

            if (v_Head_Image != null && !v_Head_Image.raycastTarget)  {

                v_Head_Image.raycastTarget = true;
            }

            if (v_Record_BestWinNumText != null)  {
                v_Record_BestWinNumText.text = "-";
            }

            if (v_Record_MachineNumText != null) {
                v_Record_MachineNumText.text = "-";
            }

            if (v_Record_WinRateText != null) {
                v_Record_WinRateText.text = "0 %";
            }

            v_Name_Text.gameObject.SetActive(true);
            v_Name_BeginEditBtn.gameObject.SetActive(true);
            v_Name_EditOkBtn.gameObject.SetActive(false);
            v_Name_InputField.gameObject.SetActive(false);

        }

		// 修改性别
		#region  Sex
		private void InitSexPart()
        {
            if (v_Sex_ManObj == null) {
                Transform otf = transform.Find(C_PATH_ROOT_SEX_MAN);

                if (otf != null) {
                    v_Sex_ManObj = otf.gameObject;
                }
            }

            if (v_Sex_GirlObj == null)
            {
                Transform otf = transform.Find(C_PATH_ROOT_SEX_WOMAN);

                if (otf != null)
                {
                    v_Sex_GirlObj = otf.gameObject;
                }
            }

            if (v_Sex_Slider == null) {
                Transform otf = transform.Find(C_PATH_ROOT_SEX_SLIDER);

                if (otf != null) {
                    v_Sex_Slider = otf.gameObject.GetComponent<Slider>();
                }
            }

            // The toggle listens on the Image_Sex_Bg root, so a click anywhere on the sex
            // background flips the sex.
            if (v_Sex_ChangeBtn == null) {
                Transform otf = transform.Find(C_PATH_ROOT_HALL_SEX);

                if (otf != null) {
                    v_Sex_ChangeBtn = otf.gameObject.GetComponent<Button>();
                }
            }

            if (v_Sex_Arrow == null) {
                Transform otf = transform.Find(C_PATH_ROOT_SEX_CHANGE_BTN);

                if (otf != null) {
                    v_Sex_Arrow = otf.gameObject;
                }
            }

            if (v_Sex_Hall_Sex == null) {
                Transform otf = transform.Find(C_PATH_ROOT_HALL_SEX);

                if (otf != null) {
                    v_Sex_Hall_Sex = otf.gameObject;
                }
            }

            if (v_Sex_Room_Sex == null) {
                Transform otf = transform.Find(C_PATH_ROOT_ROOM_SEX);

                if (otf != null) {
                    v_Sex_Room_Sex = otf.gameObject.GetComponent<Image>();
                }
            }
        }

        /// <summary>
        /// Wires the hall sex toggle, which flips the slider between 0 and 1 and updates the
        /// visuals to match. The change is only dispatched as "SetSelfSexStatus" here; nothing is
        /// saved by this handler.
        /// </summary>
        private void InitSexClickEvent() {
            if (v_Sex_ChangeBtn == null || v_Sex_Slider == null || v_Sex_ManObj == null || v_Sex_GirlObj == null) {
                Debug.LogError("SelfInfoDetailsPlugin v_Sex_ChangeBtn | v_Sex_Slider | v_Sex_ManObj | v_Sex_GirlObj is null ");
                return;
            }

            v_Sex_ChangeBtn.onClick.AddListener(() => {

                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);

                // Only exact 0 or 1 are flipped. A value such as 0.5 left by dragging stays as it
                // is; the lines below then treat it as man because it is not 0.
                if (v_Sex_Slider.value == 0) {
                    v_Sex_Slider.value = 1;

                }
                else if (v_Sex_Slider.value == 1) {
                    v_Sex_Slider.value = 0;
                }

                v_Sex_ManObj.SetActive(v_Sex_Slider.value == 0 ? false : true);
                v_Sex_GirlObj.SetActive(v_Sex_Slider.value == 0 ? true : false);
                v_Sex_Arrow.transform.rotation = v_Sex_Slider.value == 0 ? v_LeftRot : v_RightRot;

                bool isWoman = v_Sex_Slider.value == 0 ? true : false;

                v_Dispatcher.Dispatch("SetSelfSexStatus", isWoman);

                 });
        }

        /// <summary>
        /// Maps SexValue to "0" for exactly 0 and "1" otherwise, then copies the stored name, sex
        /// and sign into a ModifyBaseInfo. "SaveEditInfo" is sent only when the sex differs: for
        /// example, stored "1" with SexValue 0 yields "0" and dispatches, while stored "0" with
        /// SexValue 0 sends nothing.
        /// </summary>
        private void UploadSexInfo(float SexValue) {

            string newSex = SexValue == 0 ? "0" : "1";

            bool isChange = false;

            ModifyBaseInfo info = new ModifyBaseInfo
            {

                _name = UserInfoManager.Instance()._selfBaseInfo._name,
                _sex = UserInfoManager.Instance()._selfBaseInfo._sex,
                _customSign = UserInfoManager.Instance()._selfBaseInfo._customSign,

            };

            if (UserInfoManager.Instance()._selfBaseInfo._sex.Equals(newSex) == false) {
                isChange = true;
                info._sex = newSex;

            }

            if (isChange) {

                v_Dispatcher.Dispatch("SaveEditInfo", info);

            }

        }
        #endregion
		
		
        // 昵称查看
		#region name
		private void InitNamePart()
        {
            if (v_Name_Text == null) {
                Transform otf = transform.Find(C_PATH_ROOT_NAME_TEXT);

                if (otf != null) {
                    v_Name_Text = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_Name_BeginEditBtn == null) {
                Transform otf = transform.Find(C_PATH_ROOT_NAME_BEGIN_EDIT_BTN);

                if (otf != null) {
                    v_Name_BeginEditBtn = otf.gameObject.GetComponent<Button>();
                }
            }

            if (v_Name_EditOkBtn == null) {
                Transform otf = transform.Find(C_PATH_ROOT_NAME_EDIT_OK_BTN);

                if (otf != null) {
                    v_Name_EditOkBtn = otf.gameObject.GetComponent<Button>();
                }
            }

            if (v_Name_InputField == null) {
                Transform otf = transform.Find(C_PATH_ROOT_NAME_INPUT);

                if (otf != null) {
                    v_Name_InputField = otf.gameObject.GetComponent<TFInputField>();
                }
            }

            if (v_Name_Room_Text == null) {
                Transform otf = transform.Find(C_PATH_ROOT_ROOM_NAME);

                if (otf != null) {
                    v_Name_Room_Text = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_Name_Hall_Obj == null) {
                Transform otf = transform.Find(C_PATH_ROOT_HALL_NAME);

                if (otf != null) {
                    v_Name_Hall_Obj = otf.gameObject;
                }
            }

            // The FB icon reference is resolved here with the name widgets, although it is used by
            // RefreshBaseInfo.
            if (null ==v_FbIcon)
            {
                Transform otf = transform.Find(C_PATH_ROOT_FB_ICON);

                if (otf != null)
                {
                    v_FbIcon = otf.gameObject;
                }
            }
        }

        /// <summary>
        /// Sets up the name editor. The edit button swaps the label for the input, the OK button
        /// validates and saves, and the input itself filters characters and enforces a 14-character
        /// cap.
        /// </summary>
        private void InitNameClickEvent() {
            if (v_Name_BeginEditBtn == null || v_Name_EditOkBtn == null || v_Name_InputField == null) {
                Debug.LogError("SelfInfoDetailsPlugin v_Name_BeginEditBtn | v_Name_EditOkBtn | v_Name_InputFieldl is null ");
                return;
            }

            v_Name_BeginEditBtn.onClick.AddListener(() => {


                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);


                v_Name_Text.gameObject.SetActive(false);
                v_Name_BeginEditBtn.gameObject.SetActive(false);
                v_Name_EditOkBtn.gameObject.SetActive(true);
                v_Name_InputField.gameObject.SetActive(true);


                });

            v_Name_EditOkBtn.onClick.AddListener(() => {


                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);


                // An empty name shows the localized "UserNameIsNotEmpty" tip and keeps the editor
                // open, so nothing is uploaded.
                if (string.IsNullOrEmpty(v_Name_InputField.text)) {
                    TipParamConfig pConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    pConfig.Content = LocalizationManager.Instance().GetLocalizationText("UserNameIsNotEmpty");
                    v_Dispatcher.Dispatch("ShowCommonTip",pConfig);
                    return;
                }

                v_Name_Text.gameObject.SetActive(true);
                v_Name_BeginEditBtn.gameObject.SetActive(true);
                v_Name_EditOkBtn.gameObject.SetActive(false);
                v_Name_InputField.gameObject.SetActive(false);

                // The layout returns to display mode before the upload, and the label keeps the
                // old name until a later RefreshBaseInfo call.
                UploadNameInfo(v_Name_InputField.text);

            });

            v_Name_InputField.onValueChanged.AddListener((string str) =>
            {
                string txt = v_Name_InputField.text;
                // \p{Cs} matches UTF-16 surrogate code units. Both halves of any character outside
                // the Basic Multilingual Plane (most emoji) are removed, so such characters are
                // dropped whole rather than leaving half a pair.
                txt = Regex.Replace(txt, @"\p{Cs}", "");
                this.v_Name_InputField.text = txt;
            });
           
            // The validator and CharacterSpacingMarkMax both use 14, counted by
            // UserTextSpacingMarkChars, which ignores combining marks.
            v_Name_InputField.onValidateInput = OnValidateUserNameInput;
            v_Name_InputField.CharacterSpacingMarkMax = 14;
            v_Name_InputField.onCanel = OnCanelNameEdit;
        }

        /// <summary>
        /// Cancel leaves edit mode and reverts the input to the name stored in UserInfoManager,
        /// discarding the typed text.
        /// </summary>
        void OnCanelNameEdit()
        {
            this.v_Name_Text.gameObject.SetActive(true);
            this.v_Name_BeginEditBtn.gameObject.SetActive(true);
            this.v_Name_EditOkBtn.gameObject.SetActive(false);
            this.v_Name_InputField.gameObject.SetActive(false);

            v_Name_InputField.text = UserInfoManager.Instance()._selfBaseInfo._name;
        }

        /// <summary>
        /// Sends "SaveEditInfo" with only the name replaced, and only when the stored name is
        /// non-null and differs. For example, stored "Ann" with new "Ann" sends nothing; with a
        /// null stored name nothing is ever sent.
        /// </summary>
        private void UploadNameInfo(string newName) {

            bool isChange = false;

            ModifyBaseInfo info = new ModifyBaseInfo
            {

                _name = UserInfoManager.Instance()._selfBaseInfo._name,
                _sex = UserInfoManager.Instance()._selfBaseInfo._sex,
                _customSign = UserInfoManager.Instance()._selfBaseInfo._customSign,

            };

            if (UserInfoManager.Instance()._selfBaseInfo._name != null && UserInfoManager.Instance()._selfBaseInfo._name.Equals(newName) == false)
            {
                isChange = true;
                info._name = newName;
            }

            if (isChange) {

                v_Dispatcher.Dispatch("SaveEditInfo", info);

            }

        }
        /// <summary>
        /// Returning '\0' rejects the typed character. The count is taken on the text before the
        /// addition, so at 13 counted characters one more is accepted, reaching 14, and at 14 every
        /// further character is refused. Combining accents are not counted, so they can still be
        /// added.
        /// </summary>
        private char OnValidateUserNameInput(string text, int charIndex, char addedChar)
        {
            if (UserTextSpacingMarkChars(text) >= 14)
            {
                return '\0';
            }
            return addedChar;
        }
        #endregion
		
		
		#region  UID
		private void InitUidPart()
        {
            if (v_Uid_Text == null) {
                Transform otf = transform.Find(C_PATH_ROOT_UID_TEXT);

                if (otf != null) {
                    v_Uid_Text = otf.gameObject.GetComponent<Text>();
                }
            }
        }
		#endregion
		
		
		// 金币 钻石查看
        #region Money
        private void InitMoneyPart()
        {

            if (v_ChipsText == null) {
                Transform otf = transform.Find(C_PATH_ROOT_CHIPS_TEXT);

                if (otf != null) {
                    v_ChipsText = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_DiamondsText == null) {
                Transform otf = transform.Find(C_PATH_ROOT_DIAMONDS_TEXT);

                if (otf != null) {
                    v_DiamondsText = otf.gameObject.GetComponent<Text>();
                }
            }
        }
		#endregion
		
		
        // 等级查看
		#region LevelPart
		private void InitLevelPart()
        {
            if (v_Level_Text == null) {
                Transform otf = transform.Find(C_PATH_ROOT_LEVEL_TEXT);

                if (otf != null) {
                    v_Level_Text = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_Level_Slider == null) {
                Transform otf = transform.Find(C_PATH_ROOT_LEVEL_SLIDER);

                if (otf != null) {
                    v_Level_Slider = otf.gameObject.GetComponent<Slider>();
                }
            }

            if (v_Level_InfoNum == null) {
                Transform otf = transform.Find(C_PATH_ROOT_LEVEL_INFO_NUM);

                if (otf != null) {
                    v_Level_InfoNum = otf.gameObject.GetComponent<Text>();
                }
            }

        }
		#endregion
		
		
        // 游戏记录
		#region Record
		private void InitRecordPart()
        {
            if (v_Record_BestWinNumText == null) {
                Transform otf = transform.Find(C_PATH_ROOT_RECORD_BESTWIN_NUM_TEXT);

                if (otf != null) {
                    v_Record_BestWinNumText = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_Record_MachineNumText == null) {
                Transform otf = transform.Find(C_PATH_ROOT_RECORD_MACHINE_TEXT);

                if (otf != null) {
                    v_Record_MachineNumText = otf.gameObject.GetComponent<Text>();
                }
            }

            if (v_Record_WinRateText == null) {
                Transform otf = transform.Find(C_PATH_ROOT_RECORD_WIN_RATE_TEXT);

                if (otf != null) {
                    v_Record_WinRateText = otf.gameObject.GetComponent<Text>();
                }
            }
        }
		#endregion
		
        //头像
		#region Head
		private void InitHeadPart()
        {
            // The avatar image and its Button live on the same object. Enabling raycastTarget lets
            // that Image receive the pointer events the Button needs for clicks; ClearInfoStatus
            // restores it if it was turned off.
            if (v_Head_Image == null)
            {
                Transform otf = transform.Find(C_PATH_ROOT_HEAD_IMAGE);

                if (otf != null)
                {
                    v_Head_Image = otf.gameObject.GetComponent<CircleImage>();
                    v_Head_Button = otf.gameObject.GetComponent<Button>();
                    v_Head_Image.raycastTarget = true;
                }
            }

            if (v_Head_GoToLocalBtn == null) {
                Transform otf = transform.Find(C_PATH_ROOT_HEAD_CHANGE_LOCAL_BTN);

                if (otf != null) {
                    v_Head_GoToLocalBtn = otf.gameObject.GetComponent<Button>();
                }
            }

            if (v_Head_SelectObj == null) {
                Transform otf = transform.Find(C_PATH_ROOT_HEAD_SELECT_OBJ);

                if (otf != null) {
                    // The HeadSelect root also carries a Button, which InitHeadClickEvent uses to
                    // close the picker when it is clicked.
                    v_Head_SelectObj = otf.gameObject;
                    v_Head_SelectBtn = otf.gameObject.GetComponent<Button>();
                }
            }
        }

        /// <summary>
        /// The avatar opens the system-avatar picker, the camera button opens the local album
        /// through the base class, and clicking the picker root hides it again.
        /// </summary>
        private void InitHeadClickEvent() {
            if (v_Head_Image == null || v_Head_Button == null || v_Head_SelectObj == null) {
                Debug.LogError("SelfInfoDetailsPlugin InitHeadClickEvent somePart is null ");
                return;
            }

            v_Head_Button.onClick.AddListener(() => {

                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                if (v_Head_SelectObj != null)
                {
                    v_Head_SelectObj.SetActive(true);
                }
                });
            v_Head_GoToLocalBtn.onClick.AddListener(()=>
            {

                SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);


                OpenAndroidAlbum();
                });

            v_Head_SelectBtn.onClick.AddListener(() =>
            {
                v_Head_SelectObj.SetActive(false);
            });

        }

        /// <summary>
        /// Builds paths SystemAvatar1 to SystemAvatar9 and adds a new SystemAvatarBtn component to
        /// each slot that exists, calling Init before listing it. Missing slots are skipped, so the
        /// list can be shorter than nine. Calling this again clears the list and adds further
        /// components to the same objects.
        /// </summary>
        private void InitSystemHeadSelectPart() {

            v_SystemHeadBtnList.Clear();

            for (int i = 0; i < MAX_SYSTEM_HEAD_COUNT; ++i) {
                string path = StringBuilderHelper.GetPathString(C_PATH_ROOT_HEAD_SELECT_BTN, (i+1).ToString());

                Transform otf = transform.Find(path);

                if (otf != null) {

                    SystemAvatarBtn sysHeadBtn = otf.gameObject.AddComponent<SystemAvatarBtn>();
                    if (sysHeadBtn != null) {
                        sysHeadBtn.Init();
                        v_SystemHeadBtnList.Add(sysHeadBtn);
                    }


                }
            }


            // The album button is looked up only once and kept only if the tenth slot has a
            // Button.
            if (null == v_GoToLocalAlbumBtn) {
                Transform otf = transform.Find(C_PATH_ROOT_HEAD_SELECT_LOCAL_BTN);

                if (otf != null) {
                    Button btn = otf.gameObject.GetComponent<Button>();
                    if (btn != null) {
                        v_GoToLocalAlbumBtn = btn;
                    }
                }
            }
        }

        /// <summary>
        /// Gives each listed avatar button a click callback. sysHeadBtn is declared inside the loop
        /// body, so each closure captures its own button rather than the last one.
        /// </summary>
        private void InitSystemHeadSelectClickEvent() {
            if (v_SystemHeadBtnList != null && v_SystemHeadBtnList.Count > 0) {
                for (int i = 0; i < v_SystemHeadBtnList.Count; ++i) {
                    SystemAvatarBtn sysHeadBtn = v_SystemHeadBtnList[i];
                    if (sysHeadBtn != null) {
                        sysHeadBtn.SetClickCallback(() => {


                            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);


                            SelectSystemHead(sysHeadBtn.GetName());
                        });
                    }
                }
            }

            if (v_GoToLocalAlbumBtn != null) {
                v_GoToLocalAlbumBtn.onClick.AddListener(() => {

                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

                    OpenAndroidAlbum();
                });
            }
        }

        /// <summary>
        /// An empty id is ignored. Otherwise the picker closes first, so a name that IsSystemAvatar
        /// rejects still closes it without changing anything. For a valid id, the highlight updates
        /// locally before "ChangeHeadSysImage" is dispatched.
        /// </summary>
        private void SelectSystemHead(string avatarID) {
            if (string.IsNullOrEmpty(avatarID)) {
                return;
            }

            v_Head_SelectObj.SetActive(false);

            if (ApiModel.UserAvatar.IsSystemAvatar(avatarID)) {
                RefreshSystemHeadPart(avatarID);

                v_Dispatcher.Dispatch("ChangeHeadSysImage", avatarID);
            }

        }

        /// <summary>
        /// Marks picker buttons as selected by substring match: a button is selected when headurl
        /// contains its name anywhere. When headurl is not a system avatar, every button is
        /// deselected.
        /// </summary>
        private void RefreshSystemHeadPart(string headurl) {

            bool isSystemHead = ApiModel.UserAvatar.IsSystemAvatar(headurl);

            if (v_SystemHeadBtnList != null && v_SystemHeadBtnList.Count > 0) {
                for (int i = 0; i < v_SystemHeadBtnList.Count; ++i) {
                    if (v_SystemHeadBtnList[i] != null) {
                        if (isSystemHead) {
                            if (headurl.Contains(v_SystemHeadBtnList[i].GetName())) {
                                v_SystemHeadBtnList[i].SetSelect(true);
                            }
                            else {
                                v_SystemHeadBtnList[i].SetSelect(false);
                            }
                        }
                        else {
                            v_SystemHeadBtnList[i].SetSelect(false);
                        }
                    }
                }
            }
        }
		#endregion

		
		#region private function

        /// <summary>
        /// Counts UTF-16 code units that are not combining (non-spacing) marks; null or empty gives
        /// 0. For example, "cafe" followed by U+0301 is 5 units but counts as 4.
        /// </summary>
        private int UserTextSpacingMarkChars(string userText)
        {
            if (string.IsNullOrEmpty(userText))
            {
                return 0;
            }
            int characters = 0;
            for (int i = 0; i < userText.Length; ++i)
            {
                if (char.GetUnicodeCategory(userText[i]) != UnicodeCategory.NonSpacingMark)
                {
                    characters++;
                }
            }

            return characters;
        }
        #endregion
    }
}
