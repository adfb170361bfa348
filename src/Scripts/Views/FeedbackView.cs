/*
 * Runs a chat-style feedback panel. On opening it waits out the entry animation, asks by dispatch
 * for stored history, and polls each frame until SetHisMsgData hands it over. It then shows the
 * newest five messages and adds older ones one at a time at the top while the list is scrolled
 * upward. _list holds the message data, newest last, and _itemList holds the item views in display
 * order; _bReversedStore tells the next Create call to put its view at the front. Item views come
 * from two pools in which true marks an item in use. Sending dispatches QuickGetAnswer with the
 * typed text and any picture picked through the Android takePhoto call, which reports back by
 * calling SendImageFeedback on this object.
 */
using VELLAVO.Common;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using System.IO;
using VELLAVO.Manager;
using System.Collections;
using System;
using strange.extensions.dispatcher.api;

namespace VELLAVO.Views
{
    public class FeedbackView : UIView
    {
        /// <summary>
        /// Divided by ten in ResetItemDefaultImg, giving a window of 20 items.
        /// </summary>
        public const int C_MAX_MSG_COUNT = 200;
        /// <summary>
        /// A send with longer text is dropped without a tip, and the text stays in the input field.
        /// </summary>
        public const int C_MAX_TEXT_LENGT_LIMIT = 10000;

        /// <summary>
        /// String codes compared with FeedbackMsgInfo.itemType; any value other than MySelf is
        /// drawn as a system message.
        /// </summary>
        public class ItemMsgType
        {
            public const string MySelf = "0";
            public const string System = "1";
        }

        public class SystemMsgType
        {
            public const string ManualReply = "0";
            public const string AutoReply = "1";
            public const string QuestionList = "2";
            public const string Tip = "3";
        }

        public class PlayerMsgType
        {
            public const string Manual = "0";
            public const string Auto = "1";
        }

        public TFInputField m_inputContent;
        public Image m_imgDefault;
        public Image m_imgSelect;
        public Image m_imgBigImg;
        public GameObject m_goBigDefaultImg;
        public GameObject m_goBigImg;
        public Button m_btnCloseBigImg;
        public Button m_btnClosePanel;
        public Button m_btnSelectPicture;
        public Button m_btnSend;
        public Button[] m_btnQuestionType;
        public Text[] m_btnQuestionTypeText;
        public GameObject m_goItemPool;
        public GameObject m_scrollContent;
        public ScrollRect m_scrollRect;
        public RectTransform m_rectScrollView;

        /// <summary>
        /// Pools of item views. The key is the item and the value is true while it is shown in the
        /// content, or false while it is parked inactive under m_goItemPool.
        /// </summary>
        private Dictionary<FeedbackSystemMsgItem, bool> m_sysMsgItemList = new Dictionary<FeedbackSystemMsgItem, bool>();
        private Dictionary<FeedbackPlayerMsgItem, bool> m_playerMsgItemList = new Dictionary<FeedbackPlayerMsgItem, bool>();

        /// <summary>
        /// Set only by ShowQuestionTypeText; entry i pairs with question button i and text i.
        /// </summary>
        private List<VELLAVO.ApiModel.QuestionTypeInfo> m_questionTypeList;

        /// <summary>
        /// Design size of the big image, recorded once at init and restored before each new sprite
        /// so that AdaptImageSize always starts from the same box.
        /// </summary>
        private Vector2 v2BigImgSizeDelta = Vector2.zero;
        private List<FeedbackMsgInfo> _list = new List<FeedbackMsgInfo>();
        /// <summary>
        /// Holds FeedbackPlayerMsgItem and FeedbackSystemMsgItem views, typed as object so both
        /// kinds fit in one list.
        /// </summary>
        private List<object> _itemList = new List<object>();
        /// <summary>
        /// File name of the picked picture; set when the picture loads, and emptied by
        /// _showDefaultImg(true).
        /// </summary>
        private string _curSendImgLocalCacheName = string.Empty;

        private Animation aniPop;
        private AnimationClip aniEnterClip;

        /// 当前显示的消息集索引
        private int currentIndex;

