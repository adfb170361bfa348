/*
 * Runs the full-screen prop shop. A row of left tabs switches the right panel between the capsule
 * machine, a diamond exchange list and a theme scene list, and a separate preview panel can
 * replace the whole shop body. Init finds child widgets, adds the scene list and preview plugins,
 * and builds the tabs; it must run before FadeIn or any refresh. Data comes in through the public
 * refresh and response methods, and requests go out as dispatcher events. A shared timer counts
 * seconds since the last theme scene refresh, plus time spent in the background, and passes that
 * count to both plugins so trial countdowns update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class PropShopView : UIView
    {
        BaseTabControl _leftTabCtl;
        List<GameObject> _arrTab = new List<GameObject>();
        List<PropShopLeftItem> _arrTabItems = new List<PropShopLeftItem>();
        /// <summary>
        /// Tab index: 0 is the capsule machine, 1 is exchange and 2 is scenes, as used by
        /// OnTabTypeChange.
        /// </summary>
        int _selectedIndex;//左侧的当前下标

        Text _myCoinsCountText;
        Text _myDiamondsCountText;

        GameObject _shopTitle;
        GameObject _previewSceneTitle;

        GameObject _mask;

        GameObject _eggView;
        Dictionary<string,EggItem> _eggDict;
        GameObject _sceneView;

        /// <summary>
        /// While true, tab switches and FadeOut are ignored so the spin animation and reward view
        /// can finish.
        /// </summary>
        bool _eggSpining = false;
        float _eggSpinTime = 0.7f;

        GameObject _niudanRedPoint;

        GameObject _exchangeView;
        ScrollRect _commonGoodsRect;
        RechargeGoodsListView _commonGoodsListView;
        Text _textNoData; 

        GameObject _propShopObj;

        SceneExhibitionPlugin _exhibitionPlugin = null;
        PropSceneShopPlugin _scenePlugin = null;
        /// <summary>
        /// Key used to register and unregister the countdown timer, so only one registration exists
        /// at a time.
        /// </summary>
        string C_PROPSHOP_TIMER = "C_PROPSHOP_TIMER";
        /// <summary>
        /// Gashapon info is requested only on the first FadeIn after the shop is entered; ExitShop
        /// sets this back to true.
        /// </summary>
        bool _fadeInFromHall = true;

        /// <summary>
        /// Theme scene info is requested only once per shop visit, on the first switch to the scene
        /// tab.
        /// </summary>
        bool _isAlreadyRqSceneInfo = false;
        private bool _isCompleteEnterAnim = false;

        /// <summary>
        /// Saved once in Init and used as the loading indicator position in ShowDataLoading.
        /// </summary>
        public Vector3 _rightViewPosition { get; private set; }

        Vector2 _returnAnchorMin = new Vector2(0.1795f, 1f);
        Vector2 _returnAnchorMax = new Vector2(0.1795f, 1f);
        float _returnPosX = -170f;
        float _returnPosY = -55.5f;
        Vector2 _chipAnchorMin = new Vector2(0.77f, 1f);
        Vector2 _chipAnchorMax = new Vector2(0.77f, 1f);

        /// <summary>
        /// Seconds since StartExpTimer, plus any time spent paused, passed to the items as elapsed
        /// time.
        /// </summary>
        int m_CountSec = 0;
        /// <summary>
        /// UTC timestamp taken when the app pauses; used on resume to add the missed seconds.
        /// </summary>
        int v_enterBackgroundTime;

        internal void Init()
        {
            _popUpViewType = PopUpViewType.FullScreenType;

            _shopTitle = GetChildGameObject("TopBar/Image_Titel_Shop");
            _previewSceneTitle = GetChildGameObject("TopBar/Image_Titel_Preview");
            _rightViewPosition = GetChildTransform("PropShop_Recharge/Right_View").position;

            _mask = GetChildGameObject("Mask");
            _mask.SetActive(false);

            _eggView = GetChildGameObject("PropShop_Recharge/Right_View/TwistedEggMachine");
            _sceneView = GetChildGameObject("PropShop_Recharge/Right_View/Scene");
            _myCoinsCountText = GetChildUIText("TopBar/Chips/Image_ChipsBG/Text_ChipsNUB");
            _myDiamondsCountText = GetChildUIText("TopBar/Diamonds/Image_BG/Text_NUB");
            _exchangeView = GetChildGameObject("PropShop_Recharge/Right_View/Right_View");
            _commonGoodsRect = GetChildGameObject("PropShop_Recharge/Right_View/Right_View/Recharge_1/Scroll_View").GetComponent<ScrollRect>();
            _commonGoodsListView = GetChildGameObject("PropShop_Recharge/Right_View/Right_View/Recharge_1/Scroll_View/Viewport/Content").AddComponent<RechargeGoodsListView>();
            _textNoData = GetChildUIText("PropShop_Recharge/Right_View/Right_View/Recharge_1/Text_NoData");

            _propShopObj = GetChildGameObject("PropShop_Recharge");
            _niudanRedPoint = GetChildGameObject("PropShop_Recharge/Left_Button/Content/PropShop_Button0/Image_RedPoint");

            // The null checks stop a second Init from adding duplicate plugin components. Both
            // plugins get this view's dispatcher so their events go through the same channel.
            if (null == _exhibitionPlugin)
            {
                GameObject temp = GetChildGameObject("Image_ViewScenario");
                if (null != temp)
                {
                    _exhibitionPlugin = temp.AddComponent<SceneExhibitionPlugin>();
                    if ((null != _exhibitionPlugin))
                    {
                        _exhibitionPlugin.Init();
                        _exhibitionPlugin.v_Dispatcher = dispatcher;
                    }
                }
            }
            if (null == _scenePlugin)
            {
                _scenePlugin = _sceneView.AddComponent<PropSceneShopPlugin>();
                if ((null != _scenePlugin))
                {
                    _scenePlugin.Init();
                    _scenePlugin.v_Dispatcher = dispatcher;
                }
            }
            InitClick();
            AdaptApearUI();
        }

        /// <summary>
        /// Coin and diamond counts come from the cached user info each time the shop appears.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            UpdateChipsText(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
            SetSelfDiamondsCount(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
            if (_fadeInFromHall)
            {
                _fadeInFromHall = false;
                dispatcher.Dispatch("GetGashaponInfo");
            }
            RefreshNiudanRedPoint();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            if (_eggSpining) return;
            dispatcher.Dispatch("PropShopFadeOut");
            base.FadeOut(isNeedDestroy);
        }

        //重写父类方法 , 修复购买金币,转转蛋时....开关商城白屏bug. 
        public override void ShowDataLoading(bool isShowMask = false, Vector3 position = new Vector3(), float waitTime = 0.5f)
        {
            base.ShowDataLoading(false, _rightViewPosition, 0.5f);
        }
        
        /// <summary>
        /// 刷新自身的金币数量
        /// </summary>
        /// <param name="coinsCount"></param>
        public void SetSelfCoinsCount(long coinsCount)
        {
            UpdateChipsText(coinsCount);
        }

        /// <summary>
        /// 刷新自身的钻石数量
        /// </summary>
        /// <param name="diamondsCount"></param>
        public void SetSelfDiamondsCount(long diamondsCount)
        {
            _myDiamondsCountText.text = FormatUtil.GetFormatSize(diamondsCount.ToString());
        }

        /// <summary>
        /// 从Hall界面点击按钮打开商城直接跳到指定界面的位置 
        /// </summary>
        /// <param name="opentype"></param>
        public void OpenShopArea(PropShopJumpAreaType opentype)
        {
            switch (opentype)
            {
                case PropShopJumpAreaType.EGG_TYPE:
                    _leftTabCtl.SetSelectedTab((int)opentype, true);
                    _selectedIndex = (int)opentype;
                    break;
                case PropShopJumpAreaType.EXCHANGE_TYPE:
                    _leftTabCtl.SetSelectedTab((int)opentype, true);
                    _selectedIndex = (int)opentype;
                    break;
                case PropShopJumpAreaType.SCENE_TYPE:
                    _leftTabCtl.SetSelectedTab((int)opentype, true);
                    _selectedIndex = (int)opentype;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// New data carries fresh left times, so the elapsed-second timer restarts from zero here.
        /// </summary>
        public void RefreshThemeSceneInfo(List<ThemeSceneInfo> pInfo)
        {
            if (null != _scenePlugin)
            {
                _scenePlugin.SetData(pInfo);
            }
            if (null != _exhibitionPlugin)
            {
                _exhibitionPlugin.SetSceneInfo(pInfo);
            }
            
            StartExpTimer();
        }

        /// <summary>
        /// pInfo is used only when showing. Titles switch even if the plugin or shop body was not
        /// found.
        /// </summary>
        public void SetSceneExhibitionView(bool isShow, ThemeSceneInfo pInfo = null)
        {
            if (null != _exhibitionPlugin && null != _propShopObj)
            {
                if (isShow)
                {
                    _exhibitionPlugin.gameObject.SetActive(true);
                    _exhibitionPlugin.ShowSelectSceneInfo(pInfo);
                }
                else
                {
                    _exhibitionPlugin.gameObject.SetActive(false);
                }
                _propShopObj.SetActive(!isShow);
            }

            if (null != _shopTitle && null != _previewSceneTitle)
            {
                _shopTitle.SetActive(!isShow);
                _previewSceneTitle.SetActive(isShow);
            }
            
        }

        /// <summary>
        /// 刷新蛋的界面
        /// </summary>
        /// <param name="eggInfos"></param>
        public void RefreshEggView(List<NiudanInfo> eggInfos)
        {
            if (null == _eggDict)
            {
                _eggDict = new Dictionary<string, EggItem>();
                for (int i = 0; i < eggInfos.Count; i++)
                {
                    NiudanInfo info = eggInfos[i];

                    Transform tf = _eggView.transform.Find("Image_Bg" + (i + 1).ToString());
                    EggItem tempItem = tf.gameObject.AddComponent<EggItem>();

                    _eggDict.Add(info._niudanId, tempItem);
                    tempItem.Refresh(info);
                }
            }
            else
            {
                for (int i = 0; i < eggInfos.Count; i++)
                {
                    NiudanInfo info = eggInfos[i];
                    EggItem tempItem;
                    if (_eggDict.TryGetValue(info._niudanId, out tempItem))
                    {
                        tempItem.Refresh(info);
                    }
                }
            }
        }

        /// <summary>
        /// 转转蛋的请求回来了
        /// </summary>
        /// <param name="result"></param>
        public void SpinResponse(string id, NiudanSpinResult result)
        {
            EggItem item;
            if (_eggDict.TryGetValue(id, out item))
            {
                result._level = item._eggInfo._level;
                item.PlaySpinAnim();
                StartCoroutine(SpinAnimCor(result));
            }
        }

        public void ShowFreeOrPrice(string id)
        {
            EggItem item;
            if (_eggDict.TryGetValue(id, out item))
            {
                item.ShowFreeOrPrice();
            }
        }

        public void GoRecharge(string id)
        {
            EggItem item;
            if(_eggDict.TryGetValue(id,out item))
            {
                item.GoRecharge();
            }
        }

        /// <summary>
        /// 刷新扭蛋免费红点
        /// </summary>
        public void RefreshNiudanRedPoint()
        {
            bool showRedPoint = NiudanModel.Instance.HaveFree();
            _niudanRedPoint.gameObject.SetActive(showRedPoint);
        }

        /// <summary>
        /// 设置兑换钻石配置列表
        /// </summary>
        public void SetExchangeListPage(List<DiamondsExchangeGoods> pList)
        {
            if (pList == null)
            {
                Debug.LogError("ShopRechargeView | SetExchangeListPage() | pList = null");
                ShowTextNoData(false, true);
                return;
            }

            ShowTextNoData(false, (pList.Count == 0));
            SetExchangeGoods(pList);
        }

        /// <summary>
        /// 刷新兑换时的颜色
        /// </summary>
        public void RefreshExchangePriceColor()
        {
            _commonGoodsListView.RefreshPriceColor();
        }

        /// <summary>
        /// 初始化钻石兑换界面
        /// </summary>
        /// <param name="list"></param>
        void SetExchangeGoods(List<DiamondsExchangeGoods> list)
        {
            _commonGoodsListView.SetDiamondsExchangeGoods(list);
        }

        /// <summary>
        /// 显示/隐藏空白状态的文本
        /// </summary>
        /// <param name="bIsLoading"></param>
        /// <param name="bIsShow"></param> 
        private void ShowTextNoData(bool bIsLoading, bool bIsShow)
        {
            if (_textNoData != null)
            {
                _textNoData.gameObject.SetActive(bIsShow);
                if (bIsShow == true)
                {
                    _textNoData.text = LocalizationManager.Instance().GetLocalizationText("No_Goods");
                }
            }
        }
        /// <summary>
        /// 加载当前用户正在使用的主题场景图片
        /// </summary>
        public void RevertCurScene()
        {
            Debug.Log("RevertCurScene");
            ThemeSceneInfo info = GameInfoManager.Instance().v_UsingThemeScene;
            if (info != null)
            {
                SceneInfoManager.Instance().LoadSceneTexture(info._sceneImgUrl, (Texture texture, bool ret) =>
                {
                    if (ret && (null != texture))
                    {
                        dispatcher.Dispatch("SetBackgroundScene", texture);
                    }
                });
            }
        }

        void InitClick()
        {
            //关闭界面
            GetChildUIButton("TopBar/Button_Return").onClick.AddListener(() =>
            {
                // When the preview panel is open, the return button only closes the preview and
                // restores the background; otherwise it closes the shop. The preview plugin must
                // exist here.
                if (_exhibitionPlugin.gameObject.activeInHierarchy)
                {
                    SetSceneExhibitionView(false, null);
                    RevertCurScene();
                }
                else
                {
                    FadeOut();
                    ExitShop();
                }
            });
            GetChildGameObject("TopBar/Button_Return").AddComponent<ButtonAudio>().audioClipIdx = "CommonClosePopWindow";

            //生成按钮
            Transform tf = GetChildTransform("PropShop_Recharge/Left_Button/Content");
            // Children must be named PropShop_Button0 to PropShop_Button(n-1) in order, or Find
            // returns null.
            for (int i = 0; i < tf.childCount; ++i)
            {
                PropShopLeftItem item = tf.Find("PropShop_Button" + i.ToString()).gameObject.AddComponent<PropShopLeftItem>();
                item.Init();
                _arrTabItems.Add(item);

                _arrTab.Add(item.gameObject);
            }
            _leftTabCtl = tf.gameObject.AddComponent<AudioTabControl>();
            _leftTabCtl.ItemSelectedCallback = OnTabTypeChange;
            _leftTabCtl.SetItems(_arrTab);
            // Selects the stored index, 0 on first build.
            _leftTabCtl.SetSelectedTab(_selectedIndex, true);
        }

        /// <summary>
        /// The exchange list is reloaded every time tab 1 is chosen, but scene info is fetched only
        /// once per visit.
        /// </summary>
        void OnTabTypeChange(int selectIndex)
        {
            if (_eggSpining) return;
            for (int i = 0; i < _arrTabItems.Count; i++)
            {
                _arrTabItems[i].SetSelect(selectIndex == i);
            }

            _selectedIndex = selectIndex;
            switch (selectIndex)
            {
                case 0:
                    _eggView.SetActive(true);
                    _sceneView.SetActive(false);
                    _exchangeView.SetActive(false);
                    break;
                case 1:
                    _eggView.SetActive(false);
                    _sceneView.SetActive(false);
                    _exchangeView.SetActive(true);
                    dispatcher.Dispatch("LoadExchangeLists");
                    break;
                case 2:
                    _eggView.SetActive(false);
                    _sceneView.SetActive(true);
                    _exchangeView.SetActive(false);
                    if (false == _isAlreadyRqSceneInfo)
                    {
                        dispatcher.Dispatch("RequestThemeSceneInfo");
                        _isAlreadyRqSceneInfo = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 退出商店逻辑
        /// </summary>
        void ExitShop()
        {
            _fadeInFromHall = true;
            _isCompleteEnterAnim = false;
            _isAlreadyRqSceneInfo = false;

            SetSceneExhibitionView(false, null);
        }

        void AdaptApearUI()
        {
            //关闭按钮适配  
            if (IsSpecialResolution())
            {
                GameObject closeBtn = GetChildGameObject("TopBar/Button_Return");
                if (null != closeBtn)
                {
                    closeBtn.GetComponent<RectTransform>().anchorMin = _returnAnchorMin;
                    closeBtn.GetComponent<RectTransform>().anchorMax = _returnAnchorMax;

                    Vector3 pos = closeBtn.GetComponent<RectTransform>().anchoredPosition3D;
                    pos.x = _returnPosX;
                    pos.y = _returnPosY;
                    closeBtn.GetComponent<RectTransform>().anchoredPosition3D = pos;
                }
            }
        }

        /// <summary>
        /// True for screens wider than 2:1. For example, 2340x1080 gives about 2.17, so the close
        /// button is moved to the set anchors and position.
        /// </summary>
        bool IsSpecialResolution()
        {
            float x = Screen.width;
            float y = Screen.height;
            return x / y > 2f;
        }

        void UpdateChipsText(long coinsCount)
        {
            _myCoinsCountText.text = FormatUtil.GetFormatSize(coinsCount.ToString());
        }

        /// <summary>
        /// The mask blocks input for _eggSpinTime seconds (0.7) while the capsule animates; after
        /// that the reward view event is sent and input is restored.
        /// </summary>
        IEnumerator SpinAnimCor(NiudanSpinResult result)
        {
            _eggSpining = true;
            _mask.SetActive(true);
            yield return Yielders.GetWaitForSeconds(_eggSpinTime);
            dispatcher.Dispatch("ShowEggRewardView", result);
            _eggSpining = false;
            _mask.SetActive(false);
        }

        /// <summary>
        /// Unregistering first keeps a single registration when data refreshes more than once.
        /// </summary>
        void StartExpTimer()
        {
            m_CountSec = 0;
            StopExpTimer();
            TimerManager.Instance.Register(C_PROPSHOP_TIMER, -1, 1f, ExpTimerHandle, null);
        }

        void StopExpTimer()
        {
            TimerManager.Instance.UnRegister(C_PROPSHOP_TIMER);
        }

        /// <summary>
        /// Each callback adds one to the count, so the count assumes one call per second.
        /// </summary>
        private void ExpTimerHandle(int outTime)
        {
            m_CountSec = m_CountSec + 1;
            UpdateSceneExperienceInfo(m_CountSec);
        }

        private void UpdateSceneExperienceInfo(int countSec)
        {
            if (null != _exhibitionPlugin)
            {
                _exhibitionPlugin.UpdateSceneExperienceInfo(countSec);
            }
            if (null != _scenePlugin)
            {
                _scenePlugin.UpdateSceneExperienceInfo(countSec);
            }
        }

        /// <summary>
        /// The timer starts again only on the next RefreshThemeSceneInfo.
        /// </summary>
        void OnDisable()
        {
            StopExpTimer();
        }

        /// <summary>
        /// Adds the time spent in the background so countdowns catch up. For example, a pause at
        /// 1000 and a resume at 1090 add 90 seconds.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                v_enterBackgroundTime = FormatUtil.GetUTCTimestamp();
            }
            else
            {
                int countTime = FormatUtil.GetUTCTimestamp() - v_enterBackgroundTime;
                m_CountSec = m_CountSec + countTime;
            }
        }

        /// <summary>
        /// Escape behaves like the return button: it closes the preview first if open, otherwise
        /// closes the shop and resets the visit state.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            if (_exhibitionPlugin.gameObject.activeInHierarchy)
            {
                SetSceneExhibitionView(false, null);
                RevertCurScene();
            }
            else
            {
                base.OnPressEscape(bPlayClosePopWindowAudio);
                ExitShop();
            }
        }
    }
}
