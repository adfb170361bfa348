/*
 * Connects the feedback view to the server and to the local message store. View events trigger
 * requests for question categories and common questions. A player message is shown first, has its
 * image uploaded if needed, is then sent, and finally has its outcome saved. Support replies
 * pushed from the server are shown while the view is open, and the view also loads history and
 * resets the unread count through this class.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 客服反馈：问题分类、常见问题与解答、玩家留言(可带图片)、客服回复；聊天记录存本地数据库
    public class FeedbackMediator : NetworkMediator
    {
        [Inject]
        public FeedbackView m_view { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            m_view._init();
        }

        /// <summary>
        /// The same method adds or removes all six handlers depending on toAdd, so any handler
        /// added here is registered and unregistered together.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, FeedbackView.RequestQuesTypeList, _requestQuesTypeList);
            dispatcher.UpdateListener(toAdd, FeedbackView.RequestQuesList, _requestQuesList);
            dispatcher.UpdateListener(toAdd, FeedbackView.GetHistoryMsgFromSqlite, _getHistoryMsg);
            dispatcher.UpdateListener(toAdd, FeedbackView.ResetFeedbackCount, _resetFeedbackCount);
            dispatcher.UpdateListener(toAdd, FeedbackEvent.PlayerFeedback, _onPlayerFeedback);
            dispatcher.UpdateListener(toAdd, FeedbackEvent.FeedbackReply, _onFeedbackReply);
        }

        private void _requestQuesTypeList()
        {
            IWWWPackage request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("feedback")
                .ApiName("get_question_type")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new QuestionTypeList())
                .Build();

            WWWApiCall(request, (IWWWPackage apiResponse) =>
            {
                // A transport failure or a non-success result code only logs an error; the view
                // keeps whatever categories it was already showing.
                if (!apiResponse.ApiCallSuccess() || !apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("FeedbackMediator._requestQuesTypeList failed! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                QuestionTypeList response = apiResponse._apiResponse as QuestionTypeList;
                if (null != response)
                {
                    m_view.ShowQuestionTypeText(response.m_list);
                }
            });
        }

        // 某一分类的常见问题，以客服消息(问题列表)显示
        private void _requestQuesList(IEvent evt)
        {
            if (null == evt || null == evt.data)
            {
                return;
            }
            QuestionTypeInfo param = new QuestionTypeInfo();
            // The category id is whatever the event carries, converted to a string; for example,
            // an int 3 becomes "3".
            param.m_typeId = evt.data.ToString();
            IWWWPackage request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("feedback")
                .ApiName("get_question_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new FeedbackSystemMsgInfo())
                .Build();

            // The loading indicator is shown before the call and hidden first thing in the
            // callback, so it also goes away when the request fails.
            m_view.ShowDataLoading(false);
            WWWApiCall(request, (IWWWPackage apiResponse) =>
            {
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess() || !apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("FeedbackMediator._requestQuesList failed! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                FeedbackSystemMsgInfo info = apiResponse._apiResponse as FeedbackSystemMsgInfo;
                if (null != info)
                {
                    m_view.ShowSeverMsg(info);
                }
            });
        }

        /// <summary>
        /// The full history is loaded from the local store each time this is requested.
        /// </summary>
        private void _getHistoryMsg()
        {
            m_view.SetHisMsgData(DBManager.Instance().GetFeedBackAll());
        }

        private void _resetFeedbackCount()
        {
            UserInfoManager.Instance().ResetFeedbackCount();
        }

        // QuickGetAnswer: {玩家消息, 重发时的消息Item}；新消息先显示，(上传图片后)发出，有了结果再存库
        private void _onPlayerFeedback(IEvent evt)
        {
            // data[0] must be the message; a missing or wrongly typed second element makes this
            // count as a new message.
            object[] data = null == evt ? null : evt.data as object[];
            if (null == data || data.Length < 1)
            {
                return;
            }
            FeedBackPlayerMsgInfo info = data[0] as FeedBackPlayerMsgInfo;
            if (null == info)
            {
                return;
            }
            FeedbackPlayerMsgItem item = data.Length > 1 ? data[1] as FeedbackPlayerMsgItem : null;
            bool bNew = null == item;
            if (bNew)
            {
                item = m_view.ShowPlayerMsg(info);
            }
            if (null != item)
            {
                // The item shows loading for both new and retried messages until _onSendResult
                // updates it.
                item.ShowLoading(true);
            }

            // The image is uploaded only when a local image is attached and no URL has been set
            // yet; a retried message whose image was already uploaded goes straight to sending.
            if (string.IsNullOrEmpty(info.localImageFileName) || !string.IsNullOrEmpty(info.m_url))
            {
                _sendFeedback(info, item, bNew);
                return;
            }
            string imgUrl = StringBuilderHelper.GetPathString("feedback/", info.localImageFileName);
            FeedbackAsyncImageLoader.ShareInstance().UploadFeedbackImage(info.localImageFileName, imgUrl, (Texture2D texture) =>
            {
                // A null texture counts as a failed upload: the message is recorded as not sent
                // and no request is made.
                if (null == texture)
                {
                    _onSendResult(info, item, bNew, false);
                    return;
                }
                // The URL is set only after a successful upload, which lets a later retry skip the
                // upload.
                info.m_url = imgUrl;
                _sendFeedback(info, item, bNew);
            });
        }

        private void _sendFeedback(FeedBackPlayerMsgInfo info, FeedbackPlayerMsgItem item, bool bNew)
        {
            IWWWPackage request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("feedback")
                .ApiName("send_feedback")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(info)
                .ApiResponse(new FeedbackSystemMsgInfo())
                .CallTimeout(20f)
                .Build();

            // The player message's outcome is recorded before the reply is looked at, so it is
            // saved even when the answer turns out to be empty.
            WWWApiCall(request, (IWWWPackage apiResponse) =>
            {
                bool bSuccess = apiResponse.ApiCallSuccess() && apiResponse.ApiResultSuccess();
                _onSendResult(info, item, bNew, bSuccess);
                if (!bSuccess)
                {
                    Debug.LogErrorFormat("FeedbackMediator._sendFeedback failed! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                // 常见问题的解答，或收到留言的提示
                FeedbackSystemMsgInfo answer = apiResponse._apiResponse as FeedbackSystemMsgInfo;
                // An empty message type means there is nothing to show, so no system message is
                // saved to the store or shown in the view.
                if (null == answer || string.IsNullOrEmpty(answer.m_msgType))
                {
                    return;
                }
                FeedbackMsgInfo msgInfo = new FeedbackMsgInfo();
                msgInfo.itemType = FeedbackView.ItemMsgType.System;
                msgInfo.m_SysMsgInfo = answer;
                // The answer is stored even when the view is hidden, so it still turns up when the
                // history is loaded later.
                DBManager.Instance().SaveFeedBack(msgInfo);
                if (m_view.gameObject.activeInHierarchy)
                {
                    m_view.ShowSeverMsg(answer);
                }
            });
        }

        // 发送结果记入消息(失败的可点重发)：新消息存库，重发的更新库里那条
        private void _onSendResult(FeedBackPlayerMsgInfo info, FeedbackPlayerMsgItem item, bool bNew, bool bSuccess)
        {
            // The send state is stored as the strings "1" and "0", not as a bool.
            info.m_bSendSuccess = bSuccess ? "1" : "0";
            if (bNew)
            {
                FeedbackMsgInfo msgInfo = new FeedbackMsgInfo();
                msgInfo.itemType = FeedbackView.ItemMsgType.MySelf;
                msgInfo.m_playerMsgInfo = info;
                DBManager.Instance().SaveFeedBack(msgInfo);
            }
            else
            {
                // A retried message is found in the store by its _time value and replaced with
                // freshly serialized JSON, which now holds the new send state and any uploaded
                // image URL.
                DBManager.Instance().SetFeedBackMsgState(info._time, MiniJSON.Json.Serialize(info.ToDictionary()));
            }
            if (null != item)
            {
                item.ShowLoading(!bSuccess, false);
            }
        }

        // 客服回复(推送)：UserInfoManager已存库并计入未读，界面开着时直接显示
        private void _onFeedbackReply(IEvent evt)
        {
            FeedbackSystemMsgInfo info = null == evt ? null : evt.data as FeedbackSystemMsgInfo;
            // Replies that arrive while the view is inactive are not shown here, and the unread
            // count is reset only when a reply is actually displayed.
            if (null == info || !m_view.gameObject.activeInHierarchy)
            {
                return;
            }
            m_view.ShowSeverMsg(info);
            UserInfoManager.Instance().ResetFeedbackCount();
        }
    }
}