        /// <summary>
        /// 是否读取数据完成
        /// </summary>
        public bool _finishReadData;

        /// <summary>
        /// 是否逆序存储
        /// </summary>
        public bool _bReversedStore = false;

        /// <summary>
        /// Event names sent through dispatcher; the handlers live elsewhere, and SetHisMsgData is
        /// the expected reply to GetHistoryMsgFromSqlite.
        /// </summary>
        internal const string RequestQuesTypeList = "RequestQuesTypeList";
        internal const string RequestQuesList = "RequestQuesList";
        internal const string GetHistoryMsgFromSqlite = "GetHistoryMsgFromSqlite";
        internal const string ResetFeedbackCount = "ResetFeedbackCount";
        #region Init

        /// <summary>
        /// Must run before FadeIn, which uses the children and scroll rect found here.
        /// </summary>
        internal void _init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _initView();
            _initClickEvent();
        }

        private void _initView()
        {
            /// 玩家输入框
            m_inputContent = GetChildUITFInputField("Panel/LowerArea/FeedbackTFInputField");
            /// 选择的图片出现在输入框右侧
            m_imgDefault = GetChildUIImage("Panel/LowerArea/Button_Picture/Image_Default");
            m_imgSelect = GetChildUIImage("Panel/LowerArea/Button_Picture/Image_Select");
            m_btnSelectPicture = GetChildUIButton("Panel/LowerArea/Button_Picture");

            /// 图片显示区域
            m_goBigImg = GetChildGameObject("Panel/BigPicture");
            // The big-picture overlay starts hidden; OnPressEscape uses its active state to decide
            // what Escape closes.
            if (null != m_goBigImg)
            {
                m_goBigImg.SetActive(false);
            }
            //大图片
            m_imgBigImg = GetChildUIImage("Panel/BigPicture/Image_Picture");
            if (null != m_imgBigImg)
            {
                // Recorded here, before any sprite has resized the image.
                v2BigImgSizeDelta = m_imgBigImg.rectTransform.sizeDelta;
            }
            /// bignull图片默认
            m_goBigDefaultImg = GetChildGameObject("Panel/BigPicture/Image_Default");
            //关闭大图
            m_btnCloseBigImg = GetChildUIButton("Panel/BigPicture/Button_Close");

            //关闭界面
            m_btnClosePanel = GetChildUIButton("Panel/Image_BG/Button_Delete");

            //发送按钮
            m_btnSend = GetChildUIButton("Panel/LowerArea/Button_Send");

            //滚动容器内容
            m_scrollContent = GetChildGameObject("Panel/ScrollView/Viewport/Content");

            // Buttons and texts are gathered in hierarchy order, so button i, text i and question
            // type i are expected to line up.
            GameObject goQuestionTypeRoot = GetChildGameObject("Panel/LowerArea/QuestionType");
            if (null != goQuestionTypeRoot)
            {
                //问题类型按钮
                m_btnQuestionType = goQuestionTypeRoot.GetComponentsInChildren<Button>();
                m_btnQuestionTypeText = goQuestionTypeRoot.GetComponentsInChildren<Text>();
            }

            GameObject goScrollView = GetChildGameObject("Panel/ScrollView");
            m_scrollRect = goScrollView.GetComponent<ScrollRect>();
            m_rectScrollView = goScrollView.GetComponent<RectTransform>();

            //对象池   
            m_goItemPool = GetChildGameObject("Panel/ScrollView/Viewport/ItemPool");
            // Kept inactive so that items parked under it by the clear methods stay hidden.
            if (null != m_goItemPool)
            {
                m_goItemPool.SetActive(false);
            }

            //默认不显示大图    
            ShowBigImg(false);

            aniPop = GetComponent<Animation>();
            if (null != aniPop)
            {
                // The clip's length sets how long the history load waits, so the load starts after
                // the entry animation.
                aniEnterClip = aniPop.GetClip("Common_Enter");
            }
        }

