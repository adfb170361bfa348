/*
 * Shows one system message in the feedback chat: a timestamp, then either a list of tappable
 * suggested questions or reply texts with attached pictures. SetData stores the message and the
 * owning FeedbackView, caches child widgets by path, and then builds the content according to
 * m_msgType. Rows are copies of template widgets kept in pools, and each rebuild frees and hides
 * all copies before reusing them ahead of creating new ones. Tapping a question or the help entry
 * dispatches QuickGetAnswer with a newly built player message, and tapping a reply picture opens
 * FeedbackView's large-image view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Common;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class FeedbackSystemMsgItem : UIView
    {
        public GameObject m_goQuesList;
        public GameObject m_goAnswer;
        public GameObject m_goAnswerHelp;
        public Text m_textQuesTitle;
        public Text m_textQues;
        public Text m_textAnswer;
        public GameObject m_goReplyPicture;
        public Image m_imgReplyPicture;
        /// <summary>
        /// Base size of the reply picture template, captured in _initView and reapplied to each
        /// copy once its texture has loaded.
        /// </summary>
        public Vector2 m_v2ReplyPictureSize;
        public Text m_textTime;

        /// <summary>
        /// Pools of cloned rows: each key is a clone, and its value is true while that clone is in
        /// use in the current layout.
        /// </summary>
        Dictionary<Text, bool> dicQuesList = new Dictionary<Text, bool>();
        Dictionary<Text, bool> dicReplyText = new Dictionary<Text, bool>();
        Dictionary<GameObject, bool> dicReplyImgObj = new Dictionary<GameObject, bool>();
        Dictionary<Image, bool> dicReplyImg = new Dictionary<Image, bool>();
        FeedbackSystemMsgInfo m_info;
        FeedbackView m_feedbackView;
        public void SetData(FeedbackSystemMsgInfo info, FeedbackView mainView)
        {
            m_info = info;
            m_feedbackView = mainView;
           
            _initView();
            _refreshView();
            this.gameObject.SetActive(true);
        }
        /// <summary>
        /// The templates are hidden at once so that only their copies appear, and the picture
        /// template's size is read here before any copy is resized.
        /// </summary>
        void _initView()
        {
            m_textTime = GetChildUIText("Point/Text_Time");
            m_goQuesList = GetChildGameObject("QuesList");
            m_textQuesTitle = GetChildUIText("QuesList/Text_QuesTitle");
            m_textQues = GetChildUIText("QuesList/QuesDesc/Text_Ques");
            m_goAnswer = GetChildGameObject("Answer");
            m_textAnswer = GetChildUIText("Answer/Text_Answer");
            if (null != m_textAnswer)
            {
                m_textAnswer.gameObject.SetActive(false);
            }
            m_goReplyPicture = GetChildGameObject("Answer/ReplyPicture");
            if (null != m_goReplyPicture)
            {
                m_goReplyPicture.SetActive(false);
            }
            m_imgReplyPicture = GetChildUIImage("Answer/ReplyPicture/Image_Reply");
            if(null != m_imgReplyPicture)
            {
                m_imgReplyPicture.gameObject.SetActive(false);
                m_v2ReplyPictureSize = m_imgReplyPicture.rectTransform.sizeDelta;
            }
            m_goAnswerHelp = GetChildGameObject("Answer/Text_Help");
        }

        void _refreshView()
        {
            if (m_info == null)
            {
                return;
            }

            if (null != m_textTime)
            {
                m_textTime.text = FormatUtil.FormatTimestampToMDHM(m_info._time);
            }           

            // Types "0" and "3" show the replies without the help entry, and "2" shows the
            // question list; every other type shows the replies together with the help entry.
            if (m_info.m_msgType.Equals("0") || m_info.m_msgType.Equals("3"))
            {
                _showQuestionList(false);
                if(null != m_textAnswer)
                {
                    _showContent();
                }
            }
            else if(m_info.m_msgType == "2")
            {
                if(null != m_textQuesTitle)
                {
                    m_textQuesTitle.text = m_info.m_title;
                }

                // The question pool is freed first. Each entry of m_queslist then gets a copy of
                // the question template under the same parent, appended in the dictionary's
                // enumeration order. A tap builds a type "1" player message whose text is the
                // tapped question and whose id _getQuesId finds again from that text.
                _clearObjectItem(ref dicQuesList);
                if(null != m_textQues && null != m_info.m_queslist)
                {
                    List<string> listKeys = new List<string>(m_info.m_queslist.Keys);
                    for(int i = 0;i<listKeys.Count;i++)
                    {
                        Text textQues = _getObjectItem(m_textQues,ref dicQuesList);
                        if (null == textQues)
                        {
                            continue;
                        }
                        _setParent(textQues.transform,m_textQues.transform.parent);
                        textQues.transform.SetAsLastSibling();
                        textQues.text = m_info.m_queslist[listKeys[i]];

                        EventTriggerListener.Get(textQues.gameObject).onClick = (go) =>
                        {
                            SoundManager.Instance().PlayActionSound("CommonClickBtn");
                            string strQuesId = _getQuesId(textQues.text);
                            FeedBackPlayerMsgInfo question = new FeedBackPlayerMsgInfo();
                            question.m_quesDesc = textQues.text;
                            // The current UTC time is stamped only when the new object has no time
                            // yet.
                            if (string.IsNullOrEmpty(question._time))
                            {
                                question._time = FormatUtil.GetUTCTimestamp().ToString();
                            }
                            question.m_msgType = "1";
                            question.m_quesId = strQuesId;
                            dispatcher.Dispatch("QuickGetAnswer",new object[]{question});
                        };
                    }                  
                }
                _showQuestionList(true);               
            }
            else
            {                
                _showQuestionList(false,true);               
                _showContent();
            }
        }

        void _showContent()
        {
            if (null == m_info || null == m_info.replyInfoList)
            {
                return;
            }
            // All three pools are freed before the rebuild. Each reply gets a text copy formatted
            // by FormatContent and placed by the help entry's sibling index, so that it ends up
            // ahead of the help entry. If a text copy or picture container cannot be obtained, the
            // rest of that reply is skipped.
            _clearObjectItem(ref dicReplyText);
            _clearObjectItem(ref dicReplyImgObj);
            _clearObjectItem(ref dicReplyImg);
            for(int i = 0;i < m_info.replyInfoList.Count;i++)
            {
                FeedbackSystemReplyInfo replyInfo = m_info.replyInfoList[i];
                Text textAnswer = _getObjectItem(m_textAnswer, ref dicReplyText);
                if (null == textAnswer)
                {
                    continue;
                }
                _setParent(textAnswer.transform,m_textAnswer.transform.parent);
                textAnswer.transform.SetSiblingIndex(m_goAnswerHelp.transform.GetSiblingIndex() - 1);
                textAnswer.text = FormatContent(replyInfo.m_content);
                if (replyInfo.m_replyPicUrlList != null && replyInfo.m_replyPicUrlList.Count > 0)
                {                    
                    // A reply with picture URLs gets one container copy, which holds one image
                    // copy per URL.
                    GameObject goReplyImageContent = _getObjectItem(m_goReplyPicture,ref dicReplyImgObj);
                    
                    if (goReplyImageContent == null)
                    {
                        continue;
                    }
                    _setParent(goReplyImageContent.transform,m_goReplyPicture.transform.parent);
                    goReplyImageContent.transform.SetSiblingIndex(m_goAnswerHelp.transform.GetSiblingIndex() - 1);                   
                    for (int j = 0; j < replyInfo.m_replyPicUrlList.Count; j++)
                    {
                        string strReplyImageUrl = replyInfo.m_replyPicUrlList[j];
                        Image imgReplyPicture = _getObjectItem(m_imgReplyPicture,ref dicReplyImg);                        
                        if (null == imgReplyPicture)
                        {
                            continue;
                        }
                        _setParent(imgReplyPicture.transform, goReplyImageContent.transform);
                        imgReplyPicture.transform.SetAsLastSibling();
                        // Each load callback sets the container's visibility from its own result,
                        // so with several pictures the load that reports last decides whether the
                        // container is shown. A successful load also restores the template's base
                        // size.
                        LocalImageLoader.GetInstance().LoadImageTexture(imgReplyPicture, strReplyImageUrl, EM_LocalLoaderType.FeedBackImg, (img, ret) =>
                        {
                            if (ret)
                            { 
                                imgReplyPicture.rectTransform.sizeDelta = m_v2ReplyPictureSize;
                            }
                            goReplyImageContent.SetActive(ret);
                        });

                        EventTriggerListener.Get(imgReplyPicture.gameObject).onClick = (go) =>
                        {
                            SoundManager.Instance().PlayActionSound("CommonClickBtn");
                            if (null != m_feedbackView)
                            {
                                 m_feedbackView.ShowBigImg(true, imgReplyPicture.sprite);
                            }
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Wraps text at about 80 characters. The content is split on single spaces, and each word
        /// is appended followed by a space while the count grows by its length plus one. Once the
        /// count passes 80, a newline follows that word and the count starts again. Example: with
        /// nine-letter words the count reaches 80 after eight words and 90 after the ninth, so the
        /// newline goes after the ninth word.
        /// </summary>
        string FormatContent(string content)
        {
            string[] arry = content.Split(new char[]{' '});
            int nCurrentLen = 0;
            StringBuilder builder = new StringBuilder();
            for(int i = 0;i<arry.Length;i++)
            {
                builder.Append(arry[i]);
                builder.Append(" ");
                nCurrentLen += arry[i].Length + 1;
                if (nCurrentLen > 80)
                {
                    nCurrentLen = 0;
                    builder.Append("\n");          
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Takes the first free pooled clone it finds, marks it used and shows it. If none is free,
        /// it instantiates a copy of creatItem, shows it and adds it to the pool as used. It
        /// returns null, and callers skip that row, when m_textAnswer was not found or
        /// instantiation gives null. A null pool is replaced through the ref parameter.
        /// </summary>
        T _getObjectItem<T>(T creatItem,ref Dictionary<T,bool> dict) where T:UnityEngine.Object
        {
            if(null == dict)
            {
                dict = new Dictionary<T, bool>();                
            }

            Dictionary<T, bool>.Enumerator it = dict.GetEnumerator();
            while(it.MoveNext())
            {
                if (!it.Current.Value)
                {
                    T retObj = it.Current.Key;
                    dict[retObj] = true;                   
                    _showObj(retObj,true);
                    return retObj;
                }
            }
            if (null == m_textAnswer)
            {
                return default(T);
            }
            T newObj = GameObject.Instantiate(creatItem);
            if (null == newObj)
            {
                return default(T);
            }
            _showObj(newObj, true);
            dict.Add(newObj,true);
            return newObj;
        }

        /// <summary>
        /// Marks every clone as free and hides it without destroying it, so the next rebuild can
        /// reuse it. Clones beyond what the new data needs stay hidden.
        /// </summary>
        void _clearObjectItem<T>(ref Dictionary<T, bool> dict) where T : UnityEngine.Object
        {
            if(null == dict)
            {
                return ;
            }
            List<T> listKeys = new List<T>(dict.Keys);
            for(int i = 0;i<listKeys.Count;i++)
            {
                T obj = listKeys[i];
                dict[obj] = false;
                _showObj(obj,false);
            }
        }

        /// <summary>
        /// Chooses the toggle by runtime type: Text and Image toggle their GameObject, and a
        /// GameObject toggles itself. Any other type is left unchanged.
        /// </summary>
        void _showObj<T>(T item,bool bShow)
        {
            Text txtObj = item as Text;
            if (null != txtObj)
            {
                txtObj.gameObject.SetActive(bShow);
                return;
            }
            Image imgObj = item as Image;
            if(null != imgObj)
            {
                imgObj.gameObject.SetActive(bShow);
                return;
            }
            GameObject goObj = item as GameObject;
            if(null != goObj)
            {
                goObj.SetActive(bShow);
                return;
            }           
        }

        /// <summary>
        /// After reparenting, the local position, rotation and scale are reset to identity, so each
        /// clone lines up with the layout whatever the world position it kept.
        /// </summary>
        void _setParent(Transform tfItem,Transform tfParent)
        {
            if(null == tfParent||null == tfItem)
            {
                return ;
            }
            tfItem.SetParent(tfParent);
            tfItem.localPosition = Vector3.zero;
            tfItem.localEulerAngles = Vector3.zero;
            tfItem.localScale = Vector3.one;
        }

        /// <summary>
        /// Breaks lines every 43 characters, or 21 for Chinese. The index advances by nLineMaxLen +
        /// 1 per break, so every line holds nLineMaxLen characters. Example with 100 characters:
        /// breaks go in at 43 and 87, giving lines of 43, 43 and 14.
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
                    nPosIdx += nLineMaxLen + 1;
                }
            }
            return content;
        }

        /// <summary>
        /// Shows either the question list or the answer block, never both, and shows the help entry
        /// only when bShowHelp is set. Tapping help sends the message's m_quesDesc as a type "0"
        /// player message flagged as a manual question.
        /// </summary>
        void _showQuestionList(bool bShow,bool bShowHelp = false)
        {
            if(null == m_goQuesList || null == m_goAnswer || null == m_goAnswerHelp)
            {
                return;
            }
            m_goQuesList.SetActive(bShow);
            m_goAnswer.SetActive(!bShow);
            m_goAnswerHelp.SetActive(bShowHelp);            
            if(bShowHelp)
            {
                EventTriggerListener.Get(m_goAnswerHelp).onClick = (go) =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    FeedBackPlayerMsgInfo question = new FeedBackPlayerMsgInfo();
                    question.m_quesDesc = m_info.m_quesDesc;
                    if (string.IsNullOrEmpty(question._time))
                    {
                        question._time = FormatUtil.GetUTCTimestamp().ToString();
                    }
                    question.m_msgType = "0";
                    question.m_bQuickManualQues = true;
                    dispatcher.Dispatch("QuickGetAnswer", new object[] { question });
                };
            }
        }

        /// <summary>
        /// Looks up the key in m_queslist from a question's text. With duplicate texts the first
        /// key enumerated is returned, and no match or missing data gives an empty string.
        /// </summary>
        string _getQuesId(string content)
        {
            if(string.IsNullOrEmpty(content) || null == m_info || null == m_info.m_queslist)
            {
                return "";
            }
            Dictionary<string, string>.Enumerator it = m_info.m_queslist.GetEnumerator();
            while(it.MoveNext())
            {
                KeyValuePair<string, string> cur = it.Current;
                if (cur.Value.Equals(content))
                {
                    return cur.Key;
                }
            }
            return "";
        }
    }
}
