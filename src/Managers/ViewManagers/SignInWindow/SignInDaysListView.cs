/*
 * Shows three consecutive sign-in days (yesterday, today, tomorrow) and plays the reward animation
 * for today. Init must run first: it collects the three named slot transforms in that order and
 * remembers the Today slot as the parent for the reward tip. SetDaysAward then builds one
 * DaysAwardItem per slot from a prefab named after the slot, or refreshes the cards already built,
 * and records today's entry for later. PlaySignInRewardAnim chains the today card's animation with
 * the coin tip animation, and StopSignInRewardAnim halts both; they share the today card and the
 * tip view, which is built on first use.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class SignInDaysListView : UIView
    {
        /// <summary>
        /// One day card. SetInfos compares each field of the new entry with the entry shown last,
        /// and rewrites text, reloads the image or changes the claim markers only where that field
        /// changed. Calling it again with equal data therefore does little work.
        /// </summary>
        public class DaysAwardItem : UIView
        {
            private Text _daysTime;
            private Image _awardImg;
            private Text _awardText;
            private Text _basicRewardText;
            private Text _continueRewardText;
            private GameObject _unReceived;
            private GameObject _haveReceived;
            private Animation _rewardAnim;
            /// <summary>
            /// Icon size taken from the layout in Init. It is restored after each successful image
            /// load, so every icon shows at the layout size, with preserveAspect fitting the
            /// picture inside it.
            /// </summary>
            private Vector2 _orignIconSizeDelta;
            /// <summary>
            /// Must run before SetInfos, because SetInfos writes to the texts and the image found
            /// here. The two claim markers are optional: when a child path is missing, the field
            /// stays null and SetInfos leaves the markers alone.
            /// </summary>
            internal void Init()
            {
                _daysTime           = GetChildUIText("Text_Title");
                _awardImg           = GetChildUIImage("Chip");
                _awardText          = GetChildUIText("Details/Text_Chip");
                _basicRewardText    = GetChildUIText("Details/Basic_Rward/Text_Number");
                _continueRewardText = GetChildUIText("Details/Continuity_Rward/Text_Number");
                var grndStateTran   = this.transform.Find("State/Image");
                if (null != grndStateTran)
                {
                    _unReceived = grndStateTran.gameObject;
                }
                var grndStateReceived = this.transform.Find("State/Check");
                if (null != grndStateReceived)
                {
                    _haveReceived = grndStateReceived.gameObject;
                }

                _orignIconSizeDelta = _awardImg.GetComponent<RectTransform>().sizeDelta;
                _awardImg.preserveAspect = true;
            }

            /// <summary>
            /// Entry shown last. It is null until the first SetInfos, so on that first call every
            /// field counts as changed.
            /// </summary>
            SignInDaysAward _info;

            public void SetInfos(SignInDaysAward awardOfDay)
            {
                if (awardOfDay == null)
                {
                    return;
                }
                // Change checks use ordinal string comparison, so, for example, "100" and "0100"
                // count as different values and cause a rewrite.
                if (_info == null || !awardOfDay._getallCoins.Equals(_info._getallCoins, System.StringComparison.Ordinal))
                {
                    long iconNum = 0;
                    long.TryParse(awardOfDay._getallCoins, out iconNum);
                    // The coin amount is formatted by FormatUtil.GetFormatSize and followed by a
                    // fixed unit suffix.
                    _awardText.text = string.Format("{0}เม็ด", FormatUtil.GetFormatSize(awardOfDay._getallCoins));
                }
                if (_info == null || !awardOfDay._imgUrl.Equals(_info._imgUrl, System.StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(awardOfDay._imgUrl))
                    {
                        // The callback receives a success flag. On success the icon is reset to
                        // its layout size and shown; on failure it is hidden.
                        LocalImageLoader.GetInstance().LoadImageTexture(_awardImg, awardOfDay._imgUrl, EM_LocalLoaderType.ItemImg,
                          (UnityEngine.UI.Image img, bool ret) =>
                            {
                                if (ret)
                                {
                                    _awardImg.rectTransform.sizeDelta = _orignIconSizeDelta;
                                    if (!_awardImg.gameObject.activeSelf)
                                    {
                                        _awardImg.gameObject.SetActive(true);
                                    }
                                }
                                else
                                {
                                    if (_awardImg.gameObject.activeSelf)
                                    {
                                        _awardImg.gameObject.SetActive(false);
                                    }
                                }
                            });
                    }
                    else
                    {
                        // An empty URL leaves the previous icon in place and only logs. Because
                        // _info is still updated below, the same empty URL does not log again on
                        // the next call.
                        Debug.LogError("DaysAwardItem.SetInfos, _imgUrl is null!");
                    }
                }

                if (_info == null || !awardOfDay._basicRewards.Equals(_info._basicRewards,System.StringComparison.Ordinal))
                {
                    _basicRewardText.text = FormatUtil.GetFormatSize(awardOfDay._basicRewards);
                }

                if (_info == null || !awardOfDay._addRewards.Equals(_info._addRewards,System.StringComparison.Ordinal))
                {
                    _continueRewardText.text = FormatUtil.GetFormatSize(awardOfDay._addRewards);
                }

                // GetTimeState takes the day value as a string and returns its TimeState. Only
                // yesterday's and today's cards get their claim markers updated below.
                TimeState state = SignInAwardModel.Instance.GetTimeState(awardOfDay._daysTime.ToString());

                // Markers change only for a yesterday or today card, only when the status differs
                // from the one shown last (or on the first call), and only when both marker
                // objects exist. Status "1" or "3" shows the unclaimed marker, "2" shows the
                // check, and any other value hides both. For example, a status going from "1" to
                // "2" swaps the marker for the check.
                if ((state == TimeState.Yesterday || state == TimeState.Today) 
                    && (_info == null || !awardOfDay._rewardStatus.Equals(_info._rewardStatus, System.StringComparison.Ordinal))
                    && (_unReceived != null && _haveReceived!=null))
                {
                    _unReceived.SetActive(awardOfDay._rewardStatus == "1" || awardOfDay._rewardStatus == "3");
                    _haveReceived.SetActive(awardOfDay._rewardStatus == "2");
                }
                // Stored last, so that the next call compares against what is now on screen.
                _info = awardOfDay;
            }

            /// <summary>
            /// Stops the "Today_Receive" clip at its start. Does nothing until PlaySignInAwardAnim
            /// has looked up the Animation component.
            /// </summary>
            public void StopSignInAwardAnim()
            {
                if (null != _rewardAnim)
                {
                    string animClipName = "Today_Receive";
                    _rewardAnim.Rewind(animClipName);
                    _rewardAnim.Stop(animClipName);
                }
            }
            /// <summary>
            /// Looks up the Animation on the State child the first time it is needed, restarts the
            /// "Today_Receive" clip from the beginning, and returns the clip length in seconds.
            /// Without an Animation it returns a fixed 0.15.
            /// </summary>
            public float PlaySignInAwardAnim()
            {
                float timer = 0.15f;
                if (null == _rewardAnim && null != transform.Find("State"))
                {
                    _rewardAnim = transform.Find("State").GetComponent<Animation>();
                }
                if (null != _rewardAnim)
                {
                    string animClipName = "Today_Receive";
                    _rewardAnim.Stop(animClipName);
                    _rewardAnim.Rewind(animClipName);
                    _rewardAnim.Play(animClipName);
                    timer = _rewardAnim.GetClip(animClipName).length;
                }
                return timer;
            }


        }

        /// <summary>
        /// Built cards in slot order: index 0 is yesterday, 1 is today, 2 is tomorrow.
        /// </summary>
        private List<DaysAwardItem> _daysItemList = new List<DaysAwardItem>();
        //加载相关
        private RectTransform _itemRect;
        /// <summary>
        /// Slot transforms in the order Yesterday, Today, Tomorrow. SetDaysAward uses both their
        /// position in this list and their names, since each name is also the name of the prefab to
        /// load.
        /// </summary>
        private List<RectTransform> _dayItemRectList = new List<RectTransform>();
        private const int INIT_ITEM_NUM = 3;
        

        private List<SignInDaysAward> _signInDaysAwardList = new List<SignInDaysAward>();

        /// <summary>
        /// Looks up only the three names below. Each must exist under this view, because the result
        /// of Find is used without a null check.
        /// </summary>
        internal void Init()
        {
            for (int index = 0; index < INIT_ITEM_NUM; index++)
            {
                string chipName = "";
                if (index == 0)
                {
                    chipName = "Yesterday";
                }
                else if (index == 1)
                {
                    chipName = "Today";
                }
                else if (index == 2)
                {
                    chipName = "Tomorrow";
                }

                if (!string.IsNullOrEmpty(chipName))
                {
                    RectTransform itemTransform = transform.Find(chipName).GetComponent<RectTransform>();
                    if (_itemRect == null)
                    {
                        _itemRect = itemTransform;
                    }
                    _dayItemRectList.Add(itemTransform);
                    if (chipName.Equals("Today"))
                    {
                        _tipsRewardParent = itemTransform;
                    }
                }
            }
        }

        /// <summary>
        /// Card in the Today slot (index 1). PlayTodayItemAnimation falls back to that index when
        /// this is still null.
        /// </summary>
        DaysAwardItem _todayAwardItem = null;
        /// <summary>
        /// First entry whose day GetTimeState reports as Today. Its image URL is used by the coin
        /// tip.
        /// </summary>
        SignInDaysAward _todayParameter;

        /// <summary>
        /// Entry i always goes to slot i whatever its own date, so the list must come in slot
        /// order. When there are fewer cards than entries, cards are built; otherwise the existing
        /// cards are refreshed. If no entry is Today, _todayParameter keeps its value from an
        /// earlier call.
        /// </summary>
        public void SetDaysAward(List<SignInDaysAward> daysAwardList)
        {
            if (daysAwardList == null)
            {
                return;
            }
            _signInDaysAwardList = daysAwardList;

            for (int index = 0; index < daysAwardList.Count; index++)
            {
                if (SignInAwardModel.Instance.GetTimeState(daysAwardList[index]._daysTime.ToString()) == TimeState.Today)
                {
                    _todayParameter = daysAwardList[index];
                    break;
                }
            }

            // Building stops with a log as soon as an index has no slot, or silently if a prefab
            // fails to load; cards made before that point remain. For example, four entries with
            // three slots give three cards, and the fourth index returns.
            if (_daysItemList.Count < _signInDaysAwardList.Count)
            {
                for (int i = 0; i < _signInDaysAwardList.Count; i++)
                {
                    if (_dayItemRectList.Count <= i)
                    {
                        Debug.Log("SignInDaysListView::SetDaysAward is error,dayItem is not Parent");
                        return;
                    }
                    // Each slot has its own prefab, loaded by the slot's name.
                    GameObject itemLoad = LoadPrefabSync(_dayItemRectList[i].name);
                    
                    if (itemLoad == null)
                    {
                        return;
                    }
                    GameObject parent = GameObject.Instantiate(itemLoad);
                    
                    if (parent != null)
                    {
                        parent.name = "Item_Chip";
                        // Passing false keeps local coordinates. The local transform is then reset
                        // so the card sits at the slot's origin.
                        parent.transform.SetParent(_dayItemRectList[i], false);
                        // Kept inactive while it is set up. Show is called below once Init and
                        // SetInfos have filled the card.
                        parent.SetActive(false);
                        parent.transform.localPosition = Vector3.zero;
                        parent.transform.localScale = Vector3.one;
                        parent.transform.localRotation = Quaternion.identity;

                        // Reuses a DaysAwardItem already on the prefab, otherwise adds one.
                        var _item = parent.GetComponent<DaysAwardItem>();
                        if (_item == null)
                        {
                            _item = parent.AddComponent<DaysAwardItem>();
                        }
                        if (_item != null)
                        {
                            _item.Init();
                            _daysItemList.Add(_item);
                            _item.SetInfos(_signInDaysAwardList[i]);
                            if (!_item.gameObject.activeSelf)
                                _item.Show();

                            // The today card is chosen by position, not by date: the second slot
                            // is Today.
                            if (i == 1)
                            {
                                _todayAwardItem = _item;
                            }
                        }
                    }
                }
            }
            else
            {
                // Refreshes cards and entries in pairs up to the shorter list. Any extra cards
                // keep their old data.
                for (int i = 0; i < _daysItemList.Count && i < _signInDaysAwardList.Count; i++)
                {
                    _daysItemList[i].SetInfos(_signInDaysAwardList[i]);
                    if(!_daysItemList[i].gameObject.activeSelf)
                        _daysItemList[i].Show();
                }
            }
        }


        #region Rewared Animation
        Transform _tipsRewardParent;
        SignInAwardTipsRewardView _tipsRewardView = null;

        /// <summary>
        /// Only builds the tasks; the lambdas capture rewardCoins and run when the returned task
        /// invokes them. Despite its variable name, the first task plays the today card's animation
        /// and the second plays the coin tip. Each callback returns the float timer of its
        /// animation.
        /// </summary>
        public CoroutineSynTask PlaySignInRewardAnim(long rewardCoins)
        {
            CoroutineCustomTask task_tomorrowRewardSpecialEffect = CoroutineCustomTask.Create();
            task_tomorrowRewardSpecialEffect.SetTargetCallback(o => { return PlayTodayItemAnimation(); }, null);

            CoroutineCustomTask task_addCoinsSpecialEffect = CoroutineCustomTask.Create();
            task_addCoinsSpecialEffect.SetTargetCallback(o => { return PlayAddCoinsAnimation(rewardCoins); }, null);

            MultiSequenceSyncTask task_caseTwoSpecialEffect = MultiSequenceSyncTask.Create();
            task_caseTwoSpecialEffect
                .Append(task_tomorrowRewardSpecialEffect)
                .Append(task_addCoinsSpecialEffect);

            return task_caseTwoSpecialEffect;
        }

        public void StopSignInRewardAnim()
        {
            if (null != _todayAwardItem)
            {
                _todayAwardItem.StopSignInAwardAnim();
            }
            if (null != _tipsRewardView)
            {
                _tipsRewardView.StopAnimation();
            }
        }

        /// <summary>
        /// Returns 0 when no card exists. If SetDaysAward did not set the today card, the second
        /// built card is used.
        /// </summary>
        float PlayTodayItemAnimation()
        {
            float timer = 0;//Default = 0f
            if (null == _todayAwardItem && null != _daysItemList && _daysItemList.Count > 1)
            {
                _todayAwardItem = _daysItemList[1];
            }
            if (_todayAwardItem != null)
            {
                timer = _todayAwardItem.PlaySignInAwardAnim();
            }
            return timer;
        }

        /// <summary>
        /// Builds the tip view once, from the "SignInAward_Receive" prefab under the Today slot,
        /// then fills a CommonRewardInfo and plays it. Returns 0.01 when there is no tip view;
        /// otherwise it returns the value from PlayAnimation.
        /// </summary>
        float PlayAddCoinsAnimation(long rewardCoins)
        {
            if (null == _tipsRewardView)
            {
                var itemLoad = LoadPrefabSync("SignInAward_Receive");
                if (itemLoad != null)
                {
                    GameObject parent = GameObject.Instantiate(itemLoad);
                    // The tip view component is added only when the Today slot was found in Init.
                    if (parent != null && _tipsRewardParent != null)
                    {
                        parent.transform.SetParent(_tipsRewardParent, false);
                        parent.transform.localPosition = Vector3.zero;
                        parent.transform.localScale = Vector3.one;
                        parent.transform.localRotation = Quaternion.identity;

                        _tipsRewardView = parent.AddComponent<SignInAwardTipsRewardView>();

                        if (_tipsRewardView != null)
                        {
                            _tipsRewardView.Init();
                        }
                    }
                }
            }

            float timer = 0.01f;
            if (null != _tipsRewardView)
            {
                var rewardInfo = new CommonRewardInfo();
                rewardInfo.m_type = "5";
                // The text uses the localized "BeanUnit" format with the full money format of the
                // amount. The image is today's entry URL, left unset if SetDaysAward found no
                // Today entry.
                rewardInfo.m_desc = string.Format(LocalizationManager.Instance().GetLocalizationText("BeanUnit"), FormatUtil.MoneyFormatFull(rewardCoins));
                if (null!=_todayParameter)
                {
                    rewardInfo.m_url = _todayParameter._imgUrl;
                }
                timer = _tipsRewardView.PlayAnimation(rewardInfo);
            }
            return timer;
        }
        #endregion
    }
}