        /// <summary>
        /// Escape first closes an open big picture and only otherwise closes the panel.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            if (null != m_goBigImg && m_goBigImg.activeSelf)
            {
                ShowBigImg(false);
            }
            else
            {
                base.OnPressEscape(bPlayClosePopWindowAudio);
            }
        }

        /// <summary>
        /// Frees the images of player items at the start of _itemList. With 25 items and at least
        /// 25 data entries, nMaxItemCount is 200/10 = 20 and nListCount is 5, so indexes 0 to 5
        /// (six items, bound inclusive) are freed. Fewer than 20 items frees nothing.
        /// </summary>
        public void ResetItemDefaultImg()
        {
            if (null == _list || null == _itemList)
            {
                return;
            }
            Debug.LogFormat("start FeedbackView.ResetItemDefaultImg,dataCount:{0}, itemCount:{1}", _list.Count, _itemList.Count);

            /// 数据过滤（Item重用过后，数据可能会对不上）
            if (_list.Count < _itemList.Count)
            {
                return;
            }

            int nMaxItemCount = FeedbackView.C_MAX_MSG_COUNT / 10;
            int nListCount = _itemList.Count - nMaxItemCount;

            if (nListCount < 0)
            {
                return;
            }
            for (int i = 0; i <= nListCount; i++)
            {
                FeedbackMsgInfo msgInfo = _list[i];
                if (null == msgInfo)
                {
                    // A null data entry ends the whole pass, not just that index.
                    return;
                }
                if (!msgInfo.itemType.Equals(FeedbackView.ItemMsgType.System))
                {
                    if (null != msgInfo.m_playerMsgInfo && !string.IsNullOrEmpty(msgInfo.m_playerMsgInfo.localImageFileName))
                    {
                        // The as-cast gives null when item i is a system item, and that entry is
                        // then skipped.
                        FeedbackPlayerMsgItem feedbackPlayerMsgItem = _itemList[i] as FeedbackPlayerMsgItem;
                        if (null != feedbackPlayerMsgItem)
                        {
                            feedbackPlayerMsgItem.FreeItemImg(true);
                        }
                    }
                }
            }
        }

        public int GetAllMsgCount()
        {
            if (null == _list)
            {
                return 0;
            }
            return _list.Count;
        }

        /// <summary>
        /// bShow drives the overlay only when bForceShow is true; the sprite handling below runs
        /// either way. Showing with a null sprite shows the placeholder instead of the image.
        /// Hiding releases the sprite but leaves the image object as it was.
        /// </summary>
        public void ShowBigImg(bool bShow, Sprite sprite = null, bool bForceShow = true)
        {
            if (null == m_goBigImg)
            {
                Debug.LogError("FeedbackView.ShowBigImg m_goBigImg is null");
                return;
            }

            if (bShow != m_goBigImg.activeSelf && bForceShow)
            {
                m_goBigImg.gameObject.SetActive(bShow);
            }
            if (null == m_imgBigImg || null == m_goBigDefaultImg)
            {
                Debug.LogError("FeedbackView.ShowBigImg m_imgBigImg || m_goBigDefaultImg is null");
                return;
            }
            if (bShow)
            {
                bool bHasSprite = (null != sprite);
                //默认图片
                m_goBigDefaultImg.SetActive(!bHasSprite);
                //大图片
                m_imgBigImg.gameObject.SetActive(bHasSprite);
                if (bHasSprite)
                {
                    // A zero size means init found no image, so the current size is kept.
                    if (!v2BigImgSizeDelta.Equals(Vector2.zero))
                    {
                        m_imgBigImg.rectTransform.sizeDelta = v2BigImgSizeDelta;
                    }
                    m_imgBigImg.sprite = sprite;
                    ImageHelper.AdaptImageSize(m_imgBigImg);
                }
            }
            else
            {
                m_imgBigImg.sprite = null;
            }
        }

        private void _initClickEvent()
        {
            //关闭界面
            if (null != m_btnClosePanel)
            {
                m_btnClosePanel.onClick.AddListener(
                    delegate
                    {
                        FadeOut();
                        SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                    }
                );
            }
            //问题类型按钮点击
            if (null != m_btnQuestionType)
            {
                // btn is declared inside the loop, so each listener captures its own button, and
                // the index is looked up at click time.
                for (int i = 0; i < m_btnQuestionType.Length; i++)
                {
                    Button btn = m_btnQuestionType[i];
                    if (null == btn)
                    {
                        continue;
                    }

                    btn.onClick.AddListener(
                        delegate
                        {
                            int nType = GetQuesBtnType(btn);
                            // Clicks are ignored until ShowQuestionTypeText has stored a list long
                            // enough for this button's index.
                            if(null!=m_questionTypeList && nType<m_questionTypeList.Count && nType >=0)
                            {
                                VELLAVO.ApiModel.QuestionTypeInfo typeInfo = m_questionTypeList[nType];
                                if (null != typeInfo)
                                {
                                    dispatcher.Dispatch(RequestQuesList, typeInfo.m_typeId);
                                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                                }
                            }            
                        }
                    );
                }
            }
            //图片按钮
            if (null != m_btnSelectPicture)
            {
                m_btnSelectPicture.onClick.AddListener(
                    delegate
                    {
                        SoundManager.Instance().PlayActionSound("CommonClickBtn");
                        OpenAlbum();
                    }
                );
            }

            //发送按钮
            if (null != m_btnSend && null != m_inputContent)
            {
                m_btnSend.onClick.AddListener(
                    delegate
                    {
                        SoundManager.Instance().PlayActionSound("CommonClickBtn");
                        if (string.IsNullOrEmpty(m_inputContent.text))
                        {
                            // Empty input shows the localized InputNull tip and sends nothing.
                            TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                            config.Content = (VELLAVO.Manager.LocalizationManager.Instance()).GetLocalizationText("InputNull");
                            dispatcher.Dispatch("ShowCommonTip", config);
                            return;
                        }
                        if (m_inputContent.text.Length > C_MAX_TEXT_LENGT_LIMIT)
                        {
                            return;
                        }
                        var playerMsgInfo = new VELLAVO.ApiModel.FeedBackPlayerMsgInfo();
                        playerMsgInfo.m_quesDesc = m_inputContent.text;
                        // The field is cleared once the text has been copied, before the dispatch.
                        m_inputContent.text = "";
                        playerMsgInfo._time = FormatUtil.GetUTCTimestamp().ToString();
                        playerMsgInfo.m_msgType = FeedbackView.PlayerMsgType.Manual;

                        // A picture is attached only while the preview is visible, which
                        // SendImageFeedback arranges after a successful load.
                        if (null != m_imgSelect && m_imgSelect.gameObject.activeSelf)
                        {
                            playerMsgInfo.localImageFileName = _curSendImgLocalCacheName;
                            playerMsgInfo.m_bRefreshImgImmediately = true;                         
                        }
                        dispatcher.Dispatch("QuickGetAnswer", new object[] { playerMsgInfo });
                        // Runs after the file name was copied into playerMsgInfo, so resetting the
                        // preview here does not lose it.
                        _showDefaultImg(true);
                    }
                );
            }         

            //关闭图片按钮
            if (null != m_btnCloseBigImg)
            {
                m_btnCloseBigImg.onClick.AddListener(
                    delegate
                    {
                        SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                        ShowBigImg(false);
                    }
                );
            }

            // In a ScrollRect, a vertical position of 1 is the top and 0 the bottom. The check
            // runs on every scroll change, so each change above 0.6 may load one more older
            // message.
            m_scrollRect.onValueChanged.AddListener((Vector2 value) =>
            {
                if (m_scrollRect.verticalNormalizedPosition > 0.6f)
                {
                    OnScrollRectTop();
                }
            });
        }

        #endregion Init

        #region private method
        void OpenAlbum()
        {
            // Yields a name such as feedback_<milliseconds>.jpg inside the image cache directory.
            string imageSaveName = _generateFeedbackImageSaveName();
            string savePath = FeedbackAsyncImageLoader.imageCachePath;
            // The Android side gets the receiving object's name, the callback method name, pick
            // mode 2, the folder and the file name.
            string[] param = new string[] { gameObject.name, "SendImageFeedback", "2", savePath, imageSaveName };
            AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("takePhoto", param);
        }

        /// <summary>
        /// Reads the full screen into an RGB24 texture, encodes it as JPG and stores it in the
        /// image cache under saveName.
        /// </summary>
        void CaptureByUnity(string saveName)
        {
            Rect re = new Rect(new Vector2(0, 0), new Vector2(Screen.width, Screen.height));
            Texture2D t = new Texture2D((int)re.width, (int)re.height, TextureFormat.RGB24, false);
            t.ReadPixels(re, 0, 0);
            t.Apply();

            byte[] bytes = t.EncodeToJPG();
            SaveImage(saveName, bytes);
        }

        private void SaveImage(string saveName, byte[] bytes)
        {
            // The cache folder is created on demand so the write below has a target.
            if (!Directory.Exists(FeedbackAsyncImageLoader.imageCachePath))
            {
                Directory.CreateDirectory(FeedbackAsyncImageLoader.imageCachePath);
            }
            string savePath = StringBuilderHelper.GetPathString(FeedbackAsyncImageLoader.imageCachePath, saveName);
            if (null != bytes && !string.IsNullOrEmpty(savePath))
            {
                try
                {
                    //保存图片到本地
                    File.WriteAllBytes(savePath, bytes);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    // After a failed write, any partly written file is removed so no broken image
                    // stays in the cache.
                    if (File.Exists(savePath))
                    {
                        File.Delete(savePath);
                    }
                }
            }
        }     
        private string _generateFeedbackImageSaveName()
        {
            return StringBuilderHelper.GetPathString("feedback_", FormatUtil.GetTimeStampMilliseconds().ToString(), ".jpg");
        }
        // pickmode == 2 revice from java, "savePath/saveName"
        void SendImageFeedback(string localImageFileName)
        {
            Debug.LogFormat("FeedbackView.SendImageFeedback,localImageFileName:{0}", localImageFileName);
            if (string.IsNullOrEmpty(localImageFileName))
            {
                Debug.LogError("FeedbackView.SendImageFeedback,localImageFileName is null");
                return;
            }
            if (null == m_imgSelect)
            {
                Debug.LogError("FeedbackView.SendImageFeedback,m_imgSelect is null");
                return;
            }
            FeedbackAsyncImageLoader.ShareInstance().AsyncLoadLocalImage(localImageFileName, m_imgSelect, (Image img, bool ret) =>
            {
                if (ret)
                {
                    // The preview box is reset to 85 by 85 before adapting, so each picture is
                    // fitted into the same box.
                    m_imgSelect.rectTransform.sizeDelta = new Vector2(85, 85);
                    ImageHelper.AdaptImageSize(m_imgSelect);
                    _curSendImgLocalCacheName = localImageFileName;
                    _showDefaultImg(false);
                    FeedbackAsyncImageLoader.ShareInstance().SaveFeedbackImageCacheName(localImageFileName);
                }
            });
        }
        /// <summary>
        /// true shows the placeholder and drops the selected picture and its name; false shows the
        /// preview.
        /// </summary>
        private void _showDefaultImg(bool bShow)
        {
            if (null == m_imgSelect || null == m_imgDefault)
            {
                return;
            }
            m_imgDefault.gameObject.SetActive(bShow);
            m_imgSelect.gameObject.SetActive(!bShow);

            if (bShow)
            {
                m_imgSelect.sprite = null;
                _curSendImgLocalCacheName = string.Empty;
            }
        }

        /// <summary>
        /// Returns the button's index in m_btnQuestionType, or -1 when it is null or not found.
        /// </summary>
        public int GetQuesBtnType(Button btn)
        {
            if (null == m_btnQuestionType || null == btn)
            {
                return -1;
            }
            for (int i = 0; i < m_btnQuestionType.Length; i++)
            {
                Button b = m_btnQuestionType[i];
                if (null == b)
                {
                    continue;
                }
                if (btn.Equals(b))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region 界面逻辑
        /// <summary>
        /// Resets the picture preview and the big picture, requests question types, resets the
        /// feedback count and starts the history load. The history appears only later, once the
        /// coroutine sees the reply.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            _showDefaultImg(true);
            ShowBigImg(false);
            dispatcher.Dispatch(RequestQuesTypeList);
            _reachToBottom();
            StartCoroutine(_asyncLoadHistoryMsg());

            dispatcher.Dispatch(ResetFeedbackCount);
        }

        /// <summary>
        /// If no entry clip was found the wait is zero seconds. If SetHisMsgData is never called,
        /// the loop keeps waiting every frame.
        /// </summary>
        IEnumerator _asyncLoadHistoryMsg()
        {
            float aniDelayTime = (null == aniEnterClip) ? 0f : aniEnterClip.length;
            yield return Yielders.GetWaitForSeconds(aniDelayTime);
            // The flag is cleared before the dispatch, so a reply given during Dispatch itself is
            // not lost.
            _finishReadData = false;

            dispatcher.Dispatch(GetHistoryMsgFromSqlite);
            while (!_finishReadData)
            {
                yield return Yielders.EndOfFrame;
            }
            // Uses the list that SetHisMsgData stored, then scrolls to the newest message.
            ShowHistoryMsg(_list);
            _reachToBottom();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Passes false to the base whatever the argument, so the panel object stays for the
            // next opening. Its items go back to the pools and both lists are emptied.
            base.FadeOut(false);
            _clearSysMsgItemPools();
            _clearPlayerMsgItemPools();
            if (null != _list)
            {
                _list.Clear();
            }
            if (null != _itemList)
            {
                _itemList.Clear();
            }
        }

        public void _reachToBottom()
        {
            if(null == m_scrollRect)
            {
                return;
            }
            // 0 scrolls to the bottom, where the newest messages are.
            m_scrollRect.verticalNormalizedPosition = 0;
        }

        /// <summary>
        /// currentIndex is the _list index of the oldest shown message; each call shows the one
        /// before it at the top. With 12 messages, ShowHistoryMsg leaves currentIndex at 7, so the
        /// calls show entries 6, 5 and so on down to 0 and then stop. Calls are ignored while the
        /// panel animation plays.
        /// </summary>
        private void OnScrollRectTop()
        {
            if (null == _list || currentIndex < 1 || currentIndex > _list.Count || null == aniPop || aniPop.isPlaying)
            {
                return;
            }

            FeedbackMsgInfo info = _list[currentIndex - 1];
            if (null != info)
            {
                // Makes the next Create call insert at the front of _itemList; that call clears
                // the flag again.
                _bReversedStore = true;
                GameObject itemGo = null;
                if (info.itemType == ItemMsgType.MySelf)
                {
                    itemGo = CreatePlayerMsgItem(info.m_playerMsgInfo).gameObject;
                }
                else
                {
                    itemGo = CreateSystemMsgItem(info.m_SysMsgInfo).gameObject;
                }
                // Moves the view to the top of the content, matching its front position in
                // _itemList.
                itemGo.transform.SetAsFirstSibling();
            }
            currentIndex--;
        }

        public void SetHisMsgData(List<FeedbackMsgInfo> list)
        {
            _finishReadData = true;
            _list = list;
        }

        /// <summary>
        /// Five or fewer messages are appended in order. With more, the newest five are added from
        /// newest to oldest, each moved to the top, so they end up oldest first. With 12 messages,
        /// i runs from 11 down to 7 and currentIndex ends at 7. The short branch does not set
        /// currentIndex.
        /// </summary>
        public void ShowHistoryMsg(List<FeedbackMsgInfo> list)
        {
            if (null == list)
            {
                return;
            }

            int maxItemCount = 5;
            if (list.Count <= maxItemCount)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    FeedbackMsgInfo info = list[i];
                    if (null == info)
                    {
                        continue;
                    }

                    if (info.itemType == ItemMsgType.MySelf)
                    {
                        CreatePlayerMsgItem(info.m_playerMsgInfo);
                    }
                    else
                    {
                        CreateSystemMsgItem(info.m_SysMsgInfo);
                    }
                }
            }
            else
            {
                for (int i = list.Count - 1; i >= list.Count - maxItemCount; i--)
                {
                    // Set on every pass because each Create call clears it.
                    _bReversedStore = true;
                    GameObject itemGo = null;
                    FeedbackMsgInfo info = list[i];
                    if (null != info)
                    {
                        if (info.itemType == ItemMsgType.MySelf)
                        {
                            FeedbackPlayerMsgItem item = CreatePlayerMsgItem(info.m_playerMsgInfo);
                            if (null != item)
                            {
                                itemGo = item.gameObject;
                            }
                        }
                        else
                        {
                            FeedbackSystemMsgItem item = CreateSystemMsgItem(info.m_SysMsgInfo);
                            if (null != item)
                            {
                                itemGo = item.gameObject;
                            }
                        }
                        currentIndex = i;
                        itemGo.transform.SetAsFirstSibling();
                    }
                }
            }
        }

        /// <summary>
        /// Takes a free or newly loaded item from the player pool, parents it to the content, fills
        /// it and records it at the front or back of _itemList depending on _bReversedStore.
        /// Returns null when there is no content, info or item, and the flag is then left
        /// unchanged.
        /// </summary>
        public FeedbackPlayerMsgItem CreatePlayerMsgItem(FeedBackPlayerMsgInfo info)
        {
            if (null == m_scrollContent || null == info)
            {
                return null;
            }
            FeedbackPlayerMsgItem item = _getPlayerMsgItem();
            if (null == item)
            {
                return null;
            }
            if(null == _itemList)
            {
                _itemList = new List<object>();
            }
            // SetParent adds the item as the last child, so by default it appears at the bottom.
            item.transform.SetParent(m_scrollContent.transform);           
            item.SetData(info, this);
            if (_bReversedStore)
            {
                _itemList.Insert(0, item);
            }
            else
            {
                _itemList.Add(item);
            }         
            _bReversedStore = false;           
            return item;
        }

        /// <summary>
        /// Works like CreatePlayerMsgItem, using the system-message pool.
        /// </summary>
        public FeedbackSystemMsgItem CreateSystemMsgItem(FeedbackSystemMsgInfo info)
        {
            if (null == m_scrollContent || null == info)
            {
                return null;
            }
            
            FeedbackSystemMsgItem item = _getSystemMsgItem();
            if (null == item)
            {
                return null;
            }
            if (null == _itemList)
            {
                _itemList = new List<object>();
            }
            item.transform.SetParent(m_scrollContent.transform);
            item.SetData(info, this);

            if (_bReversedStore)
            {
                _itemList.Insert(0, item);
            }
            else
            {
                _itemList.Add(item);
            }              
            _bReversedStore = false;           
            return item;
        }
        /// <summary>
        /// The keys are copied first because the dictionary changes inside the loop. Every item has
        /// its image freed; the first three in enumeration order are parked inactive and marked
        /// free, and the rest are destroyed. With 8 items, 3 are kept and 5 destroyed.
        /// </summary>
        private void _clearPlayerMsgItemPools()
        {
            if (null == m_playerMsgItemList || m_playerMsgItemList.Count <= 0 || null == m_goItemPool)
            {
                return;
            }
            List<FeedbackPlayerMsgItem> list = new List<FeedbackPlayerMsgItem>(m_playerMsgItemList.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                FeedbackPlayerMsgItem item = list[i];
                if (null == item)
                {
                    continue;
                }
                item.FreeItemImg();

                if (i >= 3)//保留3个
                {
                    GameObject.DestroyImmediate(item.gameObject);
                    m_playerMsgItemList.Remove(item);
                }
                else
                {
                    item.transform.SetParent(m_goItemPool.transform);
                    item.gameObject.SetActive(false);
                    m_playerMsgItemList[item] = false;
                }
            }
        }
        /// <summary>
        /// Works like the player version but frees no images.
        /// </summary>
        private void _clearSysMsgItemPools()
        {
            if (null == m_sysMsgItemList || m_sysMsgItemList.Count <= 0 || null == m_goItemPool)
            {
                return;
            }
            List<FeedbackSystemMsgItem> list = new List<FeedbackSystemMsgItem>(m_sysMsgItemList.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                FeedbackSystemMsgItem item = list[i];
                if (null == item)
                {
                    continue;
                }

                if (i >= 3)//保留3个
                {
                    GameObject.DestroyImmediate(item.gameObject);
                    m_sysMsgItemList.Remove(item);
                }
                else
                {
                    item.transform.SetParent(m_goItemPool.transform);
                    item.gameObject.SetActive(false);
                    m_sysMsgItemList[item] = false;
                }
            }
        }
        /// <summary>
        /// Returns the first parked item and marks it in use, or else loads a new SystemMsg item
        /// and records it as in use. The value is changed only right before returning, so the
        /// enumerator is never advanced after the change. Returns null if loading fails.
        /// </summary>
        private FeedbackSystemMsgItem _getSystemMsgItem()
        {
            if (null == m_sysMsgItemList)
            {
                return null;
            }
            var iter = m_sysMsgItemList.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value == false)
                {
                    FeedbackSystemMsgItem item = iter.Current.Key;
                    m_sysMsgItemList[item] = true;
                    return item;
                }
            }
            FeedbackSystemMsgItem t = LoadChildWindowSync<FeedbackSystemMsgItem>("SystemMsg");
            if (null == t)
            {
                return null;
            }
            m_sysMsgItemList.Add(t, true);
            return t;
        }
        /// <summary>
        /// Works like _getSystemMsgItem, using the PlayerMsg prefab and the player pool.
        /// </summary>
        private FeedbackPlayerMsgItem _getPlayerMsgItem()
        {
            if (null == m_playerMsgItemList)
            {
                return null;
            }
            var iter = m_playerMsgItemList.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value == false)
                {
                    FeedbackPlayerMsgItem item = iter.Current.Key;
                    m_playerMsgItemList[item] = true;
                    return item;
                }
            }
            FeedbackPlayerMsgItem t = LoadChildWindowSync<FeedbackPlayerMsgItem>("PlayerMsg");
            if (null == t)
            {
                return null;
            }
            m_playerMsgItemList.Add(t, true);
            return t;
        }
        /// <summary>
        /// Shows a new system message at the bottom and adds its data to _list, so OnScrollRectTop
        /// indexes and ResetItemDefaultImg see it.
        /// </summary>
        public FeedbackSystemMsgItem ShowSeverMsg(FeedbackSystemMsgInfo info)
        {
            if(null == info)
            {
                return null;
            }
            FeedbackSystemMsgItem result = CreateSystemMsgItem(info);
            _reachToBottom();
            if(null != _list)
            {
                FeedbackMsgInfo fMsgInfo = new FeedbackMsgInfo();
                fMsgInfo.m_SysMsgInfo = info;
                _list.Add(fMsgInfo);
            }
            return result;
        }

        /// <summary>
        /// Works like ShowSeverMsg, for the player's own message.
        /// </summary>
        public FeedbackPlayerMsgItem ShowPlayerMsg(FeedBackPlayerMsgInfo info)
        {
            if (null == info)
            {
                return null;
            }
            FeedbackPlayerMsgItem result = CreatePlayerMsgItem(info);
            _reachToBottom();

            if (null != _list)
            {
                FeedbackMsgInfo fMsgInfo = new FeedbackMsgInfo();
                fMsgInfo.m_playerMsgInfo = info;
                _list.Add(fMsgInfo);
            }
            return result;
        }

        /// <summary>
        /// A list shorter than the number of texts is ignored and leaves the stored list as it was.
        /// For example, 4 texts and 3 types change nothing. Otherwise text i gets type i's content,
        /// and any extra types have no button.
        /// </summary>
        public void ShowQuestionTypeText(List<VELLAVO.ApiModel.QuestionTypeInfo> list)
        {
            if(null == list || list.Count == 0 || m_btnQuestionTypeText == null || list.Count < m_btnQuestionTypeText.Length)
            {
                return;
            }
            m_questionTypeList = list;
            for(int i = 0; i< m_btnQuestionTypeText.Length; i++)
            {
                VELLAVO.ApiModel.QuestionTypeInfo info = list[i];
                Text txt = m_btnQuestionTypeText[i];
                if (null != info && null != txt)
                {
                    txt.text = info.m_content;
                }
            }
        }
        #endregion
    }
}
