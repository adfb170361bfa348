/*
 * Runs the sign-in exchange popup and two helper UI pieces: a help popup that pages through prefab
 * panels, and a button component that plays press and enable animations. SignInExchangeView is
 * initialised by its mediator at registration and, each time it fades in, either renders the
 * exchange list cached in SignInAwardModel or dispatches "LoadSignInExchangeInfo" so the mediator
 * fetches it. A buy event carrying a SignInExchangeCell makes the mediator call the purchase API,
 * update the model's coin count and hand the cell back to the view, which picks a reward, role or
 * tip window. SignInAwardModel is the shared state: cached exchange list, coin count and sign-in
 * detail. A rejected purchase clears both cached responses and reloads them.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.CtrlEvent;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    // 签到界面
    public class SignInExchangeMediator : NetworkMediator
    {
        /// <summary>
        /// Injected view that this mediator drives; every API callback below reads and writes its
        /// loading state, buttons and windows.
        /// </summary>
        [Inject]
        public SignInExchangeView _signInExchangeView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // Looks up the view's child widgets before any event handler can touch them.
            _signInExchangeView.Init();
        }

        /// <summary>
        /// One flag both adds and removes the two listeners, so registration and removal stay
        /// symmetric.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "LoadSignInExchangeInfo", OnApiLoadExchangeInfo);
            dispatcher.UpdateListener(toAdd, "LoadChipsBuyGoods", OnLoadChipsBuyGoods);

        }

        #region api

        /// <summary>
        /// Fetches the list of exchangeable goods with a 5 second timeout and up to 3 retries. The
        /// loading indicator is shown and exchange buttons disabled until the callback runs, so the
        /// user cannot start a purchase against a list that is still loading.
        /// </summary>
        private void OnApiLoadExchangeInfo()
        {
            _signInExchangeView.ShowDataLoading(false);
            _signInExchangeView.RefreshExchangeBtnEnble(false);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_goods")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInExchangeResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (apiResponse) =>
            {
                // Hidden and re-enabled on every outcome, so a failed call does not leave the view
                // blocked.
                _signInExchangeView.HideDataLoading(false);
                _signInExchangeView.RefreshExchangeBtnEnble(true);
                if (!apiRequest.ApiCallSuccess())
                {
                    Debug.Log("SignSpineInfo network failed");

                    // The callback puts the loading indicator and disabled buttons back; when it
                    // runs is decided by NetFailedHandle.
                    NetFailedHandle(apiRequest, () =>
                    {
                        _signInExchangeView.ShowDataLoading(false);
                        _signInExchangeView.RefreshExchangeBtnEnble(false);
                    });
                    return;

                }

                // Only result code "0" counts as success; any other code is logged and the cache
                // and view stay as they were.
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnApiLoadExchangeInfo | request failed ! Code:", apiResponse.ApiResultCode() }));
                    return;
                }

                var exchangeResponse = apiResponse._apiResponse as SignInExchangeResponse;
                if (null == exchangeResponse)
                {
                    Debug.LogError("OnApiLoadExchangeInfo | parse data failed !");
                    return;
                }

                // Cached in the singleton so the next FadeIn renders from it without another
                // request.
                SignInAwardModel.Instance._exchangeResponse = exchangeResponse;
                SignInAwardModel.Instance.CompareExchangeResponse();
                // Renders from the model rather than the local variable, so whatever
                // CompareExchangeResponse changed on the cached object is what gets shown.
                _signInExchangeView.RefreshExchangeView(SignInAwardModel.Instance._exchangeResponse);
                
            });
        }


        /// <summary>
        /// 购买金币商品
        /// </summary>
        private void OnLoadChipsBuyGoods(IEvent evt)
        {
            if (null == evt)
            {
                return;
            }

            // The event payload is the list cell the user chose; its goods id is the only purchase
            // parameter sent.
            var exchangeCell = evt.data as SignInExchangeCell;
            var parameter = new SignInChipsBuyParameter();
            parameter._goodId = exchangeCell._goodsId;

                      _signInExchangeView.ShowDataLoading(false);
            _signInExchangeView.RefreshExchangeBtnEnble(false);
            // Purchase call: 20 second timeout and no retry count set, unlike the list request.
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("buy_signin_goods")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new SignInChipsBuyResponse())
                .CallTimeout(20f)
                .Build();

            WWWApiCall(apiRequest, (apiResponse) =>
            {

                _signInExchangeView.HideDataLoading(false);
                _signInExchangeView.RefreshExchangeBtnEnble(true);
                if (!apiRequest.ApiCallSuccess())
                {
                    Debug.Log("SignSpineInfo network failed");

                    
                    // A transport failure here asks for a manual reconnect instead of going
                    // through NetFailedHandle.
                    dispatcher.Dispatch("StartManualConnect");
                    return;

                }

                // When the server rejects the purchase, both cached responses are discarded and
                // reloaded, so the list and the coin label are rebuilt from the server rather than
                // from local state.
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnLoadChipsBuyGoods | request failed ! Code:", apiResponse.ApiResultCode() }));
                    SignInAwardModel.Instance._exchangeResponse = null;
                    OnApiLoadExchangeInfo();

                    SignInAwardModel.Instance._signInDetailInfoResponse = null;
                    LoadSignInfo();
                    return;
                }

                var buyResponse = apiResponse._apiResponse as SignInChipsBuyResponse;
                if (null == buyResponse)
                {
                    Debug.LogError("OnLoadChipsBuyGoods | parse data failed !");
                    return;
                }

                long currentCoin = 0;
                // The coin count arrives as a string; if parsing fails, TryParse writes 0, so the
                // model then shows zero coins.
                long.TryParse(buyResponse._currentCoins, out currentCoin);
                SignInAwardModel.Instance._currentCoins = currentCoin;

                // The server's reward result travels on the cell so ExchangeFinishData can tell a
                // new item from one already owned.
                exchangeCell._rewardResp = buyResponse._rewardResp;
                _signInExchangeView.ExchangeFinishData(exchangeCell);

                // 兑换的永久角色
                if (exchangeCell._rewardType == "3" && exchangeCell._time == 0)
                {
                    ExchangePermanetRole(exchangeCell);
                }
            });
        }

        /// <summary>
        /// Marks the bought cell as no longer exchangeable. Matching is by reference, so it changes
        /// something only when the dispatched cell is the same object held in the cached list;
        /// otherwise no entry changes and CompareExchangeResponse is still re-run.
        /// </summary>
        private void ExchangePermanetRole(SignInExchangeCell cell)
        {
            for (int index = 0; index < SignInAwardModel.Instance._exchangeResponse._exchangesList.Count; index++)
            {
                if (ReferenceEquals(SignInAwardModel.Instance._exchangeResponse._exchangesList[index], cell))
                {
                    SignInAwardModel.Instance._exchangeResponse._exchangesList[index]._isCanExchange = 0;
                    break;
                }
            }

            SignInAwardModel.Instance.CompareExchangeResponse();
        }

        /// <summary>
        /// Reloads the sign-in detail (5 second timeout, 3 retries) and refreshes the coin label
        /// from it. Failures are logged or ignored and leave the model unchanged.
        /// </summary>
        protected void LoadSignInfo()
        {
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_reward_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInDetailInfoResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnLoadSignInfo | request failed ! Code:", apiResponse.ApiResultCode() }));
                    return;
                }

                var detailInfoResponse = apiResponse._apiResponse as SignInDetailInfoResponse;
                if (null == detailInfoResponse)
                {
                    Debug.LogError("LoadSignInfo | parse data  failed !");
                    return;
                }

                // The detail response's coin count overwrites any value set by a purchase.
                SignInAwardModel.Instance._currentCoins = detailInfoResponse._coinsCount;
                SignInAwardModel.Instance._signInDetailInfoResponse = detailInfoResponse;
                // Day of the month as two digits, for example the 5th gives "05".
                SignInAwardModel.Instance._lastLoadDetailsInfoDay = System.DateTime.Now.Day.ToString("D2");

                _signInExchangeView.SetCoins();

				
            });
        }

        #endregion
    }

    // 签到界面
    public class SignInExchangeView : UIView
    {
        /// <summary>
        /// Label for the player's coin count, filled by SetCoins.
        /// </summary>
        private Text _coinsCount;
        private Button _closeBtn;
        private ScrollRect _rect;

        /// <summary>
        /// List component added at Init to the scroll content; it owns the exchange cells and their
        /// buttons.
        /// </summary>
        private SignInExchangeListView _exchangeListView;
        /// <summary>
        /// Reused holder for the single reward passed to the reward window.
        /// </summary>
        private List<CommonRewardInfo> _awardInfoList;      
        /// <summary>
        /// Reused holder for the single role passed to the role show window.
        /// </summary>
        private List<TFBaseRoleInfo> _roleInfolist;


        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _coinsCount = GetChildUIText("Panel/Bean_Assets/Text");
            _closeBtn = GetChildUIButton("Panel/Button_Close");
            // Added rather than looked up, so Init is expected to run only once per view.
            _exchangeListView = GetChildGameObject("Panel/Scroll_View/Viewport/Content").AddComponent<SignInExchangeListView>();
            _rect = GetChildGameObject("Panel/Scroll_View").GetComponent<ScrollRect>();

            InitClick();
        }

        private void InitClick()
        {
            _closeBtn.onClick.AddListener(() =>
            {
                FadeOut();
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0, true);
            });

        }

        /// <summary>
        /// Each time the popup opens: refresh coins, enable buttons, then either request the list
        /// or draw the cached one, and scroll back to the top.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();

            SetCoins();

            // Buttons are enabled first; a load dispatched just below disables them again until
            // the response arrives.
            RefreshExchangeBtnEnble(true);

            if (null == SignInAwardModel.Instance._exchangeResponse)
            {
                dispatcher.Dispatch("LoadSignInExchangeInfo");
            }
            else
            {
                RefreshExchangeView(SignInAwardModel.Instance._exchangeResponse);
            }
            // In a Unity ScrollRect a vertical normalized position of 1 is the top.
            _rect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Does nothing for a null response, a null or empty list, or before Init, so the cells
        /// already shown stay in place.
        /// </summary>
        public void RefreshExchangeView(SignInExchangeResponse data)
        {
            if (null == data)
            {
                return;
            }

            if (null != data._exchangesList && data._exchangesList.Count > 0 && null != _exchangeListView)
            {
                _exchangeListView.SetDatas(data._exchangesList);
            }
            
        }

        public void SetCoins()
        {
            // The coin count is passed as a plain decimal string to the shared formatter.
            _coinsCount.text = FormatUtil.GetFormatSize(SignInAwardModel.Instance._currentCoins.ToString());
        }

        /// <summary>
        /// 兑换完毕表现
        /// </summary>
        public void ExchangeFinishData(SignInExchangeCell exchangeCell)
        {           
            // rewardResp must be set before this call; the mediator sets it from the buy response
            // just before calling.
            var rewardResp = exchangeCell._rewardResp;
            // An empty RewardType means the server gave no extra result, so the window is chosen
            // from the cell's own reward type.
            if (string.IsNullOrEmpty(rewardResp.RewardType))
            {
                // Reward type "3" is shown in the role showcase, built from the cell's role id and
                // name.
                if (exchangeCell._rewardType.Equals("3"))
                {
                    TFBaseRoleInfo roleInfo = new TFBaseRoleInfo();
                    roleInfo.RoleID = exchangeCell._roleOrPropId;
                    roleInfo.RoleName = exchangeCell._rewardName;
                    ShowRoleView(roleInfo);
                }
                else
                {                    
                    CommonRewardInfo cinfo = new CommonRewardInfo();
                    cinfo.m_type = exchangeCell._rewardType;
                    if (exchangeCell._rewardType == "3" && exchangeCell._time > 0)
                    {
                        var day = exchangeCell._time == 1 ? LocalizationManager.Instance().GetLocalizationText("Day") : LocalizationManager.Instance().GetLocalizationText("Days");
                        cinfo.m_desc = string.Format("{0}{1}", exchangeCell._time, day);
                    }
                    else
                    {
                        // A time of 0 shows the localized "Permanent" text; any other value shows
                        // the reward name.
                        cinfo.m_desc = exchangeCell._time == 0 ? LocalizationManager.Instance().GetLocalizationText("Permanent") : exchangeCell._rewardName;
                    }

                    cinfo.m_url = exchangeCell._imgUrl;
                    cinfo.m_imgId = exchangeCell._imgId;
                    cinfo.count = exchangeCell._count;
                    ShowCommonRewardWindow(cinfo);
                }
            }
            else
            {
                // Types "3" and "6" are roles and skins; IsExist tells whether the player already
                // owned the item.
                if (rewardResp.RewardType.Equals("6") || rewardResp.RewardType.Equals("3"))
                {
                    if (rewardResp.IsExist)
                    {
                        // Already owned: a tip names what was owned, then a window shows chips of
                        // type "1" paid out at the discount price.
                        string tip = "";
                        if (rewardResp.RewardType.Equals("3"))
                        {
                            tip = LocalizationManager.Instance().GetLocalizationText("Own_Role");
                        }
                        else if (rewardResp.RewardType.Equals("6"))
                        {
                            tip = LocalizationManager.Instance().GetLocalizationText("Own_Skin");
                        }

                        ShowTip(tip);

                        CommonRewardInfo cinfo = new CommonRewardInfo();
                        cinfo.m_type = "1";
                        cinfo.m_desc = CommonRewardUtil.SplicingChip(rewardResp.DiscountPrice);
                        // 补偿筹码ImgId配置表 参考 RES_VER1_GOODS
                        long currentChip = -1;
                        long.TryParse(rewardResp.DiscountPrice, out currentChip);
                        // The chip image is chosen from the parsed chip amount.
                        cinfo.m_imgId = FormatUtil.ChipImgId(currentChip);

                        ShowCommonRewardWindow(cinfo);
                    }
                    else
                    {
                        // Not owned before: the new role is shown in the role showcase.
                        TFBaseRoleInfo roleInfo = new TFBaseRoleInfo();
                        roleInfo.RoleID = exchangeCell._roleOrPropId;
                        roleInfo.RoleName = exchangeCell._rewardName;
                        ShowRoleView(roleInfo);
                    }
                }
                else
                {
                    // Any other returned type gets a plain reward window; no count is set on this
                    // path.
                    CommonRewardInfo rewardInfo = new CommonRewardInfo();
                    rewardInfo.m_type = exchangeCell._rewardType;
                    rewardInfo.m_desc = exchangeCell._rewardName;
                    rewardInfo.m_url = exchangeCell._imgUrl;
                    rewardInfo.m_imgId = exchangeCell._imgId;
                    ShowCommonRewardWindow(rewardInfo);
                }
            }
        }

        /// <summary>
        /// The same list instance is cleared before each call, so every dispatched window receives
        /// exactly one entry, this reward.
        /// </summary>
        private void ShowCommonRewardWindow(CommonRewardInfo rewardInfo)
        {
            if (null == rewardInfo)
            {
                return;
            }

            if (null == _awardInfoList)
            {
                _awardInfoList = new List<CommonRewardInfo>();
            }
            else
            {
                _awardInfoList.Clear();
            }

            _awardInfoList.Add(rewardInfo);
            var windowInfo = new CommonRewardWindow();
            windowInfo.m_rewardList = _awardInfoList;

            dispatcher.Dispatch("ShowReceiveRewardView", windowInfo);
        }

        /// <summary>
        /// Shows a centred tip for 2 seconds.
        /// </summary>
        private void ShowTip(string content)
        {
            var configInfo = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            configInfo.Content = content;
            configInfo.ShowTime = 2.0f;

            dispatcher.Dispatch("ShowCommonTip", configInfo);
        }

        /// <summary>
        /// Like ShowCommonRewardWindow, reuses one list cleared to a single role, and asks for the
        /// role title without the second button.
        /// </summary>
        private void ShowRoleView(TFBaseRoleInfo roleInfo)
        {
            if (null == roleInfo)
            {
                return;
            }

            if (null == _roleInfolist)
            {
                _roleInfolist = new List<TFBaseRoleInfo>();
            }
            else
            {
                _roleInfolist.Clear();
            }

            _roleInfolist.Add(roleInfo);
            dispatcher.Dispatch("ShowRoleShowView",
                CommonRoleShowView.WindowInfo().RoleInfos(_roleInfolist).SetTitleType(RoleShowTitleType.GetRoleTitle).ShowTwiceBtn(false));
        }

        /// <summary>
        /// Forwards to the list component; safe to call before Init, since it is skipped while the
        /// list is null.
        /// </summary>
        public void RefreshExchangeBtnEnble(bool isShow)
        {
            if (null != _exchangeListView)
            {
                _exchangeListView.SetAllExchangeBtnEnble(isShow);
            }
        }
    }

    /// <summary>
    /// Help popup that pages horizontally through help panels loaded from prefabs, with page tag
    /// dots and left/right buttons kept in step with swipes.
    /// </summary>
    public class SignInHelpView : UIView
    {
        /// <summary>
        /// Instantiated help panels, one per prefab name that loaded.
        /// </summary>
        private List<GameObject> _pageViewList = new List<GameObject>();
        /// <summary>
        /// Page tag dots; the template from the scene is always entry 0, so there is always at
        /// least one tag.
        /// </summary>
        private List<GameObject> _pageTagsList = new List<GameObject>();
        /// <summary>
        /// Prefab names rebuilt on each RefreshView.
        /// </summary>
        private List<string> _pageViewUrlList = new List<string>();
        /// <summary>
        /// Number of help pages shown on each FadeIn.
        /// </summary>
        private int _helpIconNum = 3;

        private Button _closeBtn;
        private Button _turnLeftBtn;
        private Button _turnRightBtn;

        private GameObject _pageViewParent;
        private GameObject _pageTagModel;
        private GameObject _pageTagParent;

        /// <summary>
        /// Index of the selected page; the buttons, tags and swipe callback all read and write it.
        /// </summary>
        private int _curSelectIndex;
        private ScrollRect _rect;
        private PageView _pageView;
        private PageChangeCallbackDelegate _pageChangeCallback;

        public delegate void PageChangeCallbackDelegate(int index);
        public Coroutine _jumpPageCoroutine;

        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _closeBtn = GetChildUIButton("Panel/Button_Close");
            _turnLeftBtn = GetChildUIButton("Panel/Scroll_View/Button_L");
            _turnRightBtn = GetChildUIButton("Panel/Scroll_View/Button_R");

            _pageViewParent = GetChildGameObject("Panel/Scroll_View/Viewport/Content");
            _pageTagModel = GetChildGameObject("Panel/Scroll_View/Page/Item_Page");
            _pageTagModel.SetActive(false);
            // The hidden template itself serves as the first tag, so RefrshPageTags clones only
            // the extra ones.
            _pageTagsList.Add(_pageTagModel);
            _pageTagParent = GetChildGameObject("Panel/Scroll_View/Page");
            _pageView = GetChildGameObject("Panel/Scroll_View").AddComponent<PageView>();
            _rect = GetChildGameObject("Panel/Scroll_View").GetComponent<ScrollRect>();
            // Swipes reported by PageView are forwarded to whichever callback is set; before
            // InitClick sets one, they are ignored.
            _pageView.OnPageChanged = (index) =>
            {
                if (null != _pageChangeCallback)
                {
                    _pageChangeCallback(index);
                }
            };
            

            InitClick();
        }

        private void InitClick()
        {
            _closeBtn.onClick.AddListener(() =>
            {
                FadeOut();
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0, true);
            });

            // Steps back one page unless already on the first.
            _turnLeftBtn.onClick.AddListener(() =>
            {
                if (0 == _curSelectIndex)
                {
                    return;
                }
                _curSelectIndex--;
                _pageView.PageTo(_curSelectIndex);
                // _curSelectIndex is updated first, so SetSelectPageIndex sees no change and does
                // not play the sound twice; the button plays it on the next line.
                SetSelectPageIndex(_curSelectIndex);
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Common_TurningPage", 0, true);
            });

            // Steps forward one page unless on the last tag.
            _turnRightBtn.onClick.AddListener(() =>
            {
                if (_curSelectIndex == _pageTagsList.Count - 1)
                {
                    return;
                }
                _curSelectIndex++;
                _pageView.PageTo(_curSelectIndex);
                SetSelectPageIndex(_curSelectIndex);
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Common_TurningPage", 0, true);
            });

            // Swipes go through SetSelectPageIndex while _curSelectIndex still holds the old page,
            // so a swipe plays the page-turn sound.
            SetChangePageCallback((index) =>
            {
                SetSelectPageIndex(index);
            });

        }

        public override void FadeIn()
        {
            base.FadeIn();

            // Always rebuilds with the fixed page count.
            RefreshView(_helpIconNum);
        }

        /// <summary>
        /// Builds prefab names from 1 to count: for count 3 they are "HelpReward_1", "HelpReward_2"
        /// and "HelpReward_3". Then it builds pages and tags and returns to the first page with no
        /// sound, because the index is set before SetSelectPageIndex runs.
        /// </summary>
        public void RefreshView(int count)
        {
            _pageViewUrlList.Clear();
            for (int i = 0; i < count; i++)
            {
                _pageViewUrlList.Add($"HelpReward_{(i + 1).ToString()}");
            }

            RefrshDetailPages(count);
            RefrshPageTags(count);

            // 返回第一页
            _curSelectIndex = 0;
            SetSelectPageIndex(_curSelectIndex);
            if (null != _rect)
            {
                _rect.horizontalNormalizedPosition = 0;
            }

        }

        private void RefrshDetailPages(int count)
        {
            // Once as many panels exist as requested, they are kept, so later FadeIns with the
            // same count do not reload prefabs.
            if (null == _pageViewParent || _pageViewList.Count == count)
            {
                return;
            }

            _pageViewList.Clear();

            for (int i = 0; i < _pageViewUrlList.Count; ++i)
            {               
                var obj = Object.Instantiate(LoadPrefabSync(_pageViewUrlList[i]));
                if (null != obj)
                {
                    obj.transform.SetParent(_pageViewParent.transform, false);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localRotation = Quaternion.identity;
                    obj.SetActive(true);

                    _pageViewList.Add(obj);
                }
            }

            // Fallback width, used only when no panel was instantiated; otherwise the first
            // panel's width is used.
            var pageMax = 972.1f;
            if (_pageViewList.Count > 0)
            {
                pageMax = _pageViewList[0].GetComponent<RectTransform>().rect.width;
            }
            var horG = _rect.content.GetComponent<HorizontalLayoutGroup>();

            _pageView.currentPageIndex = 0;
            // Total content width is pages × page width + gaps + left and right padding. For
            // example, 3 pages 900 wide, spacing 20 and padding 10 each side give 2700 + 40 + 20 =
            // 2760.
            _pageView.SetEnable(_pageViewList.Count * pageMax + horG.spacing * (_pageViewList.Count - 1) + horG.padding.left + horG.padding.right, 0);
                       
        }

        /// <summary>
        /// Hides every tag, clones the template until there are at least count tags, then shows the
        /// first count. Extra tags from a larger earlier count stay hidden.
        /// </summary>
        private void RefrshPageTags(int count)
        {
            if (null == _pageTagModel || null == _pageTagParent)
            {
                return;
            }

            for (int i = 0; i < _pageTagsList.Count; ++i)
            {
                _pageTagsList[i].SetActive(false);
            }

            while (_pageTagsList.Count < count)
            {
                var obj = Object.Instantiate(_pageTagModel);
                obj.transform.SetParent(_pageTagParent.transform, false);
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;

                _pageTagsList.Add(obj);
            }

            for (int i = 0; i < count; ++i)
            {
                _pageTagsList[i].SetActive(true);
            }
        }

        /// <summary>
        /// Each tag shows either its normal or its highlight child image, never both.
        /// </summary>
        private void SetPageHighLightStatus(GameObject go, bool status)
        {
            if (null == go)
            {
                return;
            }

            var normal = go.transform.Find("Image_Normal").gameObject;
            var high = go.transform.Find("Image_Highlight").gameObject;

            if (null != normal && null != high)
            {
                normal.SetActive(!status);
                high.SetActive(status);
            }
        }

        /// <summary>
        /// Plays the page-turn sound only when the index changes, stores it, highlights the
        /// matching tag and shows the arrow buttons that can still move.
        /// </summary>
        private void SetSelectPageIndex(int index)
        {
            // 滑动才播音效
            if (_curSelectIndex != index)
            {
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Common_TurningPage", 0, true);
            }
            _curSelectIndex = index;

            for (int i = 0; i < _pageTagsList.Count; ++i)
            {
                SetPageHighLightStatus(_pageTagsList[i], index == i);
            }

            // On the first page only the right arrow shows; on the last tag only the left; in
            // between both.
            if (index == 0)
            {
                _turnLeftBtn.gameObject.SetActive(false);
                _turnRightBtn.gameObject.SetActive(true);
            }
            else if (index == _pageTagsList.Count - 1)
            {
                _turnLeftBtn.gameObject.SetActive(true);
                _turnRightBtn.gameObject.SetActive(false);
            }
            else
            {
                _turnLeftBtn.gameObject.SetActive(true);
                _turnRightBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Replaces any earlier callback; only one receiver is kept.
        /// </summary>
        public void SetChangePageCallback(PageChangeCallbackDelegate callback)
        {
            _pageChangeCallback = callback;
        }
    }

    /// <summary>
    /// Button component that plays "Pressed", "Normal" and "Disabled" animation clips. The
    /// GameObject needs a Button, an Animation holding those clips, and a child named "Text".
    /// </summary>
    public class SignInSpinButton : MonoBehaviour
    {
        public Button _buttonCtrl;
        public Text _titleText;
        public Animation _btnMainAnim;

        /// <summary>
        /// Finds the child at the given path under the view and gets or creates the component on
        /// it; logs and returns null if the view or child is missing.
        /// </summary>
        public static SignInSpinButton Create(UIView parent, string objectPathName)
        {
            if (null == parent)
            {
                Debug.LogError("SignInSpinButton | Create failed. parent is null");
                return null;
            }

            var go = parent.GetChildGameObject(objectPathName);
            if (null == go)
            {
                Debug.LogErrorFormat("SignInSpinButton | Create failed. target is null. path:{0}", objectPathName);
                return null;
            }


            return Create(go);
        }

        public static SignInSpinButton Create(GameObject targetObj)
        {
            if (null == targetObj)
            {
                Debug.LogError("SignInSpinButton | Create failed. target is null. ");
                return null;
            }

            // Reuses an existing component, so Init runs only when the component is first added.
            var continueBtn = targetObj.GetComponent<SignInSpinButton>();
            if (null == continueBtn)
            {
                continueBtn = targetObj.AddComponent<SignInSpinButton>();
                continueBtn.Init();
            }

            return continueBtn;
        }

        public void Init()
        {
            _buttonCtrl = gameObject.GetComponent<Button>();
            _buttonCtrl.interactable = true;
            _titleText = transform.Find("Text").gameObject.GetComponent<Text>();

            _btnMainAnim = this.gameObject.GetComponent<Animation>();
            // Rewinds to the clip start so the button does not begin partway through an animation.
            _btnMainAnim.Rewind();

            // Press and release are hooked through the event trigger listener, not the Button's
            // onClick.
            EventTriggerListener.Get(gameObject).onDown = OnPressed;
            EventTriggerListener.Get(gameObject).onUp = OnUp;           
        }

        /// <summary>
        /// Plays "Pressed" only while the button is interactable, so a disabled button does not
        /// animate.
        /// </summary>
        public void OnPressed(GameObject go)
        {
            if (null == _btnMainAnim || null == _buttonCtrl || !_buttonCtrl.interactable)
            {
                return;
            }
            _btnMainAnim.Stop();
            _btnMainAnim.Play("Pressed");
        }

        public void OnUp(GameObject go)
        {
            if (null == _btnMainAnim || null == _buttonCtrl || !_buttonCtrl.interactable)
            {
                return;
            }

            _btnMainAnim.Stop();
            _btnMainAnim.Play("Normal");
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Otherwise it stops the animation and samples
        /// the last frame of "Normal" or "Disabled", so the button rests in that pose without
        /// playing the clip.
        /// </summary>
        public void SetEnable(bool bEnable)
        {
            if (null == _buttonCtrl || null == _btnMainAnim)
            {
                return;
            }
            if (bEnable == _buttonCtrl.interactable)
            {
                return;
            }

            _buttonCtrl.interactable = bEnable;

            _btnMainAnim.Stop();
            _btnMainAnim.Rewind();

            if (bEnable)
            {
                AnimationClip normalClip = _btnMainAnim.GetClip("Normal");
                normalClip.SampleAnimation(_btnMainAnim.gameObject, normalClip.length);
            }
            else
            {
                AnimationClip disableClip = _btnMainAnim.GetClip("Disabled");
                disableClip.SampleAnimation(_btnMainAnim.gameObject, disableClip.length);
            }
        }
    }

}
