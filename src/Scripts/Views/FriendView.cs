/*
 * A full-screen friends panel with four right-hand pages (friends, messages, applications and
 * recall), switched by four left-side tab toggles. Init finds every child by path and attaches a
 * list view component to each page root, then wires buttons and pointer events. Every other member
 * relies on the fields it fills. Tab clicks play a sound, hide the shared message delete button
 * and dispatch load events. Data comes back through the Set…List methods, and SwithFriendPage
 * makes one page root visible. _currentOpenPage is shared by tab guards, highlight arrows and
 * OpenLastFriendView, while two flags track whether the friend or message list is in delete mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Common;
using strange.extensions.mediation.api;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class FriendView:UIView
    {
        GameObject _friend;//好友列表窗口
        GameObject _friendContent;//好友列表内容面板
        GameObject _noFriend;//无好友列表格式

        GameObject _selectDown1;//好友列表按钮按下
        Button _deleteFriendBtn;//删除好友
        /// <summary>
        /// Created on the friend page root by Init; DeleteFriend and OnDeleteFriends reach the
        /// friend items and their backing data through it.
        /// </summary>
        public FriendListView _friendList;

        /// <summary>
        /// Application page root; Init also caches its world position for GetTabDetailsPosition.
        /// </summary>
        GameObject _request;
        GameObject _requestContent;
        GameObject _noRequest;//无人申请显示的文字
        /// <summary>
        /// Badge on the Invitation tab, shown whenever the count passed to RefreshApplyRedPoint is
        /// above zero.
        /// </summary>
        GameObject _requestRedPoint;

        GameObject _selectDown2;//申请列表按钮按下

        public FriendApplyListView _applyListView;

        GameObject _message;
        GameObject _messageContent;
        GameObject _noMessage;
        GameObject _selectDown4;
        /// <summary>
        /// Badge on the Message tab, driven by RefreshMessageRedPoint in the same way as the
        /// application badge.
        /// </summary>
        GameObject _messageRedPoint;
        /// <summary>
        /// Sits under Image_Title, outside the message page, so every tab open hides it explicitly;
        /// SetFriendMessageList and RefreshMessageBtn show it again when messages exist.
        /// </summary>
        Button _deleteMessageBtn;
        public FriendMessageListView _friendMessageList;

        GameObject _recall;
        GameObject _recallContent;
        /// <summary>
        /// Shown and hidden together with _recallContent; _noRecall, which holds the login button,
        /// is shown instead when there is nothing to recall.
        /// </summary>
        GameObject _recallTopContent;
        GameObject _noRecall;
        GameObject _selectDown3;//召回列表按钮按下
        Button _fbLoginBtn;//fb登录
        public FriendRecallListView _recallListView;

        //转表格
        Toggle _friendApplyTabToggle;
        /// <summary>
        /// The four left-side tabs. Page switching for them goes through the EventTriggerListener
        /// handlers set in InitClickUpDown, not through Toggle.onValueChanged.
        /// </summary>
        Toggle _friendListToggle;
        Toggle _friendMessageToggle;
        Toggle _friendRequestToggle;
        Toggle _friendRecallToggle;

        //准备删除状态
        bool isReadyDelete;
        /// <summary>
        /// Both delete flags are flipped by their delete buttons and set back to false by
        /// BackDeleteStage, which also tells each item to leave delete mode.
        /// </summary>
        bool isReadyDeleteMessage;

        /// <summary>
        /// Must run once before anything else uses the view. The page roots found here are
        /// dereferenced by AddComponent straight away, so a wrong path throws here rather than
        /// later.
        /// </summary>
        internal void Init()
        {
            _popUpViewType = PopUpViewType.FullScreenType;
            _friend = this.GetChildGameObject("Right_List/FriendsList");
            _friendContent = this.GetChildGameObject("Right_List/FriendsList/Scroll_View/Viewport/Content");
            _noFriend = this.GetChildGameObject("Right_List/FriendsList/No_Friends");
            this._deleteFriendBtn = GetChildUIButton("Right_List/FriendsList/Button_Delete");
            // Each call of Init adds another list view component to each page and another set of
            // button listeners, so Init is only safe to run once per view.
            this._friendList = _friend.AddComponent<FriendListView>();
            _message = GetChildGameObject("Right_List/FriendsMessage");
            _messageContent = GetChildGameObject("Right_List/FriendsMessage/Scroll_View/Viewport/Content");
            _noMessage = GetChildGameObject("Right_List/FriendsMessage/No_Friends");
            _messageRedPoint = GetChildGameObject("Left_Button/List_Button/Message/Red_Point");
            _deleteMessageBtn = GetChildUIButton("Image_Title/Button_Delete");
            this._friendMessageList = _message.AddComponent<FriendMessageListView>();
            _request = this.GetChildGameObject("Right_List/Applicant");
            _requestContent = this.GetChildGameObject("Right_List/Applicant/Scroll_View/Viewport/Content");
            _noRequest = this.GetChildGameObject("Right_List/Applicant/No_Massege");
            _requestRedPoint = this.GetChildGameObject("Left_Button/List_Button/Invitation/Red_Point");
            this._applyListView = _request.AddComponent<FriendApplyListView>();
            if (_request != null)
            {
                // Cached once, so GetTabDetailsPosition keeps returning this value even if the
                // panel moves afterwards.
                _requestPosition = _request.transform.position;
            }

            this._recall = this.GetChildGameObject("Right_List/Invitation");
            _recallContent = this.GetChildGameObject("Right_List/Invitation/Scroll_View");
            _recallTopContent = this.GetChildGameObject("Right_List/Invitation/Viewport2");
            _noRecall = this.GetChildGameObject("Right_List/Invitation/Viewport1");
            _fbLoginBtn = GetChildUIButton("Right_List/Invitation/Viewport1/Button");
            this._recallListView = _recall.AddComponent<FriendRecallListView>();

            _friendApplyTabToggle = GetChildUIToggle("Right_List/Applicant/applyToggle");
            _friendListToggle = GetChildUIToggle("Left_Button/List_Button/FriendsInfo");
            _friendMessageToggle = GetChildUIToggle("Left_Button/List_Button/Message");
            _friendRequestToggle = GetChildUIToggle("Left_Button/List_Button/Invitation");
            _friendRecallToggle = GetChildUIToggle("Left_Button/List_Button/InviteFriends");

            this._selectDown1 = GetChildGameObject("Left_Button/List_Button/FriendsInfo/Highlighted/Image_Arrow_Highlighted");
            this._selectDown2 = GetChildGameObject("Left_Button/List_Button/Invitation/Highlighted/Image_Arrow_Highlighted");
            this._selectDown3 = GetChildGameObject("Left_Button/List_Button/InviteFriends/Highlighted/Image_Arrow_Highlighted");
            _selectDown4 = GetChildGameObject("Left_Button/List_Button/Message/Highlighted/Image_Arrow_Highlighted");
            // Wiring comes last because it uses the buttons and toggles looked up above.
            InitClick();
            InitClickUpDown();
        }

        Button _closeButton;

        /// <summary>
        /// Uses AddListener, so each call stacks another copy of every handler; Init calls it once.
        /// </summary>
        public void InitClick()
        {
            _closeButton = GetChildUIButton("Button_Return/Button_Return");
            this._closeButton.onClick.AddListener(() =>
            {
                OnPressEscape(true);
            });
            // Each press toggles friend delete mode and pushes the new state to every item
            // currently in the friend scroll view.
            this._deleteFriendBtn.onClick.AddListener(() =>
            {
                if(isReadyDelete)
                {
                    isReadyDelete = false;
                }else
                {
                    isReadyDelete = true;
                }
                OnDeleteFriends(isReadyDelete);
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            // Same toggle pattern as the friend delete button, applied to the message items.
            this._deleteMessageBtn.onClick.AddListener(() =>
            {
                if (isReadyDeleteMessage)
                {
                    isReadyDeleteMessage = false;
                }
                else
                {
                    isReadyDeleteMessage = true;
                }
                OnDeleteFriendMessage(isReadyDeleteMessage);
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            this._fbLoginBtn.onClick.AddListener(() =>
            {
                FBLogin();
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            
            // Unity raises onValueChanged whenever isOn changes, including when
            // OnRefreshNoAcceptApplyState sets it. A refresh that flips the toggle therefore also
            // dispatches SetNoAcceptApply and plays the click sound.
            _friendApplyTabToggle.onValueChanged.AddListener((value) =>
            {
                OnSetNoAcceptApply(value);
            });
        }

        /// <summary>
        /// Assigns the handlers rather than adding them, so each tab ends up with one click, one
        /// down and one up handler on its EventTriggerListener.
        /// </summary>
        public void InitClickUpDown()
        {
            EventTriggerListener.Get(_friendListToggle.gameObject).onClick = OnFriendListTabClick;
            EventTriggerListener.Get(_friendMessageToggle.gameObject).onClick = OnFriendMessageTabClick;
            EventTriggerListener.Get(_friendRequestToggle.gameObject).onClick = OnRequestListTabClick;
            EventTriggerListener.Get(_friendRecallToggle.gameObject).onClick = OnRecallListTabClick;

            EventTriggerListener.Get(_friendListToggle.gameObject).onDown = FriendListDown;
            EventTriggerListener.Get(_friendMessageToggle.gameObject).onDown = FriendMessageDown;
            EventTriggerListener.Get(_friendRequestToggle.gameObject).onDown = FriendApplyDown;
            EventTriggerListener.Get(_friendRecallToggle.gameObject).onDown = FriendRecallDown;

            EventTriggerListener.Get(_friendListToggle.gameObject).onUp = FriendListUp;
            EventTriggerListener.Get(_friendMessageToggle.gameObject).onUp = FriendMessageUp;
            EventTriggerListener.Get(_friendRequestToggle.gameObject).onUp = FriendApplyUp;
            EventTriggerListener.Get(_friendRecallToggle.gameObject).onUp = FriendRecallUp;
           
        }

        /// <summary>
        /// Re-enables the list buttons and redraws both badges from counts stored under
        /// FriendApplyUndisposed and FriendMessageUndisposed. A missing key reads as 0, which hides
        /// the badge.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            SetRightViewBtnEnble(true);
            RefreshApplyRedPoint(UserInfoManager.SelfPlayerPrefs.GetInt("FriendApplyUndisposed", 0));
            RefreshMessageRedPoint(UserInfoManager.SelfPlayerPrefs.GetInt("FriendMessageUndisposed", 0));
        }

        /// <summary>
        /// After the base close, leaves any delete mode so the lists open in their normal state
        /// next time.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            base.OnPressEscape(bPlayClosePopWindowAudio);
            BackDeleteStage();
        }

        /// <summary>
        /// Acts only on a mode that is on, so with both flags false no item is touched.
        /// </summary>
        public void BackDeleteStage()
        {
            if (isReadyDelete)
            {
                OnDeleteFriends(false);
                isReadyDelete = false;
            }
            if (isReadyDeleteMessage)
            {
                OnDeleteFriendMessage(false);
                isReadyDeleteMessage = false;
            }
        }

        /// <summary>
        /// Last page chosen, set by OpenFriendView and SwithFriendPage. It is read by the tab click
        /// guards, the highlight arrows and OpenLastFriendView.
        /// </summary>
        private EFriendPage _currentOpenPage;
        /// <summary>
        /// Reopens the stored page without the switch sound by turning its toggle on and
        /// dispatching that page's load events. ChatList does nothing, and any value not listed
        /// falls back to the friend list.
        /// </summary>
        public void OpenLastFriendView()
        {
            switch (_currentOpenPage)
            {
                case EFriendPage.FriendList:
                    _friendListToggle.isOn = true;
                    OpenFriendListTabClick(false);
                    break;
                case EFriendPage.MessageList:
                    _friendMessageToggle.isOn = true;
                    OpenFriendMessageTabClick(false);
                    break;
                case EFriendPage.ApplyList:
                    _friendRequestToggle.isOn = true;
                    OpenRequestListTabClick(false);
                    break;
                case EFriendPage.RecallList:
                    _friendRecallToggle.isOn = true;
                    OpenRecallListTabClick(false);
                    break;
                case EFriendPage.ChatList:
                    break;
                default:
                    _friendListToggle.isOn = true;
                    OpenFriendListTabClick(false);
                    break;
            }
        }

        public void OpenFriendView(EFriendPage eFriendPage)
        {
            _currentOpenPage = eFriendPage;
            OpenLastFriendView();
        }

        /// <summary>
        /// Shows exactly one of the four page roots for the four listed pages. Any other value
        /// leaves visibility unchanged but is still recorded, and delete mode is still ended.
        /// </summary>
        public void SwithFriendPage(EFriendPage eFriendPage)
        {
            _currentOpenPage = eFriendPage;
            HideDataLoading(false);
            switch (eFriendPage)
            {
                case EFriendPage.FriendList:
                    this._friend.SetActive(true);
                    this._request.SetActive(false);
                    this._recall.SetActive(false);
                    this._message.SetActive(false);                    
                    break;
                case EFriendPage.MessageList:
                    this._friend.SetActive(false);
                    this._request.SetActive(false);
                    this._recall.SetActive(false);
                    this._message.SetActive(true);
                    RefreshMessageBtn();
                    break;
                case EFriendPage.ApplyList:
                    this._friend.SetActive(false);
                    this._request.SetActive(true);
                    this._recall.SetActive(false);
                    this._message.SetActive(false);
                    break;
                case EFriendPage.RecallList:
                    this._friend.SetActive(false);
                    this._request.SetActive(false);
                    this._recall.SetActive(true);
                    this._message.SetActive(false);
                    break;
                default:
                    break;
            }
            // Ending both delete modes on every switch keeps items on a page that was just hidden
            // from staying marked for deletion.
            BackDeleteStage();
        }
        
        //显示选中
        public void FriendListDown(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.FriendList)
            {
                _selectDown1.SetActive(true);
            }
        }

        /// <summary>
        /// Only ever shows the button. With zero messages it stays in whatever state the tab open
        /// or SetFriendMessageList left it.
        /// </summary>
        public void RefreshMessageBtn()
        {
            if (_friendMessageList != null && _friendMessageList.GetFriendMessageCount() > 0)
            {
                _deleteMessageBtn.gameObject.SetActive(true);
            }

        }

        public void FriendMessageDown(GameObject go)
        {
            if(_currentOpenPage == EFriendPage.MessageList)
            {
                _selectDown4.SetActive(true);
            }
        }

        //取消选中状态
        public void FriendListUp(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.FriendList)
            {
                _selectDown1.SetActive(false);
            }
        }

        //取消选中状态
        public void FriendMessageUp(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.MessageList)
            {
                _selectDown4.SetActive(false);
            }
        }

        //显示选中
        public void FriendApplyDown(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.ApplyList)
            {
                _selectDown2.SetActive(true);
            }
        }

        //取消选中状态
        public void FriendApplyUp(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.ApplyList)
            {
                _selectDown2.SetActive(false);
            }
        }

        //显示选中
        public void FriendRecallDown(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.RecallList)
            {
                _selectDown3.SetActive(true);
            }
        }

        //取消选中状态
        public void FriendRecallUp(GameObject go)
        {
            if (_currentOpenPage == EFriendPage.RecallList)
            {
                _selectDown3.SetActive(false);
            }
        }

        void OnSetNoAcceptApply(bool isChange)
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn");
            if (isChange)
            {
                dispatcher.Dispatch("SetNoAcceptApply", "1");
            }
            else
            {
                dispatcher.Dispatch("SetNoAcceptApply", "0");
            }
        }

        /// <summary>
        /// Values other than 0 and 1 leave the toggle as it is. Changing isOn here fires the toggle
        /// listener, which dispatches SetNoAcceptApply with the same state.
        /// </summary>
        public void OnRefreshNoAcceptApplyState(int pState)
        {
            if (pState == 0)
            {
                this._friendApplyTabToggle.isOn = false;
            }
            if (pState == 1)
            {
                this._friendApplyTabToggle.isOn = true;
            }
        }

        /// <summary>
        /// The typed foreach casts every ScrollItem to FriendListItem, so every item in this scroll
        /// view must be of that type or the loop throws. A missing scroll view is ignored silently,
        /// while a null item list only logs an error.
        /// </summary>
        void OnDeleteFriends(bool isDelete)
        {
            var scrollView = this._friendList.GetFriendScrollView();
            if(scrollView != null)
            {
                List<ScrollItem> items = scrollView.GetAllItems();
                if (items != null)
                {
                    if (isDelete)
                    {
                        foreach (FriendListItem item in items)
                        {
                            item.OnReadyDeleteFriendItem();
                        }
                    }
                    else
                    {
                        foreach (FriendListItem item in items)
                        {
                            item.OnCancelDeleteFriendItem();
                        }
                    }
                }
                else
                {
                    Debug.LogError("FriendView#OnDeleteFriends#items = null");
                }
            }
            
        }

        /// <summary>
        /// Same flow as OnDeleteFriends, for FriendMessageListItem entries in the message scroll
        /// view.
        /// </summary>
        void OnDeleteFriendMessage(bool isDelete)
        {
            var scrollView = this._friendMessageList.GetMessageScrollView();
            if (scrollView != null)
            {
                List<ScrollItem> items = scrollView.GetAllItems();
                if (items != null)
                {
                    if (isDelete)
                    {
                        foreach (FriendMessageListItem item in items)
                        {
                            item.OnReadyDeleteFriendMessage();
                        }
                    }
                    else
                    {
                        foreach (FriendMessageListItem item in items)
                        {
                            item.OnCancelDeleteFriendMessage();
                        }
                    }
                }
                else
                {
                    Debug.LogError("FriendView#OnDeleteFriendMessage#items = null");
                }
            }
        }

        /// <summary>
        /// A click on the tab of the page already open is ignored, so it triggers no sound and no
        /// reload.
        /// </summary>
        void OnFriendListTabClick(GameObject go)
        {
            if(_currentOpenPage != EFriendPage.FriendList)
            {
                OpenFriendListTabClick();
            }           
        }

        /// <summary>
        /// Changes no page visibility itself; it only dispatches HideDataLoading and
        /// LoadFriendList, and SwithFriendPage is what shows a page. OpenLastFriendView passes
        /// false to skip the sound.
        /// </summary>
        void OpenFriendListTabClick(bool isPlaySound = true)
        {
            if (isPlaySound)
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
            }
            _deleteMessageBtn.gameObject.SetActive(false);
            this.dispatcher.Dispatch("HideDataLoading");
            this.dispatcher.Dispatch("LoadFriendList");
        }

        void OnRequestListTabClick(GameObject go)
        {
            if(_currentOpenPage != EFriendPage.ApplyList)
            {
                OpenRequestListTabClick();
            }
        }

        /// <summary>
        /// Like the other tab opens, but it also dispatches GetNoAcceptApply for the application
        /// page's no-accept toggle.
        /// </summary>
        void OpenRequestListTabClick(bool isPlay = true)
        {
            if (isPlay)
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
            }
            _deleteMessageBtn.gameObject.SetActive(false);
            this.dispatcher.Dispatch("HideDataLoading");
            this.dispatcher.Dispatch("LoadRequestList");
            this.dispatcher.Dispatch("GetNoAcceptApply");
        }

        void OnFriendMessageTabClick(GameObject go)
        {
            if(_currentOpenPage != EFriendPage.MessageList)
            {
                OpenFriendMessageTabClick();
            }
        }

        void OpenFriendMessageTabClick(bool ispaly = true)
        {
            if (ispaly)
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
            }
            _deleteMessageBtn.gameObject.SetActive(false);
            this.dispatcher.Dispatch("HideDataLoading");
            this.dispatcher.Dispatch("LoadMessageList");
        }

        void OnRecallListTabClick(GameObject go)
        {
            if (_currentOpenPage != EFriendPage.RecallList)
            {
                OpenRecallListTabClick();
            }
        }

        void OpenRecallListTabClick(bool isPlay = true)
        {
            if (isPlay)
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
            }
            _deleteMessageBtn.gameObject.SetActive(false);
            this.dispatcher.Dispatch("HideDataLoading");
            this.dispatcher.Dispatch("LoadRecallList");
        }

        /// <summary>
        /// Null and empty lists are handled alike: the empty-state object replaces the scroll
        /// content and the delete button hides. The list view is not given the empty list, so its
        /// earlier items stay under the hidden content.
        /// </summary>
        public void SetFriendList(List<FriendInfo> list)
        {
            if(list == null || list.Count <= 0)
            {
                this._noFriend.SetActive(true);
                this._deleteFriendBtn.gameObject.SetActive(false);
                this._friendContent.SetActive(false);
            }else
            {
                this._noFriend.SetActive(false);
                this._deleteFriendBtn.gameObject.SetActive(true);
                this._friendContent.SetActive(true);
                this._friendList.SetFriendList(list);
            }
        }

        /// <summary>
        /// Same empty and non-empty handling as SetFriendList, for messages and the message delete
        /// button.
        /// </summary>
        public void SetFriendMessageList(List<FriendMessageInfo> pList)
        {
            if (pList == null || pList.Count <= 0)
            {
                this._noMessage.SetActive(true);
                this._deleteMessageBtn.gameObject.SetActive(false);
                this._messageContent.SetActive(false);
            }
            else
            {
                this._noMessage.SetActive(false);
                this._deleteMessageBtn.gameObject.SetActive(true);
                this._messageContent.SetActive(true);
                this._friendMessageList.SetFriendMessageList(pList);
            }
        }

        /// <summary>
        /// The badge is refreshed from the stored count, not from list.Count, so it can still show
        /// while the list shown is empty.
        /// </summary>
        public void SetFriendApplyList(List<FriendApplyInfo> list)
        {
            RefreshApplyRedPoint(UserInfoManager.SelfPlayerPrefs.GetInt("FriendApplyUndisposed", 0));
            if (list == null || list.Count <= 0)
            {
                this._noRequest.SetActive(true);
                this._requestContent.SetActive(false);
            }
            else
            {
                this._noRequest.SetActive(false);
                this._requestContent.SetActive(true);
                this._applyListView.SetApplyList(list);
            }
        }

        /// <summary>
        /// Splits a flat list into rows of gridCount cells for a grid. It consumes the caller's
        /// list by removing from its front, so the list is empty afterwards. Example with 5 items
        /// and gridCount 2: lineCount = 5/2 = 2, plus 1 for the remainder = 3, giving rows [a,b],
        /// [c,d], [e,null]. Null, empty or gridCount ≤ 0 returns null.
        /// </summary>
        public List<FriendReCallInfo[]> SwitchReCallData(List<FriendReCallInfo> list,int gridCount)
        {
            if (list != null && list.Count > 0 && gridCount > 0)
            {
                List<FriendReCallInfo[]> reCallInfos = new List<FriendReCallInfo[]>();
                var lineCount = list.Count / gridCount;
                if (list.Count % gridCount != 0)
                {
                    lineCount += 1;
                }
                for (int i = 0; i < lineCount; i++)
                {
                    FriendReCallInfo[] array = new FriendReCallInfo[gridCount];
                    for (int j = 0; j < gridCount; j++)
                    {
                        // Reached only in the last row once items run out; the remaining cells of
                        // that array stay null.
                        if (list.Count <= 0)
                            break;
                        array[j] = list[0];
                        list.RemoveAt(0);
                    }
                    reCallInfos.Add(array);
                }
                return reCallInfos;
            }
            else
            {
                return null;
            }
                
        }

        /// <summary>
        /// Recall entries are shown two per row. Because SwitchReCallData empties the passed list,
        /// the caller's list is empty after this call.
        /// </summary>
        public void SetFriendRecallList(List<FriendReCallInfo> list)
        {
            if(list == null || list.Count <= 0)
            {
                this._noRecall.SetActive(true);
                this._recallContent.SetActive(false);
                this._recallTopContent.SetActive(false);
            }else
            {
                this._noRecall.SetActive(false);
                this._recallTopContent.SetActive(true);
                this._recallContent.SetActive(true);
                var list2 = SwitchReCallData(list, 2);
                this._recallListView.SetRecallList(list2);
            }
        }

        /// <summary>
        /// The empty state is decided before removal: a count of 1 or less means this item is the
        /// last one. The item is then removed from the scroll view by its index and from the
        /// backing list by reference to item._item.
        /// </summary>
        public void DeleteFriend(FriendListItem item)
        {
            if(this._friendList.GetFriendCount() <= 1)
            {
                this._noFriend.SetActive(true);
                this._deleteFriendBtn.gameObject.SetActive(false);
                this._friendContent.SetActive(false);
            }
            this._friendList.DeleteFriendItem(item.GetItemIndex());
            if (this._friendList.GetFriend() != null)
            {
                this._friendList.GetFriend().Remove(item._item);
            }
            
        }

        /// <summary>
        /// Same order as DeleteFriend: the last-item check runs first, then the row is removed by
        /// index and the data by reference.
        /// </summary>
        public void DeleteFriendMessage(FriendMessageListItem item)
        {
            if(this._friendMessageList.GetFriendMessageCount() <= 1)
            {
                this._noMessage.SetActive(true);
                this._deleteMessageBtn.gameObject.SetActive(false);
                this._messageContent.SetActive(false);
            }
            this._friendMessageList.DeleteMessageItem(item.GetItemIndex());
            if(this._friendMessageList.GetFriendMessage() != null)
            {
                this._friendMessageList.GetFriendMessage().Remove(item._item);
            }
        }

        /// <summary>
        /// Unlike the friend and message deletes, this removes first and then checks IsEmpty to
        /// decide the empty state.
        /// </summary>
        public void DeleteRequest(FriendApplyItem item)
        {
            if(this._applyListView != null)
            {
                this._applyListView.DeleteRequestItem(item.GetItemIndex());
                if (this._applyListView.IsEmpty())
                {
                    this._noRequest.SetActive(true);
                    this._requestContent.SetActive(false);
                }
            }            
        }

        /// <summary>
        /// Zero or negative counts hide the badge; a missing badge object is skipped.
        /// </summary>
        public void RefreshApplyRedPoint(int pCount)
        {
            if (_requestRedPoint != null)
            {
                if (pCount > 0)
                {
                    _requestRedPoint.SetActive(true);
                }
                else
                {
                    _requestRedPoint.SetActive(false);
                }
            }
        }

        public void RefreshMessageRedPoint(int pCount)
        {
            if (_messageRedPoint != null)
            {
                if (pCount > 0)
                {
                    _messageRedPoint.SetActive(true);
                }
                else
                {
                    _messageRedPoint.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Builds a middle-screen common tip with the given text and showTime (default 2). Any
        /// exception while building or dispatching it is logged instead of thrown.
        /// </summary>
        public void ShowTips(string tip, float showTime = 2)
        {
            try
            {
                TipParamConfig inf = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                inf.Content = tip;
                inf.ShowTime = showTime;
                this.dispatcher.Dispatch("ShowCommonTip", inf);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("ShowTip error:{0}", e);
            }
        }

        private void FBLogin()
        {
           
        }

        public void SetInviteBtnStatue()
        {
            FBUtils.CheckIsLogin();
        }

        private Vector3 _requestPosition;
        /// <summary>
        /// Returns the application page position cached by Init, or the zero vector if the page was
        /// not found.
        /// </summary>
        public Vector3 GetTabDetailsPosition()
        {
            return _requestPosition;
        }

        /// <summary>
        /// Passes the flag to the friend, application and recall list views, skipping any that is
        /// still null, for example before Init.
        /// </summary>
        public void SetRightViewBtnEnble(bool isShow)
        {
            if (_friendList != null)
            {
                _friendList.RefreshBtnEnble(isShow);
            }
            if (_applyListView != null)
            {
                _applyListView.RefreshBtnEnble(isShow);
            }
            if (_recallListView != null)
            {
                _recallListView.RefreshBtnEnble(isShow);
            }
        }

        public EFriendPage GetCurrentEfriendPage()
        {
            return _currentOpenPage;
        }

    }

}
