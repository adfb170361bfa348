/*
 * Shows an activity's ranking list in a popup with today and yesterday tabs. Init caches child
 * objects and wires the close button, the two tab toggles and their press highlights. SetLabelId
 * sets the tab's time type and looks for a cached response under a key built by GetNewLabel. It
 * either shows that response directly or dispatches "LoadRankWindow", so the mediator fetches the
 * data and calls SetRankData. SetRankData caches and converts fresh responses with
 * SwitchDataFormat, then ShowRankView and RefreshView fill the scroll list. The tab handlers reuse
 * the last response's label id, so switching tabs only reloads once a response has been shown.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityRankList : UIView
    {
        //NoContent
        private ScrollView _rankList;
        private Button _closeBtn;
        private GameObject _content;
        private GameObject _noContent;
        private GameObject _todayTipGo;
        private GameObject _yesterdayTipGo;

        private GameObject _selectDown1;
        private GameObject _noSelectDown1;

        private GameObject _selectDown2;
        private GameObject _noSelectDown2;

        private GameObject _endActivity;
        private GameObject _endZero;

        //TAB
        private Toggle _todayBtn;
        private Toggle _yesterdayBtn;
        /// <summary>
        /// True while the today tab is active. The tab handlers compare against it so each toggle
        /// change is acted on once, and FadeOut resets it before flipping the toggle.
        /// </summary>
        private bool _isTodayClick = true;

        private ScrollRect _scrollRect;
        private RectTransform _contentRect;
        /// <summary>
        /// Height removed from the list content in RefreshView whenever the content is taller than
        /// this.
        /// </summary>
        private static int _offsetY = 42;
        
        //数据
        private ActivityRankDataResponse _rankData;
        /// <summary>
        /// Cache keys last produced by GetNewLabel for a today or yesterday response. The mediator
        /// deletes the cached entry under todayId when it is disabled.
        /// </summary>
        public long todayId;
        public long yesterDayId;
        /// <summary>
        /// Time type of the tab being requested (0 for today and 1 for yesterday, as passed by the
        /// tab handlers). It is part of the cache key.
        /// </summary>
        private int _timeType = 0;

        #region System Function
        public void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _todayTipGo = GetChildGameObject("Panel/No_Information/Text_Today");
            _yesterdayTipGo = GetChildGameObject("Panel/No_Information/Text_Yesterday");
            _content = GetChildGameObject("Panel/Ranking");
            _noContent = GetChildGameObject("Panel/No_Information");
            _rankList = GetChildGameObject("Panel/Ranking").GetComponent<ScrollView>();
            _closeBtn = GetChildUIButton("Panel/Button_Close");
            // Closing goes through this class's FadeOut, which resets the tabs and clears the
            // cached state before the base fade.
            _closeBtn.onClick.AddListener(delegate() {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                FadeOut();
            });

            _scrollRect = GetChildGameObject("Panel/Ranking").GetComponent<ScrollRect>();
            _contentRect = GetChildGameObject("Panel/Ranking/Viewport/Content").GetComponent<RectTransform>();


            _todayBtn = GetChildGameObject("Panel/Tab/Button_Today").GetComponent<Toggle>();
            _todayBtn.onValueChanged.AddListener(delegate(bool value) {
                OnTodayClick(value);
            });

            _yesterdayBtn = GetChildGameObject("Panel/Tab/Button_Yesterday").GetComponent<Toggle>();
            _yesterdayBtn.onValueChanged.AddListener(delegate(bool value) {
                OnYesterdayClick(value);
            });

            _selectDown1 = GetChildGameObject("Panel/Tab/Button_Today/HightLight/Image_Highlight_Pressed");
            _noSelectDown1 = GetChildGameObject("Panel/Tab/Button_Today/Normal/Text_Normal_Pressed");

            _selectDown2 = GetChildGameObject("Panel/Tab/Button_Yesterday/HightLight/Image_Highlight_Pressed");
            _noSelectDown2 = GetChildGameObject("Panel/Tab/Button_Yesterday/Normal/Text_Normal_Pressed");

            _endActivity = GetChildGameObject("Panel/Image_TitleBG");
            _endZero = GetChildGameObject("Panel/Tab");
            
            // Pointer down and up on each tab show and hide its pressed visuals, separately from
            // the toggles' value listeners.
            EventTriggerListener.Get(_todayBtn.gameObject).onDown = TodayClickDown;
            EventTriggerListener.Get(_yesterdayBtn.gameObject).onDown = YesdayClickDown;
            EventTriggerListener.Get(_todayBtn.gameObject).onUp = TodayClickUp;
            EventTriggerListener.Get(_yesterdayBtn.gameObject).onUp = YesdayClickUp;
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // The flag is set before isOn, so any value change fired by the toggle finds the today
            // tab already active and OnTodayClick neither plays the switch sound nor requests
            // data.
            _isTodayClick = true;
            _todayBtn.isOn = true;
            HideItems();
            _endActivity.SetActive(false);
            _endZero.SetActive(false);
            // With _rankData cleared, GetNewLabel returns 0 and tab clicks load nothing until a
            // new response arrives.
            ClearData();
            base.FadeOut(isNeedDestroy);
        }

        public void ClearData()
        {
            _rankData = null;
            todayId = 0;
            yesterDayId = 0;
            _timeType = 0;
        }

        /// <summary>
        /// pLabelId identifies the activity label and type is the time type sent to the server. The
        /// cache key is built from the current _rankData with the new _timeType, so after ClearData
        /// it is 0. A cached hit is shown with isSwitch true, which skips re-caching and
        /// re-conversion; a miss asks the mediator to load it.
        /// </summary>
        public void SetLabelId(int pLabelId, int type = 0)
        {
            _timeType = type;
            ActivityRankDataResponse data = ActivityCenterModel.Instance.GetActivityRankDatas(GetNewLabel());

            if (data != null)
            {
                SetRankData(data, true);
            }
            else
            {
                ActivityRankRequest param = new ActivityRankRequest();
                param._labelId = pLabelId.ToString();
                param._type = type.ToString();

                dispatcher.Dispatch("LoadRankWindow", param);
            }
        }


        /// <summary>
        /// Toggle value changes fire for the tab turning on and for the one turning off; only a
        /// true value while today is active switches to yesterday. With no response shown there is
        /// no label id, so only the flag changes and nothing is loaded.
        /// </summary>
        private void OnYesterdayClick(bool isChange, bool isPlay = true)
        {
            if (isChange && _isTodayClick)
            {
                _isTodayClick = false;
                if (isPlay)
                {
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);
                }
                if (_rankData != null)
                {
                    SetLabelId(_rankData.requestLabelId, 1);
                }
            }
        }

        /// <summary>
        /// Mirror of OnYesterdayClick: reacts only when the today tab turns on while yesterday is
        /// active, then reloads time type 0 for the same label.
        /// </summary>
        private void OnTodayClick(bool isChange, bool isPlay = true)
        {
            if (isChange && !_isTodayClick)
            {
                _isTodayClick = true;
                if (isPlay)
                {
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);
                }
                if (_rankData != null)
                {
                    SetLabelId(_rankData.requestLabelId, 0);
                }
            }

        }

        /// <summary>
        /// rankData 格式转换
        /// </summary>
        /// <param name="pData"></param>
        public void SwitchDataFormat(ActivityRankInfoData pData)
        {
            // Builds data.playerList by pairing each player with the award tier whose start and
            // end ranks contain its rank, with the player's own row first. Entries are appended to
            // the existing list, so each response must be converted only once; cached responses
            // come back with isSwitch true and skip this.
            if (pData != null)
            {
                 

                ActivityRankInfoData data = pData as ActivityRankInfoData;

                // isRank 0: the player's own row is kept out of the award pairing and added at the
                // front with no award, inRank false and the isJoin flag. Example: tiers 1-1 and
                // 2-3 with players ranked 1, 2 and 5, where 5 is the player's own, give [own 5,
                // rank 1 with tier 1-1, rank 2 with tier 2-3].
                if (data.isRank == 0)
                {
                    // Looping over tiers first keeps the list ordered by tier. A player whose rank
                    // falls in no tier is left out, and overlapping tiers list a player once per
                    // tier.
                    for (int i = 0; i < data.awardList.Count; i++)
                    {
                        for (int j = 0; j < data.playList.Count; j++)
                        {
                            if (data.awardList[i].endRank >= data.playList[j].rank &&
                                data.awardList[i].startRank <= data.playList[j].rank &&
                                data.playList[j].isSelf == 0)
                            {
                                PlayerInfoData tmp = new PlayerInfoData();
                                tmp.play = data.playList[j];
                                tmp.award = data.awardList[i];
                                tmp.iconType = data.iconType;

                                data.playerList.Add(tmp);
                            }
                        }
                    }

                    // Indexing the last entry relies on a non-empty playList; SetRankData returns
                    // before conversion when it is empty. When the own row is last it is taken
                    // directly; otherwise the whole list is scanned and each own row is put first.
                    if (data.playList[data.playList.Count - 1].isSelf == 1)
                    {
                        PlayerInfoData tmp = new PlayerInfoData();
                        tmp.play = data.playList[data.playList.Count - 1];
                        tmp.award = null;
                        tmp.inRank = false;
                        tmp.iconType = data.iconType;
                        tmp.isJoin = data.isJoin;
                        data.playerList.Insert(0, tmp);
                    }
                    else
                    {
                        for (int i = 0; i < data.playList.Count; i++)
                        {
                            if (data.playList[i].isSelf == 1)
                            {
                                PlayerInfoData tmp = new PlayerInfoData();
                                tmp.play = data.playList[i];
                                tmp.award = null;
                                tmp.inRank = false;
                                tmp.iconType = data.iconType;
                                tmp.isJoin = data.isJoin;

                                data.playerList.Insert(0, tmp);
                            }
                        }
                    }
                }
                else
                {
                    // Any other isRank: own rows are paired with their tier like the others but
                    // inserted at the front with isJoin, so they appear only when their rank falls
                    // within a tier.
                    for (int i = 0; i < data.awardList.Count; i++)
                    {
                        for (int j = 0; j < data.playList.Count; j++)
                        {
                            if (data.awardList[i].endRank >= data.playList[j].rank &&
                                data.awardList[i].startRank <= data.playList[j].rank)
                            {
                                PlayerInfoData tmp = new PlayerInfoData();
                                tmp.play = data.playList[j];
                                tmp.award = data.awardList[i];
                                tmp.iconType = data.iconType;
                                if (data.playList[j].isSelf == 1)
                                {
                                    tmp.isJoin = data.isJoin;
                                    data.playerList.Insert(0, tmp);
                                }
                                else
                                {
                                    data.playerList.Add(tmp);
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="isSwitch">是否是切换显示</param>
        public void SetRankData(ActivityRankDataResponse pData, bool isSwitch = false)
        {
            // Stored before GetNewLabel runs, so the cache key uses this response's label id and
            // server date.
            _rankData = pData;
            // rankType 2 shows the title image and hides the tabs; rankType 1 does the reverse;
            // other values leave both as they were.
            if (pData.rankType == 2)
            {
                ShowStyle(true);
            }
            else if (pData.rankType == 1)
            {
                ShowStyle(false);
            }

            //如果返回为空 或者校验不对 不显示数据
            if (pData == null || pData.activityRankData == null ||
                pData.activityRankData.playList.Count == 0)
            {
                // Missing or empty data shows the no-information panel with the today or yesterday
                // tip chosen by the response's timeType. Nothing is cached for it, so the same tab
                // requests again next time.
                ShowRankView(false, pData.timeType == 0);
                return;
            }

            // Only fresh server responses are cached under the key and converted; cached ones
            // already carry their playerList.
            if (!isSwitch)
            {
                ActivityCenterModel.Instance.SetActivityRankDatas(GetNewLabel(), pData);
                SwitchDataFormat(pData.activityRankData);
            }

            ShowRankView(true, pData.timeType == 0);

            RefreshView(pData.activityRankData);
        }

        /// <summary>
        /// Scrolls back to the top (normalized position 1), hands playerList to the ScrollView,
        /// then trims the content height. ShowRankView turns inertia off and this turns it back on.
        /// </summary>
        public void RefreshView(ActivityRankInfoData pData)
        {
            _scrollRect.inertia = true;

            if (!Mathf.Approximately(_scrollRect.verticalNormalizedPosition, 1))
            {
                _scrollRect.verticalNormalizedPosition = 1;
            }

            IList<object> playerList = new List<object>();
            // Items are copied into a new list of objects, the form SetDataSource takes;
            // pData.playerList itself is not changed.
            foreach (var data in pData.playerList)
            {
                playerList.Add(data);
            }
            if (_rankList != null)
            {
                _rankList.SetDataSource(playerList);
            }

            #region 是否需要加一层高度
            // Example: a content height of 500 becomes 458; a height of 42 or less is left
            // unchanged.
            if (_contentRect.sizeDelta.y > _offsetY)
            {
                Vector2 newRect = _contentRect.sizeDelta;
                _contentRect.sizeDelta = new Vector2(newRect.x, newRect.y - _offsetY);
            }
            #endregion
        }

        /// <summary>
        /// true shows the title background and hides the tab bar, so only one ranking is offered;
        /// false shows the tabs instead.
        /// </summary>
        public void ShowStyle(bool isOneRank)
        {
            _endActivity.SetActive(isOneRank);
            _endZero.SetActive(!isOneRank);
        }

        /// <summary>
        /// Each pooled item is refreshed and hidden so a reopened popup shows no stale rows.
        /// </summary>
        public void HideItems()
        {
            if (_rankList != null)
            {
                List<ScrollItem> items = _rankList.GetAllItems();
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].RefreshData();
                    items[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// pIsToday picks which empty-state tip shows, and both tips are set even when the list is
        /// visible. Nothing changes if either panel is missing.
        /// </summary>
        public void ShowRankView(bool pIsShow, bool pIsToday)
        {
            if (_noContent != null && _content != null)
            {
                _scrollRect.inertia = false;
                _todayTipGo.SetActive(pIsToday);
                _yesterdayTipGo.SetActive(!pIsToday);
                _noContent.SetActive(!pIsShow);
                _content.SetActive(pIsShow);
            }
        }

        /// <summary>
        /// Shows the yesterday tab's pressed highlight and text while the pointer is down;
        /// YesdayClickUp hides both again.
        /// </summary>
        public void YesdayClickDown(GameObject go)
        {
            if (_selectDown2 != null && _noSelectDown2 != null)
            {
                _selectDown2.SetActive(true);
                _noSelectDown2.SetActive(true);
            }
        }

        public void YesdayClickUp(GameObject go)
        {
            if (_selectDown2 != null && _noSelectDown2 != null)
            {
                _selectDown2.SetActive(false);
                _noSelectDown2.SetActive(false);
            }
        }


        public void TodayClickDown(GameObject go)
        {
            if (_selectDown1 != null && _noSelectDown1 != null)
            {
                _selectDown1.SetActive(true);
                _noSelectDown1.SetActive(true);
            }
        }

        public void TodayClickUp(GameObject go)
        {
            if (_selectDown1 != null && _noSelectDown1 != null)
            {
                _selectDown1.SetActive(false);
                _noSelectDown1.SetActive(false);
            }
        }

        /// <summary>
        /// Where the mediator places its loading indicator; the zero vector when the list panel is
        /// missing.
        /// </summary>
        public Vector3 GetTabDetailsPosition()
        {
            if (_content == null)
            {
                return new Vector3();
            }
            return _content.transform.position;
        }

        /// <summary>
        /// Joins the label id, server date and current _timeType through
        /// StringBuilderHelper.GetPathString and parses the result as a long cache key. With no
        /// response yet, or text that does not parse as a long, the key is 0. The key is also
        /// stored in yesterDayId or todayId according to the response's timeType, not _timeType.
        /// </summary>
        public long GetNewLabel()
        {
            long tmp = 0;
            if (_rankData != null)
            {
                long.TryParse(StringBuilderHelper.GetPathString(new string[]
                {
                    _rankData.requestLabelId.ToString(),
                    _rankData.serverDate,
                    _timeType.ToString()
                }),out tmp);

                if (_rankData.timeType == 1)
                {
                    yesterDayId = tmp;
                }
                else
                {
                    todayId = tmp;
                }
            }

            return tmp;
        }
        #endregion



    }
}
