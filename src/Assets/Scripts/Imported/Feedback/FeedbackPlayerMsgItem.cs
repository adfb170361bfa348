/*
 * Shows one feedback message sent by the player, with its question text, send time, the player's
 * avatar, an optional attached picture, and a retry button when sending failed. SetData stores the
 * message and the owning FeedbackView, looks up child widgets by path, wires click handlers and
 * then refreshes the view. The handlers and the refresh both depend on those fields being set
 * first. The picture starts as a placeholder and is loaded from a local file or from the message
 * URL, either at once, on RefreshUploadSprite, or when tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Common;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class FeedbackPlayerMsgItem : UIView
    {
        public GameObject m_goLoading;
        public GameObject m_goUploadPicture;
        public Text m_textQues;
        public Text m_textAnswer;
        public Text m_textTime;
        public Image m_imgUpload;
        public Image m_imgDefault;
        public Button m_btnSendFailed;
        public BaseImage m_imgHead;
        /// <summary>
        /// Base size of the uploaded picture. It is read from the layout once, while still zero,
        /// and reapplied before each ImageHelper.AdaptImageSize call so that every adaptation
        /// starts from the same size rather than from the previous result.
        /// </summary>
        public Vector2 m_v2UploadImgSize = Vector2.zero;

        FeedBackPlayerMsgInfo m_info;
        FeedbackView m_feedbackView;
        /// <summary>
        /// Order matters: _initView fills the widget fields that _initClickEvent and _refreshView
        /// read, and m_info must be stored before either of them runs.
        /// </summary>
        public void SetData(FeedBackPlayerMsgInfo info,FeedbackView mainView)
        {
            m_info = info;
            m_feedbackView = mainView;
            _initView();
            _initClickEvent();
            _refreshView();
            base.Show();
        }

        /// <summary>
        /// Each lookup may return null, which is why the code below tests these fields before using
        /// them.
        /// </summary>
        void _initView()
        {
            m_goLoading = GetChildGameObject("Content/SendLoading/Loading");
            m_goUploadPicture = GetChildGameObject("Content/Image_Bg/UploadPicture");
            m_btnSendFailed = GetChildUIButton("Content/SendLoading/Button_SendFailed");
            m_textQues = GetChildUIText("Content/Image_Bg/Text_Ques");
            m_imgUpload = GetChildUIImage("Content/Image_Bg/UploadPicture/Image_Upload");
            if(null != m_imgUpload&& m_v2UploadImgSize.Equals(Vector2.zero))
            {                
                m_v2UploadImgSize = m_imgUpload.rectTransform.sizeDelta;
            }
            m_textTime = GetChildUIText("Point/Text_Time");
            m_imgHead = GetChildUIBaseImage("Point/Image_Head");
            m_imgDefault = GetChildUIImage("Content/Image_Bg/UploadPicture/Image_Default");
        }

        void _initClickEvent()
        {
            if(null == m_info)
            {
                return;
            }
            if(null != m_btnSendFailed)
            {
                // On retry the message is marked as sent ("1"), and DBManager receives the
                // previous _time together with the serialized message and a fresh UTC timestamp.
                // Only after that call is _time overwritten with the new timestamp. The shown time
                // is then updated, and QuickGetAnswer is dispatched with this item so the answer
                // can be tied back to it.
                EventTriggerListener.Get(m_btnSendFailed.gameObject).onClick = (go) =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    m_info.m_bSendSuccess = "1";
                    string strCurrTime = FormatUtil.GetUTCTimestamp().ToString();
                    DBManager.Instance().SetFeedBackMsgState(m_info._time,MiniJSON.Json.Serialize(m_info.ToDictionary()),strCurrTime);
                    m_info._time = strCurrTime;
                    if(null != m_textTime)
                    {                        
                        m_textTime.text = FormatUtil.FormatTimestampToMDHM(m_info._time);
                    }
                    dispatcher.Dispatch("QuickGetAnswer",new object[]{ m_info, this});
                };
            }
            if(null != m_imgUpload)
            {
                // The listener sits on the picture container, not on the image itself. If the real
                // image is already visible, its sprite opens at once. Otherwise the large view
                // opens empty, the picture is loaded, and on success the view is shown again with
                // the loaded sprite and bForceShow set to false.
                EventTriggerListener.Get(m_goUploadPicture).onClick = (go) =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_imgUpload.gameObject.activeSelf)
                    {
                        _showBigImg(m_imgUpload.sprite, true);
                    }
                    else
                    {
                        _showBigImg(null, true);
                        _updateUploadImg(() => {
                            _showBigImg(m_imgUpload.sprite, false);
                        });
                    }
                };
            }
        }

        void _showBigImg(Sprite sprite,bool bForceShow = true)
        {
            if (null != m_feedbackView)
            {
                m_feedbackView.ShowBigImg(true, sprite, bForceShow);
            }
        }

        /// <summary>
        /// Returns the picture area to its placeholder state and clears the sprite. With
        /// clearImgCache it also removes the local-file entry from FeedbackAsyncImageLoader's cache
        /// and schedules an asset unload.
        /// </summary>
        public void FreeItemImg(bool clearImgCache = false)
        {
            _showUploadImg(true,false);
            if (null == m_imgUpload)
            {
                return;
            }
            m_imgUpload.sprite = null;
            if (clearImgCache)
            {
                FeedbackAsyncImageLoader.ShareInstance().RemoveSpriteFromLocalCache(m_info.localImageFileName);
                StartCoroutine(delayUnloadAsset());              
            }
        }

        /// <summary>
        /// Waits half a second, then calls Resources.UnloadUnusedAssets.
        /// </summary>
        public IEnumerator delayUnloadAsset()
        {
            yield return Yielders.GetWaitForSeconds(0.5f);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Loads the picture later for items whose message did not request an immediate load. It
        /// does nothing when the real image is already visible or was not found.
        /// </summary>
        public void RefreshUploadSprite()
        {
            if (null == m_imgUpload)
            {
                return;
            }
            if (m_imgUpload.gameObject.activeSelf)
            {
                return;
            }
            _updateUploadImg();
        }

        /// <summary>
        /// Inserts a newline every nLineMaxLen characters: 43, or 21 for Chinese (43 / 2 with
        /// integer division). After each insertion the index moves by 1 and then by nLineMaxLen +
        /// 1, so every line after the first holds one more character. Example with 100 characters,
        /// not Chinese: breaks go in at 43 and 88, the next candidate 133 passes the length of 102,
        /// so the lines hold 43, 44 and 13 characters.
        /// </summary>
        public string _changeLine(string content)
        {            
            int nLineMaxLen = 43;
            if (ConfigManager.Instance()._localization == LocalizationManager.LocalizationType.Chinese)
            {
                nLineMaxLen /= 2;
            } 
            if (content.Length > nLineMaxLen)
            {
                int nPosIdx = nLineMaxLen;
                while (nPosIdx < content.Length)
                {
                    content = content.Insert(nPosIdx, "\n");
                    nPosIdx += 1;
                    nPosIdx += nLineMaxLen + 1;
                }
            }
            return content;
        }

        void _refreshView()
        {
            if (null == m_info)
            {
                return;
            }

            // "1" means sent, which hides the retry button; any other value shows it.
            if(m_info.m_bSendSuccess == "1")
            {
                ShowLoading(false,true);
            }
            else
            {
                ShowLoading(true,false);
            }

            if (null != m_textTime)
            {
                m_textTime.text = FormatUtil.FormatTimestampToMDHM(m_info._time);
            }

            if(null != m_textQues)
            {
                m_textQues.text = _changeLine(m_info.m_quesDesc);
            }
 
            _updateHeadImg();
            _initUploadImg();
        }

        /// <summary>
        /// 初始化上传图片
        /// </summary>
        void _initUploadImg()
        {
            if (null == m_info)
            {
                return;
            }
            // A non-empty local file name is what marks a message as having a picture, and the
            // area then shows the placeholder. The real image loads here only when
            // m_bRefreshImgImmediately is set; otherwise it loads through RefreshUploadSprite or a
            // tap.
            bool bHasImg = !string.IsNullOrEmpty(m_info.localImageFileName);          
            _showUploadImg(bHasImg,false);
            if (!bHasImg)
            {
                return;
            }
            if (m_info.m_bRefreshImgImmediately)
            {
                _updateUploadImg();
            }
            
        }

        /// <summary>
        /// bHasImg shows or hides the whole picture area. Inside it, bShow switches between the
        /// placeholder and the real image so that exactly one of them is active. Showing the real
        /// image restores the base size before it is adapted.
        /// </summary>
        void _showUploadImg(bool bHasImg,bool bShow = false)
        {
            if(null == m_goUploadPicture)
            {
                Debug.LogError("FeedbackPlayerMsgItem._showUploadImg m_goUploadPicture is null");
                return;
            }
            if (!m_goUploadPicture.activeSelf.Equals(bHasImg))
            {
                m_goUploadPicture.SetActive(bHasImg);
            }          
            if (bHasImg)
            {
                if (null == m_imgUpload || null == m_imgDefault)
                {
                    Debug.LogError("FeedbackPlayerMsgItem._showUploadImg m_imgUpload || m_imgDefault is null");
                    return;
                }
                m_imgDefault.gameObject.SetActive(!bShow);               
                m_imgUpload.gameObject.SetActive(bShow);
                if (bShow)
                {
                    m_imgUpload.rectTransform.sizeDelta = m_v2UploadImgSize;
                    ImageHelper.AdaptImageSize(m_imgUpload);
                }
            }
            
        }

        /// <summary>
        /// If the cache loader reports that the file must come from the network, the picture is
        /// downloaded from m_url. Otherwise the local file is loaded, and if that fails the picture
        /// is downloaded from m_url instead, unless the URL is empty. Every successful path shows
        /// the real image and then runs finishCallback. On failure the placeholder stays and the
        /// callback does not run.
        /// </summary>
        void _updateUploadImg(System.Action finishCallback = null)
        {
            if (null == m_imgDefault || null == m_imgUpload)
            {
                return;
            }
            if (FeedbackAsyncImageLoader.ShareInstance().bNeedGetTextureFromNetwork(m_info.localImageFileName))
            {
                LocalImageLoader.GetInstance().LoadImageTexture(m_imgUpload, m_info.m_url, EM_LocalLoaderType.FeedBackImg, (img, ret) =>
                {
                    if (ret)
                    {
                        _showUploadImg(true, true);
                        if (null != finishCallback)
                        {
                            finishCallback();
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("FeedbackPlayerMsgItem._updateUploaImg,getUploadImg failed,url is {0}!", m_info.m_url);
                    }
                });               
            }
            else
            {
                FeedbackAsyncImageLoader.ShareInstance().AsyncLoadLocalImage(m_info.localImageFileName, m_imgUpload, (img, ret) =>
                {
                    //如果图片不存在则表示需要重新下载图片
                    if (!ret)
                    {
                        Debug.LogFormat("FeedbackPlayerMsgItem._updateUploadImg,texture is null,star load url !{0}",m_info.m_url);
                        if (string.IsNullOrEmpty(m_info.m_url))
                        {
                            Debug.LogError("FeedbackPlayerMsgItem._updateUploadImg,url is null!");
                            return;
                        }
                        LocalImageLoader.GetInstance().LoadImageTexture(m_imgUpload, m_info.m_url, EM_LocalLoaderType.FeedBackImg, (img2, ret2) =>
                        {
                            if (ret2)
                            {
                                _showUploadImg(true, true);
                                if (null != finishCallback)
                                {
                                    finishCallback();
                                }
                            }
                        });
                        return;
                    }
                    _showUploadImg(true, true);
                    if (null != finishCallback)
                    {
                        finishCallback();
                    }
                });
            }
            
        }

        /// <summary>
        /// Loads the current user's avatar from UserInfoManager. If that fails and a sex value is
        /// present, "0" selects the female default portrait and any other value the male one.
        /// </summary>
        void _updateHeadImg()
        {
            if(null == m_imgHead)
            {
                return ;
            }
           
            UserBaseInfo info = UserInfoManager.Instance()._selfBaseInfo;
            if (info == null)
            {
                return;
            }
            LocalImageLoader.GetInstance().LoadImageTexture(m_imgHead, info._headUrl, EM_LocalLoaderType.HeadImg, (img, ret) =>
            {
                //默认头像
                if (!ret && !string.IsNullOrEmpty(info._sex))
                {
                    string strDefaultPortrait = info._sex.Equals("0") ? "Head_default_female" : "Head_default_male";
                    img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(strDefaultPortrait);
                }
            });
        }

        /// <summary>
        /// m_goLoading is deactivated on every call, whatever the arguments. The retry button is
        /// shown only when bShow is true and isLoading is false, which is what _refreshView passes
        /// for unsent messages.
        /// </summary>
        public void ShowLoading(bool bShow,bool isLoading = true)
        {
            if(null == m_goLoading || null == m_btnSendFailed)
            {
                return;
            }
            m_goLoading.SetActive(false);
           m_btnSendFailed.gameObject.SetActive(bShow && !isLoading);
           
        }

    }
}
