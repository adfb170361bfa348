/*
 * Drives a pop-up that shows a player's profile in one of two layouts: a self panel, which is also
 * reused for other players opened from the hall, and an other-player panel for game seats. Init
 * must run first; it caches the child widgets, wires every button, input field and the prop scroll
 * strip, and finds the model camera. A caller then picks one of the four Load methods, which
 * blanks the widgets, stores the ShowFromInfo that later handlers read, toggles controls and
 * dispatches data requests. Replies come back through the public setters, which fill the same
 * texts and branch on the stored ShowFromType. Edits, avatar choices and prop uses leave the
 * window only as dispatcher events, and 3D roles are shown under a scene object through a shared
 * render texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Common;
using VELLAVO.Utils;
using System.Text.RegularExpressions;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Role;
using static VELLAVO.Views.PropHelper;

namespace VELLAVO.Views
{
	/// <summary>
	/// One instance shows one profile at a time: _showFromInfo and _lastOtherUserId describe the
	/// player on screen and are replaced by each Load call.
	/// </summary>
	public class UserInfoWindow : UIView
	{
        /// <summary>
        /// SetOtherBaseInfo fills widgets only for FromHallOhterInfo and FromGameOtherSeat, and
        /// SetRole3DModel checks the two game values to move a newly built model to layer 0.
        /// </summary>
        public enum ShowFromType
        {
            FromHallSelfInfo = 0,//个人信息
            FromHallOhterInfo,//点击大厅中的座位看信息
            FromGameOtherSeat,//游戏中其他人的头像
            FromGameSelfSeat,//游戏中自己的头像，点击自己信息
        }

        /// <summary>
        /// Request passed into the Load methods and kept as _showFromInfo; its name, image, sex and
        /// model fields seed the panel before server data arrives, and click handlers later read
        /// its _userID.
        /// </summary>
        public class ShowFromInfo
        {
            /// <summary>
            /// Dispatched when the background image button is clicked; an empty name means that
            /// click dispatches nothing.
            /// </summary>
            public string _fadeoutFollowEventName = "";
            public ShowFromType _showViewFromType;
            public string _userID = "";
            public bool _isEdit;
            public bool _needRefreshData = true;
            /// <summary>
            /// Subtracted from the reported chip total before display and clamped at zero; for
            /// example a total of 5000 with 1200 carried shows 3800, and 1000 with 1200 carried
            /// shows 0.
            /// </summary>
            public long _roomCarryChipsCount = 0;
            public string _modelID= string.Empty;
            public string _modelName;
            public string _avatarID = string.Empty;
            /// <summary>
            /// Sex code kept as text: "0" maps to the girl icon and slider value 0, and any other
            /// value maps to the man icon and slider value 1.
            /// </summary>
            public string _sex = "0";

            public string _imgUrl = "";
            public string _userName = "";

            /// <summary>
            /// Restores the same values the field initializers give, so one object can be reused
            /// for another request.
            /// </summary>
            public void Clear()
            {
                _showViewFromType = ShowFromType.FromHallSelfInfo;
                _fadeoutFollowEventName = "";
                _userID = "";
                _isEdit = false;
                _needRefreshData = true;
                _roomCarryChipsCount = 0;
                _modelID = string.Empty;
                _modelName="";
                _avatarID = string.Empty;
                _sex = "0";
                _imgUrl = "";
                _userName = "";
            }

            /// <summary>
            /// Copies identity, avatar and model fields from a joined player; a null player leaves
            /// every field unchanged, and the view type, edit flag and chip count are never touched
            /// here.
            /// </summary>
            public void CopyFrom(AKPlayerJoin curPlayer)
            {
                if (curPlayer != null)
                {
                    _userID = curPlayer._userID;
                    _userName = curPlayer._userName;
                    _imgUrl = curPlayer._userImage;
                    _sex = curPlayer._userSex;
                    _modelID = curPlayer._userModelID;
                    _modelName = curPlayer._userModelName;
                    _avatarID = curPlayer._userSkinID;
                }
            }
        }
        /// <summary>
        /// Set by each Load method and set to null by the close button, HideView and OnPressEscape;
        /// handlers that guard on null then do nothing until the next Load.
        /// </summary>
        public ShowFromInfo _showFromInfo { get; private set; }

		GameObject _selfView, _otherView;
		private PropCostInfo m_propCostInfo;
		Button _buttonHead, _buttonCamere;
		CircleImage _avatarSelf, _avatarOther;
		Image _sexSelf, _sexOther;
		Text _usernameSelf, _usernameOther;
		TFInputField _selfInputField;
        GameObject _goRoleName;
		Text _textRoleName;
        Text _userID;
		Text _chipsSelf, _chipsOther; 
        Text _diamondSelf, _diamondOther;
		Text _levelSelf, _levelOther;
        GameObject _levelGo;
		Text _LevelNum, _LevelNumOther;
		Slider _levelSliderSelf, _levelSliderOther;
		/// <summary>
		/// Added at runtime on the self avatar; the Load methods enable it only when the request's
		/// _isEdit is set.
		/// </summary>
		ButtonAudio _avatarPressAuido;//不虚用使用ButtonPress，需要点击音效
        Button _editBtn;
        Text _signSelf, _signHallOther, _signOther;
        Button _signBtn;
		Button _selfSendGiftBtn;
        Text _playCount, _rate, _biggestChips;
	    Text _propFreeCountText;
        Text _propCostChipsText;
	    ScrollRect _propScroll;
	    Button _propLeftBtn;
	    Button _propRightBtn;
	    /// <summary>
	    /// Fraction of the horizontal scroll range moved per arrow click; 0.2 means five clicks
	    /// cross the whole strip from 0 to 1.
	    /// </summary>
	    private const float _propJumpPos = 0.2f;
        OtherBaseInfo _otherBaseInfo;
        Button _applyFriendBtn;

		Button _buttonBackpack;
		/// <summary>
		/// Every role object shown so far under the model parent; HideAllRoles walks this list, so
		/// after SetRole3DModel only the newly chosen model is active.
		/// </summary>
		List<GameObject> m_ListRoleObjs = new List<GameObject> ();
        RoleView m_RoleView;
		RawImage _RoleRawImage;
		Camera _3D_Camera;

        /// <summary>
        /// Width limits handed to TextExtension.StringIntercept with an "..." suffix; the hall and
        /// room name limits share the value 300.
        /// </summary>
        private const int HALL_USER_NAME_MAX_WIDTH = 300;
        private const int ROOM_USER_NAME_MAX_WIDTH = 300;
        private const int HALL_USER_SIGN_MAX_WIDTH = 421;
        private const int ROOM_USER_SIGN_MAX_WIDTH = 350;
        private const int ROOM_OTHER_SIGN_MAX_WIDTH = 290;
        private const int ROOM_OTHER_LIMIT_LINE = 2;//修复上下眨眼问题, 在默认签名的时候给文本添加空格, 导致行数计算不正确。
        /// <summary>
        /// Compared as a string with _levelInfo._level; on a match the level slider is pinned to
        /// full instead of computing exp/max.
        /// </summary>
        private static readonly string _maxLevel = "30";//最大等级

        /// <summary>
        /// Caps enforced by the input validators, counting characters that are not non-spacing
        /// marks; the same values go to TFInputField.CharacterSpacingMarkMax.
        /// </summary>
        private const int MAX_USER_NAME_CHARS = 14;
        private const int MAX_USER_SIGN_CHARS = 30;

		GameObject _changeHeadGB;
		/// <summary>
		/// Id of the last player shown; the other-player Load methods compare it with the new
		/// request to decide whether the widgets must be blanked first.
		/// </summary>
		String _lastOtherUserId = "";
		Slider _changeSexSlider;
        GameObject _nameContent, _nameEdit;//大厅中点击右上角修改 --> 编辑性别和昵称
        GameObject _signMyselfContent, _signOtherContent, _signEdit;//签名显示和修改 //大厅中显示在左边的签名/
        TFInputField _signEditInput;//签名填入
        RectTransform _signSelfRect;//自己的签名的layout，用于刷新，更新大小
        ContentSizeFitter _signOtherSizeFitter;//别人的签名的Fitter，用于设置适应模式

        //内置头像相关配置
        List<Button> _headBtnList = new List<Button>();
        /// <summary>
        /// Indexed 0 to 8 for the nine system avatars: the buttons are added in InitClick, the
        /// default and select ring objects are cached lazily by ResetSysHead.
        /// </summary>
        List<GameObject> _defaultImageList = new List<GameObject>();
        List<GameObject> _selectImageList = new List<GameObject>();

        /// <summary>
        /// Reused for every prop click: created on the first click and cleared on later ones before
        /// being filled and dispatched.
        /// </summary>
        UseInteractivePropInfo usePropInfo;
        #region 事件
        /// <summary>
        /// Must run before any Load or Set call, since they all use the widget fields cached here.
        /// </summary>
        internal void Init()
		{
			_popUpViewType = PopUpViewType.MiddleType;
            _selfView = GetChildGameObject("Panel/RightBar_Myself");
            _otherView = GetChildGameObject("Panel/RightBar_Other");
            
            InitPersonalInfo();
			InitClick();
			InitUserGameInfo ();
			InitProp();
            // Found by scene-wide name, so _3D_Camera stays null when no object named
            // Camera_Model_Popup exists at this moment.
            GameObject cameraModelObject = GameObject.Find ("Camera_Model_Popup");
            if (null != cameraModelObject) 
            {
                _3D_Camera = cameraModelObject.GetComponent<Camera>();
            }

            // Displays the render texture that SetRole3DModel assigns both to this image and to
            // _3D_Camera's target.
            _RoleRawImage = GetChildGameObject("Panel/LeftBar/Role/RawImage_Model").GetComponent<RawImage>();
		}

		/// <summary>
		/// Matching self and other widgets share sub-paths under RightBar_Myself and
		/// RightBar_Other, so each pair is filled by the same kind of code in different branches.
		/// </summary>
		void InitPersonalInfo()
		{
			_avatarSelf = GetChildGameObject ("Panel/RightBar_Myself/Head/Image_MyAvatar").GetComponent<CircleImage> ();
			_avatarOther = GetChildGameObject ("Panel/RightBar_Other/Head/Image_MyAvatar").GetComponent<CircleImage> ();
			// Gives the self avatar a click sound; the Load methods turn it on only for editable
			// requests.
			_avatarPressAuido = _avatarSelf.gameObject.AddComponent<ButtonAudio > (); 
			_avatarPressAuido.audioClipIdx = "CommonClickBtn";

			_sexSelf = GetChildUIImage ("Panel/RightBar_Myself/Name/Content/Image_Sex");
			_sexOther = GetChildUIImage ("Panel/RightBar_Other/Name/Content/Image_Sex");

			_usernameSelf = GetChildUIText ("Panel/RightBar_Myself/Name/Content/Text_Name");
			_usernameOther = GetChildUIText ("Panel/RightBar_Other/Name/Content/Text_Name");
			
			_chipsSelf = GetChildUIText ("Panel/RightBar_Myself/Chips/Text_ChipNum");
			_chipsOther = GetChildUIText ("Panel/RightBar_Other/Chips/Text_ChipNum");
            _diamondSelf = GetChildUIText("Panel/RightBar_Myself/Chips/Text_ChipNum/Diamonds/Text_Num");
            _diamondOther = GetChildUIText("Panel/RightBar_Other/Chips/Text_ChipNum/Diamonds/Text_Num");
            
            _levelSelf = GetChildUIText ("Panel/RightBar_Myself/Level/Image_LeBG/Text_LV");
            _levelGo = GetChildGameObject("Panel/RightBar_Other/Level");
			_levelOther = GetChildUIText ("Panel/RightBar_Other/Level/Image_LeBG/Text_LV");
			_LevelNum = GetChildUIText ("Panel/RightBar_Myself/Level/Text_LvNum");
			_LevelNumOther = GetChildUIText ("Panel/RightBar_Other/Level/Text_LvNum");
            _goRoleName = GetChildGameObject("Panel/LeftBar/RoleName");
            _textRoleName = GetChildUIText("Panel/LeftBar/RoleName/Text");
            _userID = GetChildUIText("Panel/LeftBar/Text_UID");

			_levelSliderSelf = GetChildUISlider ("Panel/RightBar_Myself/Level/Slider");
			_levelSliderOther = GetChildUISlider ("Panel/RightBar_Other/Level/Slider");
            
            _signSelf = GetChildUIText("Panel/RightBar_Myself/Signature/MyselfContent/Text_Entry");
            // Signature text in the self panel's OtherContent area, which LoadRoomSelfInfo shows
            // in place of MyselfContent.
            _signHallOther = GetChildUIText("Panel/RightBar_Myself/Signature/OtherContent/Text_Entry");
            _signOther = GetChildUIText("Panel/RightBar_Other/Signature/Image_SignatureBG/Text_Entry");
            _signOtherContent = GetChildGameObject("Panel/RightBar_Myself/Signature/OtherContent");
        }

		/// <summary>
		/// Wires each handler once; the handlers read the window's state, such as _showFromInfo,
		/// slider values and input texts, only when clicked, so later Load calls change what they
		/// act on.
		/// </summary>
		void InitClick()
		{
            // Only dispatches the request's follow event; it neither fades the window nor clears
            // _showFromInfo.
            GetChildUIButton("Panel/Image_CloseBG").onClick.AddListener(() =>
            {
                if (_showFromInfo != null && !string.IsNullOrEmpty(_showFromInfo._fadeoutFollowEventName))
                    dispatcher.Dispatch(_showFromInfo._fadeoutFollowEventName);
            });
            #region 头像相关
            _changeHeadGB = GetChildGameObject("Panel/RightBar_Myself/Head/HeadSelect");
            // The selector object is itself a button, so a click anywhere on it closes it again.
            GetChildUIButton("Panel/RightBar_Myself/Head/HeadSelect").onClick.AddListener(() => {
                if (_changeHeadGB.activeSelf)
                {
                    _changeHeadGB.SetActive(false);
                }
            });
            // FadeOut runs first and _showFromInfo is cleared after it, so prop, friend and coin
            // handlers find no request until the next Load.
            GetChildUIButton("Panel/Button_Close").onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut(false);
                _showFromInfo = null;
            });
            _buttonBackpack = GetChildUIButton("Panel/LeftBar/Button_Backpack");
            _buttonBackpack.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                //背包 
                dispatcher.Dispatch("ShowRoleSystemView");
            });
            //换头像
            _buttonHead = GetChildUIButton("Panel/RightBar_Myself/Head");
            // Opens the avatar selector, whose own click closes it, and leaves it open if it
            // already is.
            _buttonHead.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                if (!_changeHeadGB.activeSelf)
                {
                    _changeHeadGB.SetActive(true);
                }
            });
            _buttonCamere = GetChildUIButton("Panel/RightBar_Myself/Head/Button_Camere");
            // Goes straight to the device album, the same action as the tenth selector slot.
            _buttonCamere.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                OpenAlbum();
            });
            #endregion

            //切换性别
            _changeSexSlider = GetChildUISlider ("Panel/RightBar_Myself/Name/Edit/Button_Sex/Slider");
			// Flips the slider between 0 and 1; OnComfirmBtnClick reads 0 as sex "0" and anything
			// else as "1". A value that is neither 0 nor 1 is left as it is.
			GetChildUIButton ("Panel/RightBar_Myself/Name/Edit/Button_Sex").onClick.AddListener (() => 
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                if (_changeSexSlider.value == 0)
				{
					_changeSexSlider.value = 1;
				}
				else if (_changeSexSlider.value == 1)
				{
					_changeSexSlider.value = 0;
				}
			});

            //切换昵称
            _nameContent = GetChildGameObject("Panel/RightBar_Myself/Name/Content");
            _nameEdit = GetChildGameObject("Panel/RightBar_Myself/Name/Edit");
            //编辑按钮
            _editBtn = GetChildUIButton("Panel/RightBar_Myself/Name/Content/Button");
            // Swaps the name display for the edit row; the confirm button swaps them back.
            _editBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                _nameContent.SetActive(false);
                _nameEdit.SetActive(true);
            });

            //确认按钮 检测昵称/性别/签名 如果改变了 就进行修改然后返回更新到界面
            GetChildUIButton("Panel/RightBar_Myself/Name/Edit/Button_Yes").onClick.AddListener(() => {
                // The edit row is closed before validation, so an empty name shows the tip and
                // leaves display mode without saving anything.
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                _nameContent.SetActive(true);
                _nameEdit.SetActive(false);
                //不能为空
                if (string.IsNullOrEmpty(_selfInputField.text))
                {
                    TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    config.Content = LocalizationManager.Instance().GetLocalizationText("UserNameIsNotEmpty");
                    dispatcher.Dispatch("ShowCommonTip", config);
                    return;
                }
                // Name, sex and signature are compared and sent together, whichever confirm button
                // was pressed.
                OnComfirmBtnClick();
            });

            //签名
            _signMyselfContent = GetChildGameObject("Panel/RightBar_Myself/Signature/MyselfContent");
            _signEdit = GetChildGameObject("Panel/RightBar_Myself/Signature/Edit");
            //编辑按钮
            _signBtn = GetChildUIButton("Panel/RightBar_Myself/Signature/MyselfContent/Button");
            _signBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");

                _signMyselfContent.SetActive(false);
                _signEdit.SetActive(true);
            });
            //确认
            GetChildUIButton("Panel/RightBar_Myself/Signature/Edit/Button_Yes").onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");

                _signEdit.SetActive(false);
                _signMyselfContent.SetActive(true);
                // Shares OnComfirmBtnClick with the name row, so a changed name or sex is saved
                // here too.
                OnComfirmBtnClick();
            });
            _selfSendGiftBtn = GetChildUIButton ("Panel/RightBar_Myself/Signature/OtherContent/Button_SendGive");
		    // Opens the shop; this button is hidden by every Load method.
		    _selfSendGiftBtn.onClick.AddListener (() => 
            {
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
                dispatcher.Dispatch ("ShowShopView");				
			});
            
            _applyFriendBtn = GetChildUIButton ("Panel/RightBar_Other/Signature/Button_AddFriend");
		    // Sends a friend request to the shown player; the name is filled only once
		    // SetOtherBaseInfo has stored _otherBaseInfo, and the sender is the local user.
		    _applyFriendBtn.onClick.AddListener (() => 
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                if (_showFromInfo == null) 
                {
					return;
				}
                AKApplyAddFriendInfo applyInfo = new AKApplyAddFriendInfo();
                applyInfo._recId = _showFromInfo._userID;
				if (_otherBaseInfo != null) 
                {
					applyInfo._name = _otherBaseInfo._name;
				}
				applyInfo._sendId = UserInfoManager.Instance()._selfBaseInfo._userID;
				dispatcher.Dispatch("AddFriend",applyInfo);
			});
            GetChildUIButton("Panel/RightBar_Other/Signature/Button_SendGive").onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
                dispatcher.Dispatch("ShowShopView");

            });

            // Wires slots SystemAvatar1 to SystemAvatar9; each passes its GameObject name as the
            // avatar id, and each lambda captures its own sysHead because the variable is declared
            // inside the loop body.
            for (int i = 0; i < 9; i++)
            {
                Button sysHead = GetChildUIButton(string.Format("Panel/RightBar_Myself/Head/HeadSelect/Image_BG/SystemAvatar{0}", i + 1));
                _headBtnList.Add(sysHead);
                sysHead.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    SetSysAvatar(sysHead.name);
                });
            }
            

            // The tenth slot opens the device album instead of choosing a built-in image.
            GetChildUIButton("Panel/RightBar_Myself/Head/HeadSelect/Image_BG/SystemAvatar10").onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                OpenAlbum();
            });
            //========================使用道具部分
            _propLeftBtn = GetChildUIButton ("Panel/RightBar_Other/prop/Image_Left");
			// Moves left by 0.2 of the range; with less than 0.2 left it snaps to 0 and swaps the
			// arrows, so at 0.15 the position becomes 0 and only the right arrow remains.
			_propLeftBtn.onClick.AddListener (() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                //如果没有到最左边，才响应点击
                float curValue = _propScroll.horizontalNormalizedPosition;
				if (curValue - _propJumpPos >= 0) 
                {
					_propScroll.horizontalNormalizedPosition = curValue - _propJumpPos;
				} 
                else 
                {
					_propScroll.horizontalNormalizedPosition = 0;
				    _propLeftBtn.gameObject.SetActive (false);
				    _propRightBtn.gameObject.SetActive (true);
                }
			});

			_propRightBtn = GetChildUIButton ("Panel/RightBar_Other/prop/Image_Right");
			// Mirror of the left arrow: at 0.9 a click would pass 1, so the position is set to 1
			// and only the left arrow remains.
			_propRightBtn.onClick.AddListener (() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                //如果没有到最右边，才响应点击
                float curValue = _propScroll.horizontalNormalizedPosition;
				if (curValue + _propJumpPos <= 1) 
                {
					_propScroll.horizontalNormalizedPosition = curValue + _propJumpPos;
				} 
                else 
                {
					_propScroll.horizontalNormalizedPosition = 1;
				    _propLeftBtn.gameObject.SetActive (true);
				    _propRightBtn.gameObject.SetActive (false);
                }
			});

			// Assigned after the arrow listeners are added; that works because the lambdas read
			// _propScroll only when clicked.
			_propScroll = GetChildGameObject ("Panel/RightBar_Other/prop/Content/Scroll View").GetComponent<ScrollRect> ();
			// Keeps the arrows in step with dragging as well as clicks: at either end only the
			// inward arrow shows, in between both show.
			_propScroll.onValueChanged.AddListener (delegate(Vector2 value) {
				if (value.x >= 1)
                {
					_propLeftBtn.gameObject.SetActive (true);
					_propRightBtn.gameObject.SetActive (false);
				} 
                else if (value.x <= 0) 
                {
					_propLeftBtn.gameObject.SetActive (false);
					_propRightBtn.gameObject.SetActive (true);
				} 
                else 
                {
					_propLeftBtn.gameObject.SetActive (true);
					_propRightBtn.gameObject.SetActive (true);
				}
			});

			// Sets the starting arrows for a strip at its left end; at any other starting position
			// both arrows keep their prefab state.
			if (_propScroll.horizontalNormalizedPosition == 0) 
            {
				_propLeftBtn.gameObject.SetActive (false);
				_propRightBtn.gameObject.SetActive (true);
			}

			// Runs last so _selfInputField is assigned before any name confirm click can read it.
			InitInputFieldEvent ();
		}

		void InitInputFieldEvent()
		{
			_selfInputField = GetChildUITFInputField ("Panel/RightBar_Myself/Name/Edit/NameTFInputField");
			// Removes UTF-16 surrogate code units after each change, which strips characters
			// outside the Basic Multilingual Plane such as most emoji.
			_selfInputField.onValueChanged.AddListener (delegate(String a) {
				string newText = _selfInputField.text;
				newText = System.Text.RegularExpressions.Regex.Replace(newText, @"\p{Cs}", "");//过滤表情
				_selfInputField.text = newText;
            });

            // Each validator returns the typed character, or '\0' to reject it once the count
            // reaches its cap.
            _selfInputField.onValidateInput = OnValidateUserNmaeInput;
            _selfInputField.CharacterSpacingMarkMax = MAX_USER_NAME_CHARS;

            _signEditInput = GetChildUITFInputField("Panel/RightBar_Myself/Signature/Edit/SignTFInputField");
            _signEditInput.onValidateInput = OnValidateUserSignInput;
            _signEditInput.CharacterSpacingMarkMax = MAX_USER_SIGN_CHARS;
          
        }

        /// <summary>
        /// Counts the text before the new character is added, so with a cap of 14 a text counting
        /// 13 still accepts one more and a text counting 14 rejects all further typing.
        /// </summary>
        char OnValidateUserNmaeInput(string text, int charIndex, char addedChar)
        {
            if (UserNameSpacingMarkChars(text) >= MAX_USER_NAME_CHARS)
            {
                return '\0';
            }
            return addedChar;
        }
        /// <summary>
        /// Same rule as the name validator with a cap of 30, using the same counting helper.
        /// </summary>
        char OnValidateUserSignInput(string text, int charIndex, char addedChar)
        {
            if (UserNameSpacingMarkChars(text) >= MAX_USER_SIGN_CHARS)
            {
                return '\0';
            }
            return addedChar;
        }

        /// <summary>
        /// Counts UTF-16 code units whose Unicode category is not NonSpacingMark, so combining
        /// accents add nothing; an "e" followed by a combining acute counts as 1. Null or empty
        /// text counts 0.
        /// </summary>
        int UserNameSpacingMarkChars(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return 0;
            }

            int chars = 0;
            for (int i = 0; i < userName.Length; ++i)
            {
                if (char.GetUnicodeCategory(userName[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    ++chars;
                }
            }
            return chars;
        }
        void ShowUserNameMaxCharsTips()
        {
            TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            config.Content = LocalizationManager.Instance().GetLocalizationText("UserNameMaxCharsTips");
            dispatcher.Dispatch("ShowCommonTip", config);
        }

		#region 道具
		
		/// <summary>
		/// Turns the children of the prop strip into buttons. Names are built from "Image_Prop" and
		/// a 1-based index up to the child count, so with 3 children it looks for indexes 1 to 3
		/// and logs an error for each one it cannot find.
		/// </summary>
		void InitProp()
		{
            GameObject go_PropContent = GetChildGameObject("Panel/RightBar_Other/prop/Content/Scroll View/Viewport/Content");
            // Without the strip no prop buttons are wired and the hint texts keep their prefab
            // state.
            if (null == go_PropContent)
            {
                return;
            }

			int count = go_PropContent.transform.childCount;
			for(int i = 0;i < count; ++i)
			{
                string propItemPath = StringBuilderHelper.GetPathString(new string []{ "Image_Prop", (i+1).ToString()});

                Transform go_tr_propItemAction = go_PropContent.transform.Find(propItemPath);
				if (null == go_tr_propItemAction) 
				{
					Debug.LogErrorFormat("UserInfoWindow | InitProp error. child invalid: {0}", propItemPath);
					continue;
				}
                   
				// The Button is added at runtime; the prop type is taken from the object's name
				// through PropHelper when clicked.
				Button propBtn = go_tr_propItemAction.gameObject.AddComponent<Button>();
                if (propBtn != null)
                {
                    propBtn.onClick.AddListener(delegate
                    {
                        if (null == usePropInfo)
                        {
                            usePropInfo = new UseInteractivePropInfo();
                        }
                        else
                        {
                            usePropInfo.Clear();
                        }
                          
                        usePropInfo.propId = PropHelper.Instance.GetPropTypeByName(propBtn.name);

                        //添加发送道具和接收道具的ID
                        usePropInfo.sendUserId = UserInfoManager.Instance()._selfBaseInfo._userID;

                        // With no shown player the receiver id is sent as "0" after an error log;
                        // the dispatch still happens.
                        if (null != _showFromInfo)
                        {
                            usePropInfo.recUserId = _showFromInfo._userID;
                        }
                        else
                        {
                            Debug.LogError("UserInfoWindow | UseProp error. _showFromInfo is null");
                            usePropInfo.recUserId = "0";
                        }

                        // Uses the last cost info from SetPropCostInfo; if none has arrived it
                        // requests it and sends this use with zero free count and zero chips.
                        if (null != m_propCostInfo)
                        {
                            usePropInfo.freePropCount = m_propCostInfo._freePropCount;
                            usePropInfo.useChips = m_propCostInfo.useChips;
                        }
                        else
                        {
                            Debug.LogError("UserInfoWindow | UseProp error. UserPropCostInfo is null. try load info again");
                            dispatcher.Dispatch("LoadPropCostInfo");

                            usePropInfo.freePropCount = 0;
                            usePropInfo.useChips = 0;                          

                        }
                        //使用道具
                        dispatcher.Dispatch("UseInteractiveProps", usePropInfo);

                    });
                } 
			}

            // Both hints start hidden and are shown by SetPropCostInfo.
            _propFreeCountText = GetChildUIText("Panel/RightBar_Other/prop/Text_Illustrate1");
            _propCostChipsText = GetChildUIText("Panel/RightBar_Other/prop/Text_Illustrate2");
            if (null != _propFreeCountText && null != _propCostChipsText)
            {
                _propFreeCountText.gameObject.SetActive(false);
                _propCostChipsText.gameObject.SetActive(false);
            }
		}
		#endregion
			
		/// <summary>
		/// Caches the record texts that ResetInfoData blanks and SetGameInfo fills.
		/// </summary>
		void InitUserGameInfo()
		{
            _biggestChips = GetChildUIText ("Panel/RightBar_Myself/Record/Text_BiggestWinNUM");
		    _playCount 	  = GetChildUIText ("Panel/RightBar_Myself/Record/Text_MachineNumberNUM");
		    _rate 		  = GetChildUIText ("Panel/RightBar_Myself/Record/Text_WinningRateNUM");
		}
        #endregion
        #region 弹出界面 FadeIn/Out
        /// <summary>
        /// When the personal-info load flag is set, the model image is hidden and no model is
        /// chosen here. Otherwise it shows the request's model and skin if the request names
        /// someone other than the local user, and the local user's own role and skin otherwise.
        /// </summary>
        public override void FadeIn()
		{
			base.FadeIn ();

            if (UserInfoManager.Instance()._isLoadPersonalInfo)
            {
                if (null != _RoleRawImage)
                {
                    _RoleRawImage.gameObject.SetActive(false);
                }
            }
            else
            {
                // A null request falls into the else branch and shows the local user's role.
                if (null != _showFromInfo &&
                    !_showFromInfo._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
                {
                    SetRole3DModel(_showFromInfo._modelID, _showFromInfo._avatarID);
                }
                else
                {
                    // 自己的直接读取
                    SetRole3DModel(UserInfoManager.Instance()._roleInfo.RoleID, UserInfoManager.Instance()._roleInfo.SkinId);
                }
            }

        }
        /// <summary>
        /// Hides every tracked role and their parent, clears the personal-info flag that FadeIn
        /// checks, then dispatches FadeOut to listeners.
        /// </summary>
        public override void FadeOut (bool isNeedDestroy = false)
        {
            base.FadeOut (isNeedDestroy);

            HideAllRoles (true);

            UserInfoManager.Instance()._isLoadPersonalInfo = false;

            dispatcher.Dispatch ("FadeOut");
        }

        /// <summary>
        /// Clears the request after the base class handles Escape, matching the close button.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            base.OnPressEscape(bPlayClosePopWindowAudio);
            _showFromInfo = null;
        }

        #endregion
        
        /// <summary>
        /// Same as the close button but without its sound.
        /// </summary>
        public void HideView()
        {
            FadeOut(false);
          
                _showFromInfo = null;
         
        }

        /// <summary>
        /// Returns both panels to a neutral state that each Load then partly re-enables: edit rows
        /// and avatar selector closed, self signature content shown, role name, other level, friend
        /// and edit buttons hidden, texts emptied. Record texts get "-" and "0 %", and _LevelNum
        /// "0/0"; _LevelNumOther and the signature texts are left unchanged.
        /// </summary>
        public void ResetInfoData()
        {
            if (!_nameContent.activeSelf)
            {
                _nameContent.SetActive(true);
            }
            if (_nameEdit.activeSelf)
            {
                _nameEdit.SetActive(false);
            }
            if (!_signMyselfContent.activeSelf)
            {
                _signMyselfContent.SetActive(true);
            }
            if (_signOtherContent.activeSelf)
            {
                _signOtherContent.SetActive(false);
            }
            if (_signEdit.activeSelf)
            {
                _signEdit.SetActive(false);
            }
            if (_changeHeadGB.activeSelf)
            {
                _changeHeadGB.SetActive(false);
            }
            if (_signBtn.gameObject.activeSelf)
            {
                _signBtn.gameObject.SetActive(false);
            }
            if (null != _goRoleName)
            {
                _goRoleName.SetActive(false);
            }
            if (null != _levelGo)
            {
                _levelGo.SetActive(false);
            }
            if (null != _applyFriendBtn)
            {
                _applyFriendBtn.gameObject.SetActive(false);
            }

            _usernameSelf.text = "";
            _usernameOther.text = "";
            _chipsSelf.text = "";
            _chipsOther.text = "";
            _diamondSelf.text = "";
            _diamondOther.text = "";
            _levelSelf.text = "";
            _levelOther.text = "";
            _LevelNum.text = "0/0";
            _levelSliderSelf.value = 0;
            _levelSliderOther.value = 0;
            _userID.text = "";
            _textRoleName.text = "";
            if (_editBtn.gameObject.activeSelf)
            {
                _editBtn.gameObject.SetActive(false);
            }
            _biggestChips.text = "-";
            _playCount.text = "-";
            _rate.text = "0 %";
        }
        /// <summary>
        /// Stores the cost info used by prop clicks and shows one hint: with free uses left, for
        /// example 3, the free-count text formatted with "3"; with none, the chip cost formatted by
        /// GetFormatSize. A null argument clears the stored info and leaves both hints as they
        /// were.
        /// </summary>
        public void SetPropCostInfo(PropCostInfo info)
        {
            m_propCostInfo = info;

            if (null == m_propCostInfo)
            {
                return;
            }

            if (m_propCostInfo._freePropCount > 0)
            {
                _propFreeCountText.gameObject.SetActive(true);
                _propCostChipsText.gameObject.SetActive(false);

                _propFreeCountText.text = string.Format(LocalizationManager.Instance().GetLocalizationText("PropFreeCountText"), m_propCostInfo._freePropCount.ToString());
            }
            else
            {
                _propFreeCountText.gameObject.SetActive(false);
                _propCostChipsText.gameObject.SetActive(true);

                _propCostChipsText.text = string.Format(LocalizationManager.Instance().GetLocalizationText("PropCostChipsText"),
                    FormatUtil.GetFormatSize(m_propCostInfo.useChips.ToString()));
            }
        }
        #region 自己的信息(大厅中自己看的信息/游戏中自己看的信息)
        /// <summary>
        /// Shows the local user's editable profile; the request is stored, but the data shown comes
        /// from UserInfoManager's _selfBaseInfo.
        /// </summary>
        public void LoadHallSelfInfo(ShowFromInfo from)
        {
            ResetInfoData();

			_showFromInfo = from;
			_lastOtherUserId = from._userID;
			//
            _selfView.SetActive(true);
            _otherView.SetActive(false);

            _signBtn.gameObject.SetActive(true);
            _editBtn.gameObject.SetActive(true);
			_selfSendGiftBtn.gameObject.SetActive (false);
			_signMyselfContent.SetActive (true);
			_signOtherContent.SetActive (false);
			_buttonCamere.gameObject.SetActive(true);
			_buttonHead.enabled = true;
            _buttonBackpack.gameObject.SetActive(true);
			// The avatar click sound plays only when the request allows editing.
			_avatarPressAuido.enabled = from._isEdit;

            SetSelfBaseInfo(UserInfoManager.Instance()._selfBaseInfo, true);
        }
        /// <summary>
        /// Same self panel in read-only form for a game seat: avatar click, camera, edit, signature
        /// edit and backpack are off, and the signature shows in the OtherContent area.
        /// </summary>
        public void LoadRoomSelfInfo(ShowFromInfo from)
        {
            ResetInfoData();

			_showFromInfo = from;
			_lastOtherUserId = from._userID;
			//
			_buttonHead.enabled = false;
			_buttonCamere.gameObject.SetActive(false);
            _selfView.SetActive(true);
            _otherView.SetActive(false);

			_editBtn.gameObject.SetActive(false);
            _signBtn.gameObject.SetActive(false);
			_selfSendGiftBtn.gameObject.SetActive (false);
			_signMyselfContent.SetActive (false);
			_signOtherContent.SetActive (true);
            _buttonBackpack.gameObject.SetActive(false);
			_avatarPressAuido.enabled = from._isEdit;

            SetSelfBaseInfo(UserInfoManager.Instance()._selfBaseInfo, true);
        }

        /// <summary>
        /// Fills the self panel, avatar, system avatar rings and 3D role from the given info; with
        /// isLoadGameInfo it also requests the record stats, which arrive through SetGameInfo. A
        /// null info leaves the panel as ResetInfoData left it.
        /// </summary>
        public void SetSelfBaseInfo(UserBaseInfo info , bool isLoadGameInfo)
        {
            if (null == info)
                return;
			
			_usernameSelf.text = info._name;
            // The display text is truncated, while the edit field below receives the full name.
            TextExtension.StringIntercept(_usernameSelf, ROOM_USER_NAME_MAX_WIDTH, "", "...");
            _selfInputField.text = info._name;
			long roomChips = 0;
            // Without a stored request nothing is subtracted and the full chip count is shown.
            if (_showFromInfo != null)
            {
                roomChips = info._chipsCount - _showFromInfo._roomCarryChipsCount;
            }
            if (roomChips < 0)
            {
                roomChips = 0;
            }
            //金币
			_chipsSelf.text = FormatUtil.MoneyFormatFull(roomChips);
            _diamondSelf.text = FormatUtil.MoneyFormatFull(info._diamondsCount);
			//等级

            _levelSelf.text ="Lv."+info._levelInfo._level;
            // Shows "exp/maxexp", for example "350/1000".
            _LevelNum.text = StringBuilderHelper.GetPathString(new string[] {info._levelInfo._exp, "/", info._levelInfo._maxexp});

            //等级进度条
			float max = 0;
			float.TryParse(info._levelInfo._maxexp, out max);
			float exp = 0;
			float.TryParse(info._levelInfo._exp, out exp);
            // Level "30" fills the bar; otherwise the bar is exp divided by max, so 350 of 1000
            // gives 0.35.
            if (info._levelInfo._level.Equals(_maxLevel))
            {
                _levelSliderSelf.value = 1;
            }
            else
            {
                _levelSliderSelf.value = exp / max;
            }

            // Role name comes from the local role info, not from the info argument.
            _goRoleName.SetActive(!string.IsNullOrEmpty(UserInfoManager.Instance()._roleInfo.RoleName));
            _textRoleName.text = UserInfoManager.Instance()._roleInfo.RoleName;
            _userID.text = "UID:"+info._userID;

            //性别
            string sexStr = info._sex.Equals("0") == true ? "Personal_Sex_Girl" : "Personal_Sex_Man";
			// "0" selects the girl icon and slider 0; any other code selects the man icon and
			// slider 1.
			_sexSelf.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(sexStr);

            _changeSexSlider.value = info._sex.Equals("0") == true ? 0 : 1;

            //个性签名
            if (string.IsNullOrEmpty(info._customSign))
            {
                // An empty signature shows the localized default in both signature texts and
                // leaves the edit field unchanged; a custom one is truncated to the hall or room
                // width depending on where the window was opened.
                _signSelf.text = LocalizationManager.Instance().GetLocalizationText("DefaultUserSign");
                _signHallOther.text = LocalizationManager.Instance().GetLocalizationText("DefaultUserSign");
            }
            else
            {
                _signSelf.text = info._customSign;
                //这里需要根据hall和room显示的不同
                int maxWidth = _showFromInfo._showViewFromType == ShowFromType.FromHallSelfInfo? HALL_USER_SIGN_MAX_WIDTH:ROOM_USER_SIGN_MAX_WIDTH;
                TextExtension.StringIntercept(_signSelf, maxWidth, "", "...");

                _signHallOther.text = info._customSign;
                TextExtension.StringIntercept(_signHallOther, ROOM_USER_SIGN_MAX_WIDTH, "", "...");
                
                _signEditInput.text = info._customSign;
            }
            
            //头像
			UpdateHeadAvatar (info._sex, info._headUrl, _avatarSelf);

            // Highlights the matching system avatar ring, or none when the head URL is not a
            // system avatar.
            ResetSysHead(info._headUrl);
            //角色模型
            SetRole3DModel(UserInfoManager.Instance()._roleInfo.RoleID, UserInfoManager.Instance()._roleInfo.SkinId);

            if (isLoadGameInfo)
            {
                //游戏信息
                dispatcher.Dispatch("LoadSelfGameInfo");
            }
        }
        #endregion

        #region 别人的信息(大厅中其他人的信息/游戏中其他人的信息)

        /// <summary>
        /// Shows another player, opened from the hall, inside the self panel with all editing
        /// controls hidden. If the player is new and not cached, the panel is blanked and seeded
        /// from the request; cached info is applied at once. Fresh base info and role info are
        /// requested in every case and arrive through SetOtherBaseInfo and SetOtherRoleModel.
        /// </summary>
        public void LoadHallOtherInfo(ShowFromInfo from)
        {
            bool needResetInfo = false;
            // An empty previous id also counts as a new player; reopening the same player keeps
            // what was last displayed until fresh data arrives.
            if (string.IsNullOrEmpty(_lastOtherUserId) || _lastOtherUserId != from._userID)
            {
                needResetInfo = true;
            }

            OtherBaseInfo curCachedInfo = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(from._userID);
            if (needResetInfo && null == curCachedInfo)
            {
                ResetInfoData();
                if (LocalImageLoader.GetInstance().IsImageSpriteCached(from._imgUrl))
                {
                    // The request's image is used only if already cached; otherwise the default
                    // head for the request's sex is shown meanwhile.
                    UpdateHeadAvatar(from._sex, from._imgUrl, _avatarSelf);
                }
                else
                {
                    LocalImageLoader.GetInstance().LoadDefaultHeadImage(from._sex, _avatarSelf);
                }

                UpdateSexPic(from._sex, _sexSelf);

                UpdateHallOtherName(from._userName);
            }
                
			// Stored before SetOtherBaseInfo runs, because that method branches on this request's
			// view type.
			_showFromInfo = from;
			_lastOtherUserId = from._userID;

            //
            _selfView.SetActive (true);
            _otherView.SetActive (false);

			_signBtn.gameObject.SetActive (false);
			_editBtn.gameObject.SetActive (false);
			_selfSendGiftBtn.gameObject.SetActive (false);
			_buttonCamere.gameObject.SetActive (false);
			_buttonHead.enabled = false;
            _buttonBackpack.gameObject.SetActive(false);
            if (null != curCachedInfo)
            {
                SetOtherBaseInfo(curCachedInfo);
            }
            
			//加载显示点击的人的信息
			dispatcher.Dispatch("LoadOtherBaseInfo", from._userID);
            
			//角色模型
			dispatcher.Dispatch ("LoadOtherRoleInfo", from._userID);
        }

        /// <summary>
        /// Shows another player from a game seat in the other panel. Seeding works as in
        /// LoadHallOtherInfo and also sets the 3D model from the request's model and skin ids;
        /// afterwards it requests base info and, when none is stored, the prop cost info.
        /// </summary>
        public void LoadRoomOtherInfo(ShowFromInfo from)
        {
            bool needResetInfo = false;
            if (string.IsNullOrEmpty(_lastOtherUserId) || _lastOtherUserId != from._userID)
            {
                needResetInfo = true;
            }

            OtherBaseInfo curCachedInfo = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(from._userID);
            if(needResetInfo && null == curCachedInfo)
			{
				ResetInfoData ();
                if (LocalImageLoader.GetInstance().IsImageSpriteCached(from._imgUrl))
                {
                    UpdateHeadAvatar(from._sex, from._imgUrl, _avatarOther);
                }
                else
                {
                    LocalImageLoader.GetInstance().LoadDefaultHeadImage(from._sex, _avatarOther);
                }

                SetRole3DModel(from._modelID, from._avatarID);
                	
				UpdateSexPic (from._sex, _sexOther);
					
                UpdateGameOtherName(from._userName);
			}

			_showFromInfo = from;
			_lastOtherUserId = from._userID;
            //
            _selfView.SetActive (false);
            _otherView.SetActive (true);

			_selfSendGiftBtn.gameObject.SetActive (false);
			_editBtn.gameObject.SetActive (false);
			_signBtn.gameObject.SetActive (false);
            _buttonBackpack.gameObject.SetActive(false);

            if (null != curCachedInfo)
            {
                SetOtherBaseInfo(curCachedInfo);
            }
            
            //加载显示点击的人的信息
			dispatcher.Dispatch("LoadOtherBaseInfo", from._userID);

			//查询道具
			if (null == m_propCostInfo) 
			{
				// Cost info is fetched once and kept across players until SetPropCostInfo replaces
				// it.
				dispatcher.Dispatch("LoadPropCostInfo");
			}
        }

        /// <summary>
        /// Writes into the self panel's name text, which the hall view of another player uses.
        /// </summary>
        public void UpdateHallOtherName(string name)
		{
			_usernameSelf.text = name;
            TextExtension.StringIntercept(_usernameSelf, HALL_USER_NAME_MAX_WIDTH, "", "...");
		}
        /// <summary>
        /// Writes into the other panel's name text, truncated with the same hall width constant.
        /// </summary>
        public void UpdateGameOtherName(string name)
        {
            _usernameOther.text = name;
            TextExtension.StringIntercept(_usernameOther, HALL_USER_NAME_MAX_WIDTH, "", "...");
        }
        /// <summary>
        /// "0" picks the girl icon and anything else, including null, the man icon; a null image is
        /// skipped.
        /// </summary>
        public void UpdateSexPic(string userSex , Image img)
        {
            string sexStr = "0" == userSex  ? "Personal_Sex_Girl" : "Personal_Sex_Man";
            if (null != img)
            {
                img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(sexStr);
            }

        }
		
		/// <summary>
		/// Applies another player's info to the panel the stored request selects: hall requests
		/// fill the self panel and ask for record stats, game-seat requests fill the other panel,
		/// set the model from the request and show the add-friend button. Other view types only
		/// store the info and update rings and friend state. The received sex is written back into
		/// _showFromInfo.
		/// </summary>
		public void SetOtherBaseInfo(OtherBaseInfo otherInfo)
        {
            if (null == otherInfo)
                return;

            _showFromInfo._sex = otherInfo._sex;
            if (_showFromInfo._showViewFromType == ShowFromType.FromHallOhterInfo)
            {
                //姓名
                UpdateHallOtherName(otherInfo._name); 

                long roomChips = 0;
                if (_showFromInfo != null)
                {
                    roomChips = otherInfo._chipsCount - _showFromInfo._roomCarryChipsCount;
                }
                if (roomChips < 0)
                {
                    roomChips = 0;
                }
                //性别
                UpdateSexPic (otherInfo._sex, _sexSelf);

                _chipsSelf.text = FormatUtil.MoneyFormatFull(roomChips);
                _diamondSelf.text = FormatUtil.MoneyFormatFull(otherInfo._diamondsCount);

                //等级
                _levelSelf.text = "Lv."+otherInfo._levelInfo._level;
                _LevelNum.text = StringBuilderHelper.GetPathString(new string[] { otherInfo._levelInfo._exp, "/", otherInfo._levelInfo._maxexp });

                //等级进度条
                float max = 0;
                float.TryParse (otherInfo._levelInfo._maxexp, out max);
                float exp = 0;
                float.TryParse (otherInfo._levelInfo._exp, out exp);
                // In this branch the slider is set only when max parses above 0, and there is no
                // full-bar case for the top level.
                if (max > 0) 
				{
					_levelSliderSelf.value = exp / max;
                }
                _userID.text = "UID:"+otherInfo._userID;

				UpdateHeadAvatar (otherInfo._sex, otherInfo._headUrl, _avatarSelf);

                //个性签名
                if (string.IsNullOrEmpty(otherInfo._customSign))
                {
                    _signSelf.text = LocalizationManager.Instance().GetLocalizationText("DefaultUserSign");
                }
                else
                {
                    _signSelf.text = otherInfo._customSign;
                    // Both other-player signatures use a width limit of 580.
                    TextExtension.StringIntercept(_signSelf, 580, "", "...");


                    //layout 会自动根据文本计算高度，但是设置完签名，不会立即刷新，所以必须把刷新延时到下一次。
                    RectTransform signRect = (null == _signSelfRect ? _signSelf.transform.parent.GetComponent<RectTransform>() : _signSelfRect);
                    StartCoroutine(UpdateLayout(signRect));
                }

                dispatcher.Dispatch ("LoadOtherGameInfo", otherInfo._userID);
            }
            else if (_showFromInfo._showViewFromType == ShowFromType.FromGameOtherSeat)
            {
                //姓名
                UpdateGameOtherName(otherInfo._name);


                long roomChips = 0;
                if (_showFromInfo != null)
                {
                    roomChips = otherInfo._chipsCount - _showFromInfo._roomCarryChipsCount;
                }
                if (roomChips < 0)
                {
                    roomChips = 0;
                }
                //性别
                UpdateSexPic (otherInfo._sex, _sexOther);

                _chipsOther.text = FormatUtil.MoneyFormatFull(roomChips);
                _diamondOther.text = FormatUtil.MoneyFormatFull(otherInfo._diamondsCount);
                //等级
                if (null != _levelGo && !_levelGo.gameObject.activeSelf)
                {
                    // Level block is re-shown only here, since ResetInfoData hides it.
                    _levelGo.SetActive(true);
                }
                _levelOther.text ="Lv."+ otherInfo._levelInfo._level;
                _LevelNumOther.text = StringBuilderHelper.GetPathString(new string[] { otherInfo._levelInfo._exp, "/", otherInfo._levelInfo._maxexp });

                //等级进度条
                float max = 0;
                float.TryParse (otherInfo._levelInfo._maxexp, out max);
                float exp = 0;
                float.TryParse (otherInfo._levelInfo._exp, out exp);
                if (otherInfo._levelInfo._level.Equals(_maxLevel))
                {
                    _levelSliderOther.value = 1;
                }
                else
                {
                    _levelSliderOther.value = exp / max;
                }

                if (null != _applyFriendBtn && !_applyFriendBtn.gameObject.activeSelf)
                {
                    _applyFriendBtn.gameObject.SetActive(true);
                }

                _userID.text = "UID:"+otherInfo._userID;
                if (_showFromInfo != null )
                {
                    // Role name and model come from the request, not from the received info.
                    _goRoleName.SetActive(!string.IsNullOrEmpty(_showFromInfo._modelName));
                    _textRoleName.text = _showFromInfo._modelName;
                    SetRole3DModel (_showFromInfo._modelID, _showFromInfo._avatarID);
                }
                //个性签名
                if (string.IsNullOrEmpty(otherInfo._customSign))
                {
                    _signOther.text = LocalizationManager.Instance().GetLocalizationText("DefaultUserSign");
                }
                else
                {
                    _signOther.text = otherInfo._customSign;
                    TextExtension.StringIntercept(_signOther, 580, "", "...");
                }

                //签名
                if (null == _signOtherSizeFitter &&
                    null != _signOther && null != _signOther.transform.parent)
                {
                    // The fitter is looked up once from the signature's parent and cached;
                    // SetLayoutVertical makes it apply a height for the new text.
                    _signOtherSizeFitter = _signOther.transform.parent.GetComponent<ContentSizeFitter>();
                }
                if (null != _signOtherSizeFitter)
                {
                    _signOtherSizeFitter.SetLayoutVertical();
                }
                //显示头像
				UpdateHeadAvatar (otherInfo._sex, otherInfo._headUrl, _avatarOther);
            }
            // Stored so the add-friend handler can put this player's name in the request.
            _otherBaseInfo = otherInfo;
            ResetSysHead(otherInfo._headUrl);
            // 别人判断是否为好友 或者 别人已经确认添加你为好友 都可以申请加好友
            if (!otherInfo._isFriend && !otherInfo._isApplyFriend)
            {
                // A request is allowed only when the players are neither friends nor already
                // applied; SetAddFriendBtnStatus can override this afterwards.
                _applyFriendBtn.interactable = true;
            }
            else
            {
                _applyFriendBtn.interactable = false;
            }
		}

        /// <summary>
        /// Rebuilds the layout now, waits for the end of the frame, and rebuilds again only if the
        /// width still equals the width measured before the first rebuild.
        /// </summary>
        IEnumerator UpdateLayout(RectTransform rect)
        {
            float width = rect.rect.width;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

            yield return Yielders.EndOfFrame;
            //判断现在的宽度和之前的是否一样，一样就刷新，不一样就不用刷新了。
            if (rect.rect.width == width)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }

        }

        /// <summary>
        /// Reply handler for the role info requested by LoadHallOtherInfo; a null info changes
        /// nothing.
        /// </summary>
        public void SetOtherRoleModel(VELLAVO.ApiModel.TFBaseRoleInfo info)
        {
            if (null == info)
                return;

            _goRoleName.SetActive(!string.IsNullOrEmpty(info.RoleName));
            _textRoleName.text = info.RoleName;
            SetRole3DModel (info.RoleID, info.SkinId);
        }

		/// <summary>
		/// Lets callers set the friend button's interactable state directly, for example after a
		/// request is sent.
		/// </summary>
		public void SetAddFriendBtnStatus( bool status )
		{
			if (_applyFriendBtn != null) 
            {
				_applyFriendBtn.interactable = status;
			}
		}
        #endregion

		#region 游戏信息
		/// <summary>
		/// Biggest win goes through GetFormatSize, rate is shown as given, and the play count is
		/// parsed to a long, 0 when unparseable, then formatted in full.
		/// </summary>
		public void SetGameInfo(UserGameInfo info)
		{
			if (null == info)
				return;

			//最大赢得金币
            _biggestChips.text = FormatUtil.GetFormatSize(info._bigWin);
			//获胜率
			_rate.text = info._rate;
			//进行的次数
			long total = 0;
			long.TryParse (info._totalCount, out total);
			_playCount.text = FormatUtil.MoneyFormatFull(total);
		}
		#endregion

        /// <summary>
        /// Updates both chip texts only while the window shows the local user; unlike
        /// SetSelfBaseInfo, no room carry amount is subtracted from the value.
        /// </summary>
        public void ResetUserCoins(long money)
        {
            if (UserInfoManager.Instance()._selfBaseInfo == null)
            {
                return;
            }
            if (null == _showFromInfo || string.IsNullOrEmpty(_showFromInfo._userID))
            {
                return;
            }
            //当玩家充值是不会更新总金币信息，所以在个人面板内需要把当前玩家的金币信息更新掉。
            if (_showFromInfo._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                _chipsSelf.text = FormatUtil.MoneyFormatFull(money);
                _chipsOther.text = FormatUtil.MoneyFormatFull(money);
            }
        }
        /// <summary>
        /// Same rule as ResetUserCoins for diamonds, with a warning when no request is stored.
        /// </summary>
        public void ResetUserDiamonds(long money)
        {
            if (UserInfoManager.Instance()._selfBaseInfo == null)
            {
                return;
            }
            if (null == _showFromInfo || string.IsNullOrEmpty(_showFromInfo._userID))
            {
                Debug.LogWarning("ResetUserDiamonds _showFromInfo is null or _showFromInfo._userID is empty");
                return;
            }
            //当玩家充值是不会更新总金币信息，所以在个人面板内需要把当前玩家的金币信息更新掉。
            if (_showFromInfo._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                _diamondSelf.text = FormatUtil.MoneyFormatFull(money);
                _diamondOther.text = FormatUtil.MoneyFormatFull(money);
            }
        }
        #region 角色设置
        /// <summary>
        /// Parent for role models under ModelRoot, found once and then reused by SetRole3DModel.
        /// </summary>
        GameObject m_ParentRole;
        /// <summary>
        /// Finds ModelRoot by scene-wide name, takes its Personage_UserInfo child and activates it;
        /// it returns null when ModelRoot is absent.
        /// </summary>
        GameObject GetRoleParent()
        {
            GameObject go_ModelRoot = GameObject.Find("ModelRoot");
            if (null != go_ModelRoot) 
            {
                m_ParentRole = go_ModelRoot.transform.Find("Personage_UserInfo").gameObject;
		        if(null != m_ParentRole) 
		        {
			        m_ParentRole.SetActive(true);
                }
		    }

            return m_ParentRole;
        }

        Transform _role_user;
        /// <summary>
        /// Shows one role model: hides all tracked ones, then reactivates a child named from the
        /// role and skin ids or builds a new one with a RoleView. A new build also wires the lobby
        /// popup render texture and, for game-seat requests, sets the AvatarPlugin layer to 0.
        /// Without a parent object nothing happens.
        /// </summary>
        private void SetRole3DModel(string roleID, string pSkinID)
        {
            if (null == m_ParentRole)
            {
                GetRoleParent();
            }

            if (null != m_ParentRole)
            {
                HideAllRoles();

                if (!m_ParentRole.gameObject.activeSelf)
                {
                    m_ParentRole.SetActive(true);
                }

                if (null != _RoleRawImage)
                {
                    _RoleRawImage.gameObject.SetActive(true);
                }

                // The child name combines role and skin ids, so each pair is built once and reused
                // on later calls.
                string sRoleViewName = StringBuilderHelper.GetPathString(new string[] { "RoleView_UserInfo", roleID.ToString(), pSkinID.ToString() });


                _role_user = m_ParentRole.transform.Find(sRoleViewName);
                if (null != _role_user)
                {
                    if (!m_ListRoleObjs.Contains(_role_user.gameObject))
                    {
                        m_ListRoleObjs.Add(_role_user.gameObject);
                    }
                    _role_user.gameObject.SetActive(true);
                    // A reused model keeps the texture and layer settings it got when it was
                    // built.
                    return;
                }

                GameObject _Role = new GameObject(sRoleViewName);
                _Role.transform.SetParent(m_ParentRole.transform);
                _Role.transform.localPosition = new Vector3(0f, 0f, 0f);
                _Role.transform.localScale = Vector3.one;
                _Role.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			
                m_ListRoleObjs.Add(_Role);


                if (null != _Role)
                {
                    m_RoleView = _Role.GetComponent<RoleView>();
                    if (null == m_RoleView)
                    {
                        m_RoleView = _Role.AddComponent<RoleView>();
                    }

                    m_RoleView.Clear();
                    m_RoleView.Init(roleID, pSkinID, AnimControllType.HallController);
                    m_RoleView.ShowRoleView();

                }
				
                // Loaded for each newly built model; its RawImage texture is shared by the UI
                // image and the camera target.
                GameObject go_raw = LoadPrefabSync ("ModelTextureLobbyPopup");
                if (null != go_raw) 
                {
                    var texture = go_raw.GetComponent<RawImage> ().texture;
                    if (null != texture) 
                    {
                        _RoleRawImage.texture = texture;
                        _3D_Camera.targetTexture = texture as RenderTexture;
                    }
                }

                if (null != _showFromInfo)
                {
                    if (_showFromInfo._showViewFromType == ShowFromType.FromGameOtherSeat
                        || _showFromInfo._showViewFromType == ShowFromType.FromGameSelfSeat)
                    {
                        // 层级改为当前UI 玩家信息
                        AvatarPlugin avatarPlugin = m_RoleView.gameObject.GetComponent<AvatarPlugin>();
                        if (null != avatarPlugin)
                        {
                            avatarPlugin.SetLayer(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates every tracked role, skipping destroyed entries; with isNeedHideRoot the
        /// parent is hidden too, as FadeOut does.
        /// </summary>
        void HideAllRoles(bool isNeedHideRoot = false)
        {
            if (null != m_ListRoleObjs && m_ListRoleObjs.Count > 0)
            {
                for (int index = 0; index < m_ListRoleObjs.Count; index++)
                {
                    if (null != m_ListRoleObjs[index])
                    {
                        m_ListRoleObjs[index].SetActive(false);
                    }
                }
            }

            if (null == m_ParentRole)
            {
                return;
            }
            if (isNeedHideRoot)
            {
                m_ParentRole.SetActive(false);
            }
        }
        #endregion

        #region 头像设置
		/// <summary>
		/// Loads the head image into the given image asynchronously. On failure with a non-empty
		/// sex the default head is shown, and for the self avatar UpdateDefaultHead is also
		/// dispatched; with an empty sex the failed image stays as it is.
		/// </summary>
		public void UpdateHeadAvatar(string sex, string url ,CircleImage circleImg)
		{
            LocalImageLoader.GetInstance().LoadImageTexture(circleImg, url, EM_LocalLoaderType.HeadImg, delegate (Image img, bool ret) {
                if (!ret && !string.IsNullOrEmpty(sex))
                {
                    LocalImageLoader.GetInstance().LoadDefaultHeadImage(sex, img);
                    if (circleImg.Equals(_avatarSelf))
                    {
                        dispatcher.Dispatch("UpdateDefaultHead");
                    }
                }
            });
		}

		/// <summary>
		/// Sets the sprite on both avatars; names that UserAvatar does not recognise as system
		/// avatars are ignored.
		/// </summary>
		public void ChangeHeadSysImage(string imageName)
		{
			if (UserAvatar.IsSystemAvatar (imageName)) {
				_avatarSelf.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(imageName);
				_avatarOther.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(imageName);
			}
		}

		/// <summary>
		/// Puts a picked photo on both avatars, clears the system avatar rings, then asks the
		/// Android side to delete its cached copy.
		/// </summary>
		public void ChangeHeadLocalImage(Texture2D texture)
		{
			Debug.Log ("userinfo ChangeHeadLocalImage");
			//选择过系统头像后重置，选择的图片会进行缓存
			ResetSysHead("");
			// Uses the full texture as the sprite rect with a centred pivot.
			_avatarSelf.sprite = Sprite.Create (texture, new Rect(0,0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
            _avatarOther.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            DeleteLocalImage();
		}
            
        /// <summary>
        /// For each of the nine slots, shows the select ring when the head URL is a system avatar
        /// containing the slot's button name, otherwise the default ring. Buttons come from
        /// _headBtnList, falling back to a path lookup; rings are looked up by path once and then
        /// cached by index.
        /// </summary>
        void ResetSysHead(string headurl)
        {
            bool isSysHead = UserAvatar.IsSystemAvatar(headurl);
            for (int i=0; i<9; i++)
            {
                Button sysImage = null;
                if (null != _headBtnList && _headBtnList.Count > i)
                {
                    sysImage = _headBtnList[i];
                }
                else
                {
                    sysImage = GetChildUIButton(string.Format("Panel/RightBar_Myself/Head/HeadSelect/Image_BG/SystemAvatar{0}", (i + 1).ToString()));
                }

                GameObject _headRing_Default = null;
                GameObject _headRing_Select = null;

                string _headRing_DefaultPath = StringBuilderHelper.GetPathString(new string[] 
                {"Panel/RightBar_Myself/Head/HeadSelect/Image_BG/SystemAvatar",(i+1).ToString(),"/Image_HeadRing_Deaulet"});
                string _headRing_SelectPath = StringBuilderHelper.GetPathString(new string[] 
                {"Panel/RightBar_Myself/Head/HeadSelect/Image_BG/SystemAvatar",(i+1).ToString(),"/Image_HeadRing_Select"});

                if (null != _defaultImageList && _defaultImageList.Count > i)
                {
                    _headRing_Default = _defaultImageList[i];
                }
                else
                {
                    _headRing_Default = GetChildGameObject(_headRing_DefaultPath);
                    _defaultImageList.Add(_headRing_Default);
                }

                if (null != _selectImageList && _selectImageList.Count > i)
                {
                    _headRing_Select = _selectImageList[i];
                }
                else
                {
                    _headRing_Select = GetChildGameObject(_headRing_SelectPath);
                    _selectImageList.Add(_headRing_Select);
                }

                if (isSysHead)
                {
                    // Matching is by substring, so a URL that contains several slot names
                    // highlights each of them.
                    if (headurl.Contains(sysImage.name))
                    {
                        if (null != _headRing_Default)
                        {
                            _headRing_Default.SetActive(false);
                        }
                        if (null != _headRing_Select)
                        {
                            _headRing_Select.SetActive(true);
                        }
                    }
                    else
                    {
                        if (null != _headRing_Default)
                        {
                            _headRing_Default.SetActive(true);
                        }
                        if (null != _headRing_Select)
                        {
                            _headRing_Select.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (null != _headRing_Default)
                    {
                        _headRing_Default.SetActive(true);
                    }
                    if (null != _headRing_Select)
                    {
                        _headRing_Select.SetActive(false);
                    }
                }
            }
        }
            
		/// <summary>
		/// OpenAlbum gives Android this GameObject's name and "SetLocalAvatar" as the method to
		/// report back to; empty data is ignored, anything else is forwarded as
		/// ChangeHeadLocalImage.
		/// </summary>
		void SetLocalAvatar(string avatarData)
		{
			Debug.Log ("SetLocalAvatar");
			if (string.IsNullOrEmpty (avatarData))
				return;
			dispatcher.Dispatch ("ChangeHeadLocalImage", avatarData);
		}

		/// <summary>
		/// Closes the selector for any non-empty id, but updates the rings and dispatches only for
		/// recognised system avatars.
		/// </summary>
		void SetSysAvatar(string avatarID)
		{
			if (string.IsNullOrEmpty (avatarID))
				return;
            
            _changeHeadGB.SetActive(false);
            //选择的是系统头像.
            if (UserAvatar.IsSystemAvatar(avatarID))
            {
                ResetSysHead(avatarID);
                dispatcher.Dispatch("ChangeHeadSysImage", avatarID);
            }
        }
        #endregion

		/// <summary>
		/// Reads name, sex and signature from the edit widgets, compares each with the stored base
		/// info, and dispatches SaveEditInfo carrying all three only when at least one differs. An
		/// empty name input falls back to the displayed name.
		/// </summary>
		void OnComfirmBtnClick()
		{
			string sign = _signEditInput.text;
			string name = string.IsNullOrEmpty (_selfInputField.text) == true ? _usernameSelf.text : _selfInputField.text;
			string sex = _changeSexSlider.value == 0 ? "0" : "1";
			bool changed = false;
			ModifyBaseInfo modifyData = new ModifyBaseInfo(){_name = name,_sex = sex,_customSign = sign};
			
			if (!UserInfoManager.Instance()._selfBaseInfo._name.Equals(name) && !string.IsNullOrEmpty(name))
            {
				changed = true;
				modifyData._name = name;
			}
			if (!UserInfoManager.Instance()._selfBaseInfo._sex.Equals(sex))
            {
				changed = true;
				modifyData._sex = sex;
			}
			// A null stored signature never counts as changed; a changed one is written to the
			// display text and edit field at once.
			if (null 
                != UserInfoManager.Instance()._selfBaseInfo._customSign 
                && !UserInfoManager.Instance()._selfBaseInfo._customSign.Equals(sign))
            {
				changed = true;
				modifyData._customSign = sign;

				_signSelf.text = sign;
				_signEditInput.text = sign;
			}

			if (changed) {
				dispatcher.Dispatch ("SaveEditInfo", modifyData);
			}
		}

		#region IOS/Android 相关 暂时先是安卓

		/// <summary>
		/// Calls takePhoto on the current Android activity with this object's name, the callback
		/// method, "3", the image cache path and the file name Head.jpg; any exception, including
		/// where no Android bridge exists, is only logged.
		/// </summary>
		void OpenAlbum()
		{
			try
            {
				string[] param = new string[] { this.gameObject.name, "SetLocalAvatar", "3", AsyncImageUploader.GetInstance().ImageCachePath, "Head.jpg" };

				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("takePhoto", param);
            }
			catch (Exception e)
            {
				Debug.LogErrorFormat("UserInfoWindow | OpenAlbum exception. ex:{0}", e);
            }
		}

        /// <summary>
        /// Asks the Android activity to delete Head.jpg in the image cache path; any exception is
        /// only logged.
        /// </summary>
        void DeleteLocalImage()
        {
            try
            {
                string[] param = new string[] {AsyncImageUploader.GetInstance().ImageCachePath, "Head.jpg" };

                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("deleteImage", param);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("UserInfoWindow | DeleteLocalImage exception. ex:{0}", e);
            }
        }
        #endregion
    }

}
