/*
 * Drives a sign-in reward popup with a daily sign-in list, a ten-slot prize wheel, a coin balance
 * and a scrolling ticker of prize records. Init looks up the child objects and wires buttons that
 * send requests as named dispatcher events; replies come back through the public Refresh, Play and
 * Set methods, which mostly run as coroutines after the view's own animation stops. A spin reply
 * is matched to wheel slots and queued as 1-based slot numbers, and each is played in turn by a
 * decelerating highlight loop, a prize effect and LotteryFinish. When the queue is empty,
 * LotteryFinish shows the ordinary rewards and then the role rewards, one per confirmation. The
 * highlight timing fields are shared mutable state that the spin button handlers reset before each
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class SignInAwardView : UIView
    {
        private Text _coinCount;
        private Button _exchangeBtn;
        private Button _helpBtn;
        private Button _closeBtn;

        /// <summary>
        /// Number of Reward_N slot objects looked up in Init (Reward_1 to Reward_10);
        /// PumpingAnimation also uses it to turn a wrapped target of 0 back into the last slot.
        /// </summary>
        private int _awardCount = 10;
        private SignInDaysListView _daysListView;
        private Button _freeRollButton;
        private GameObject _freeEffectHalo;
        private GameObject _freeEffectStarts;
        private GameObject _freeEffectLight;
        private GameObject _freeSpinBtnPanel;
        private SignInSpinButton _onceSpinBtn;
        private SignInSpinButton _multiSpinBtn;
        private GameObject _costSpinBtnPanel;
        /// <summary>
        /// Set once RefreshSpineView_i has finished, even when the response was null; callers read
        /// it through IsSpinPanelInited.
        /// </summary>
        private bool _isSpinPanelInited = false;
        /// <summary>
        /// Overlay over the spin buttons; ShowOtherBtnIsClick shows it while a draw plays and hides
        /// it afterwards.
        /// </summary>
        private GameObject _lotteryBtnMask;
        private GameObject _texTip;
        /// <summary>
        /// Slot parents found in Init, in order Reward_1 to Reward_10; a created reward item is
        /// parented to the slot with the same index.
        /// </summary>
        List<GameObject> _rewardGoList = new List<GameObject>();
        /// <summary>
        /// Created items in slot order; the highlight loop indexes into this list and wraps on its
        /// Count.
        /// </summary>
        List<SignInAwardItem> _rewardItemList = new List<SignInAwardItem>();
        /// <summary>
        /// A single highlight frame that is reparented onto whichever item is currently lit.
        /// </summary>
        private GameObject _awardItemLight;
        /// <summary>
        /// 0-based position of the next item the highlight loop lights. Only the two InitLottery
        /// methods reset it, so queued spins within one request continue from where the previous
        /// one stopped.
        /// </summary>
        private int _curLotteryLocalIndex = 0;
        private SignInSpineInfoResponse _signInAawardInfoResponse;
        private List<CommonRewardInfo> _awardInfoList;
        private List<TFBaseRoleInfo> _infolist;
        private Animation _animtion;
        private GameObject _lotteryAnimParent;
        private GameObject _lotteryAnim;
        private Animation _lotteryAnimation;
        /// <summary>
        /// Awards won in the current request, in reply order; LotteryFinish turns them into the
        /// reward popup.
        /// </summary>
        private List<SignInSpinAward> _lotteriedRewardIds = new List<SignInSpinAward>();
        /// <summary>
        /// Queue of 1-based slot numbers (matched item index plus one) still to animate; the head
        /// is removed as soon as its animation starts.
        /// </summary>
        private List<int> _lotteryIndexs = new List<int>();
        /// <summary>
        /// Role rewards waiting to be shown; RoleRewardView removes one entry per call.
        /// </summary>
        private List<TFBaseRoleInfo> roleInfolist = new List<TFBaseRoleInfo>();
        public LotteryCarouselRecordResponse _lotteryCarouselRecordResponse;
        private Text _recordItem1;
        private Text _recordItem2;
        /// <summary>
        /// Names longer than this many characters are cut to this length plus an ellipsis.
        /// </summary>
        private const int RECORD_USER_NAME_MAX_WIDTH = 7;
        /// <summary>
        /// Ticker speed in local units per second, scaled by frame time when passed to MoveTowards.
        /// </summary>
        private const float RECORD_ITEM_MOVE_SPEED = 75;
        /// <summary>
        /// Start positions of the two ticker texts, read from the layout in Init; every refilled
        /// text restarts from _recordPos2.
        /// </summary>
        private Vector3 _recordPos1;
        private Vector3 _recordPos2;
        /// <summary>
        /// Local position each ticker text scrolls to before it is refilled or a reload is
        /// requested.
        /// </summary>
        private Vector3 _targetPos;
        /// <summary>
        /// Index of the record most recently put on a ticker text; both texts share it.
        /// </summary>
        private int _recordIndex;

        /// <summary>
        /// Highlight loop timing: _initSpeedSec is the current wait per step, _deltaSec how much it
        /// grows per step, and _targetSec the wait at which growth stops. Once the wait passes
        /// _targetSec / _downTargetScale, _deltaSec itself grows by _downRate each step, so the
        /// wheel brakes sharply. The InitLottery methods reset these fields and
        /// WaitForHightLightAnima changes them.
        /// </summary>
        private float _initSpeedSec = 0.02f;
        private float _deltaSec = 0.005f;
        
        private float _targetSec = 0.25f;
        private float _downTargetScale = 2.17391303f;
        private float _downRate = 0.08f;
        
        /// <summary>
        /// Reward item prefab, loaded on first use and reused for every slot.
        /// </summary>
        private GameObject _prefab;

        /// <summary>
        /// Must run before any other member, since everything else reads the references cached
        /// here. The prize effect and the button mask start hidden, and the ticker start positions
        /// are read from the layout before any text is moved.
        /// </summary>
        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _watermarkBg1 = GetChildGameObject("Panel/BG/Left_BG/Image_Icon1");
            _watermarkBg2 = GetChildGameObject("Panel/BG/Right_BG/Image_Icon2");
            _coinCount = GetChildUIText("Panel/Bean_Assets/Text");
            _exchangeBtn = GetChildUIButton("Panel/Button_Exchange");
            _helpBtn = GetChildUIButton("Panel/Button_Help");
            _closeBtn = GetChildUIButton("Panel/Button_Close");
            _freeSpinBtnPanel = GetChildGameObject("Panel/Right_View/Roll_Button/Free");
            _freeRollButton = GetChildUIButton("Panel/Right_View/Roll_Button/Free/Button_Free");
            _freeEffectHalo =
                GetChildGameObject("Panel/Right_View/Roll_Button/Free/Button_Free/EF_Free/Image_Halo");
            _freeEffectStarts =
                GetChildGameObject("Panel/Right_View/Roll_Button/Free/Button_Free/EF_Free/P_Starts");
            _freeEffectLight =
                GetChildGameObject("Panel/Right_View/Roll_Button/Free/Button_Free/EF_Free/P_Light");
            _costSpinBtnPanel = GetChildGameObject("Panel/Right_View/Roll_Button/Purchase");
            _onceSpinBtn = SignInSpinButton.Create(this, "Panel/Right_View/Roll_Button/Purchase/Button_L");
            _multiSpinBtn = SignInSpinButton.Create(this, "Panel/Right_View/Roll_Button/Purchase/Button_R");
            _lotteryAnimParent = GetChildGameObject("Panel/Right_View");
            _lotteryAnim = GetChildGameObject("Panel/Right_View/EF_Prize");
            if (_lotteryAnim.activeInHierarchy)
            {
                _lotteryAnim.SetActive(false);
            }

            _lotteryBtnMask = GetChildGameObject("Panel/Right_View/Roll_Button/Button_Mask");
            if (_lotteryBtnMask.activeInHierarchy)
            {
                _lotteryBtnMask.SetActive(false);
            }

            _texTip = GetChildGameObject("Panel/Right_View/Roll_Button/Text_Tip");
            _awardItemLight = GetChildGameObject("Panel/Right_View/Image_A_Light");
            // The days list is driven by its own component, added at runtime to the left panel.
            _daysListView = GetChildGameObject("Panel/Left_View").AddComponent<SignInDaysListView>();
            _daysListView.Init();
            _recordItem1 = GetChildUIText("Panel/Image_BG/Content/Text_Content1");
            _recordItem2 = GetChildUIText("Panel/Image_BG/Content/Text_Content2");
            // targetPos is only a marker; its local position is where the ticker texts stop.
            _targetPos = GetChildGameObject("Panel/Image_BG/Content/targetPos").transform.localPosition;
            _recordPos1 = _recordItem1.transform.localPosition;
            _recordPos2 = _recordItem2.transform.localPosition;

            // Slots are looked up by name starting at Reward_1, so a list index is the slot number
            // minus one.
            for (int i = 0; i < _awardCount; i++)
            {
                string awardItemPath = "Panel/Right_View/Reward_" + (i + 1);
                GameObject awardItemGo = GetChildGameObject(awardItemPath);
                _rewardGoList.Add(awardItemGo);
            }

            _animtion = GetComponent<Animation>();
            InitClick();
        }

        /// <summary>
        /// Each button only forwards to a dispatcher event. The spin results come back later
        /// through PlayFreeSpinAnimation or PlayCostSpinAnimation.
        /// </summary>
        private void InitClick()
        {
            _closeBtn.onClick.AddListener(() =>
            {
                  FadeOut();
                  SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });
            _helpBtn.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowSignInHelpView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });
            _exchangeBtn.onClick.AddListener(() =>
            {
                Debug.Log("_exchangeBtn has click");
                dispatcher.Dispatch("ShowSignInExchangeView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });

            _freeRollButton.onClick.AddListener(() =>
            {
                // Timing is reset before the request goes out, so the highlight loop started by
                // the reply begins at slot 0 at the single-spin pace.
                InitLotteryOneValue();
                dispatcher.Dispatch("ApplyFreeLotteryReward");
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            _onceSpinBtn._buttonCtrl.onClick.AddListener(() =>
            {
                InitLotteryOneValue();
                dispatcher.Dispatch("ApplyChipSpinRewardOnce");
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
            _multiSpinBtn._buttonCtrl.onClick.AddListener(() =>
            {
                // The multi-spin request uses the faster five-spin timing.
                InitLotteryFiveValue();
                dispatcher.Dispatch("ApplyChipSpinRewardMultiTimes");
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
        }

        /// <summary>
        /// Reopening undoes any button state a previous draw left behind: the other buttons are
        /// enabled, the mask is hidden, the free button is interactive, and any leftover highlight
        /// or prize effect is hidden.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            ShowOtherBtnIsClick(true);
            SetFreeSpinBtnEnable(true);
            dispatcher.Dispatch("FadeInSignInView");
            if (_awardItemLight != null && _awardItemLight.activeSelf)
            {
                _awardItemLight.SetActive(false);
            }

            if (_lotteryAnim != null && _lotteryAnim.activeSelf)
            {
                _lotteryAnim.SetActive(false);
            }
        }

        public void LoadRecordInfo()
        {
            StartCoroutine(LoadLotteryRecordInfo());
        }

        /// <summary>
        /// Waits one second before asking for the ticker records.
        /// </summary>
        IEnumerator LoadLotteryRecordInfo()
        {
            yield return Yielders.GetWaitForSeconds(1);
            dispatcher.Dispatch("LoadLotteryRecordInfo");
        }

        /// <summary>
        /// Single-spin timing, equal to the field defaults. The wait starts at 0.02 s and grows
        /// 0.005 s per step, and braking starts once it passes 0.25 / 2.17391303, about 0.115 s.
        /// Trace: the wait climbs to about 0.12 s, the growth then becomes 0.085 and 0.165, so the
        /// next waits are about 0.205 and 0.37 s. From then on every step waits about 0.37 s until
        /// the target slot is reached.
        /// </summary>
        private void InitLotteryOneValue()
        {
            _curLotteryLocalIndex = 0;
            _initSpeedSec = 0.02f;
            _deltaSec = 0.005f;

            _targetSec = 0.25f;
            _downTargetScale = 2.17391303f;
            _downRate = 0.08f;
        }

        /// <summary>
        /// Five-spin timing: there is no wait at first, growth is 0.003 s per step, and braking
        /// starts past 0.2 / 4 = 0.05 s. Trace: 0, 0.003 and so on up to about 0.051, then growth
        /// becomes 0.083, giving about 0.134, then 0.163, giving about 0.297. That is above 0.2, so
        /// growth ends there.
        /// </summary>
        private void InitLotteryFiveValue()
        {
            _curLotteryLocalIndex = 0;
            _initSpeedSec = 0;
            _deltaSec = 0.003f;
            
            _targetSec = 0.2f;
            _downTargetScale = 4;
            _downRate = 0.08f;
        }

        /// <summary>
        /// Plays the close clip before the base fade. Both ticker texts are cleared so stale
        /// records do not appear on reopen, and the days-list reward animation and the free-button
        /// effects are stopped.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            if (_animtion != null)
            {
                _animtion.Play("Common_Out");
            }

            base.FadeOut(isNeedDestroy);
            if (null != _recordItem1&& !String.IsNullOrEmpty(_recordItem1.text))
            {
                _recordItem1.text = "";
            }

            if (null != _recordItem2&& !String.IsNullOrEmpty(_recordItem2.text))
            {
                _recordItem2.text = "";
            }
            StopSignInAnimation();
            ShowFreeBtnEffect(false);
        }

        public void RefreshSignInView(SignInDetailInfoResponse info)
        {
            StartCoroutine(RefreshSignInView_i(info));
        }

        /// <summary>
        /// Waits until the view's own Animation has stopped or, without one, one frame, so the
        /// content is filled only after that clip ends.
        /// </summary>
        IEnumerator RefreshSignInView_i(SignInDetailInfoResponse info)
        {
            if (_animtion != null)
            {
                while (_animtion.isPlaying)
                {
                    yield return Yielders.EndOfFrame;
                }
            }
            else
            {
                yield return Yielders.EndOfFrame;
            }
            // The coin balance comes from the shared model, not from the response.
            SetCoins(SignInAwardModel.Instance._currentCoins);
            if (_watermarkBg1 != null && _watermarkBg1.activeSelf)
            {
                _watermarkBg1.SetActive(false);
            }
            RefreshDaysList(info._daysList);
        }

        /// <summary>
        /// A null or empty days list leaves the current entries as they are.
        /// </summary>
        private void RefreshDaysList(SignInDaysAwardList list)
        {
            if (_daysListView == null)
            {
                return;
            }

            if (list._daysInfoList != null && list._daysInfoList.Count > 0)
            {
                _daysListView.SetDaysAward(list._daysInfoList);
            }
        }

        public void RefreshSpineView(SignInSpineInfoResponse response)
        {
            StartCoroutine(RefreshSpineView_i(response));
        }

        IEnumerator RefreshSpineView_i(SignInSpineInfoResponse response)
        {
            if (_animtion != null)
            {
                while (_animtion.isPlaying)
                {
                    yield return Yielders.EndOfFrame;
                }
            }
            else
            {
                yield return Yielders.EndOfFrame;
            }
            _signInAawardInfoResponse = response;
            SetCoins(SignInAwardModel.Instance._currentCoins);

            if (_watermarkBg2 != null && _watermarkBg2.activeSelf)
            {
                _watermarkBg2.SetActive(false);
            }
            
            if (null != response)
            {
                RefreshRewardItemList(response._awardsList);
                // Item creation runs in coroutines that each wait one frame first; this short
                // pause lets them resume before the button state is set.
                yield return Yielders.GetWaitForSeconds(0.1f);
                UpdateSpinBtnStatus(response._freeNum, response._onceSpinCost, response._multiSpinCost, response._multiSpinCount);
            }
            else
            {
                Debug.LogError("SignInAwardView | RefreshSpineView_i failed. response null");
            }
            // Set even when the response is null, so IsSpinPanelInited only tells that a refresh
            // ran.
            _isSpinPanelInited = true;
        }

        public bool IsSpinPanelInited()
        {
            return _isSpinPanelInited;
        }

        /// <summary>
        /// The awards are sorted through the model first, so slot order follows that sort. When
        /// there are more awards than created items, only the missing items are created,
        /// asynchronously. Otherwise each existing item is updated in place and shown if hidden.
        /// Awards past the tenth slot get no item, because InstanceRewardItem checks the slot
        /// count.
        /// </summary>
        private void RefreshRewardItemList(SignInSpinAwardList list)
        {
            if (list == null || list._awardsList == null || list._awardsList.Count <= 0)
            {
                return;
            }
            SignInAwardModel.Instance.SignInSpineInfoSort(list);
            if (_rewardItemList.Count < list._awardsList.Count)
            {
                for (int i = _rewardItemList.Count; i < list._awardsList.Count; i++)
                {
                    StartCoroutine(InstanceRewardItem(i, list._awardsList[i]));
                }
            }
            else
            {
                for (int i = 0; i < list._awardsList.Count; i++)
                {
                    _rewardItemList[i].SetAwardInfo(list._awardsList[i]);
                    if (_rewardItemList[i].gameObject.activeSelf == false)
                    {
                        _rewardItemList[i].Show();
                    }
                }
            }
        }

        /// <summary>
        /// Waits one frame, then loads the prefab once and parents a new instance to slot i with an
        /// identity local transform. The item is initialised, gets the special background for slots
        /// 0 and 5, and is appended to _rewardItemList, so the list order follows the order in
        /// which these coroutines complete.
        /// </summary>
        private IEnumerator InstanceRewardItem(int i, SignInSpinAward _signAwardItem)
        {
            yield return null;
            if (_prefab == null)
            {
                _prefab = LoadPrefabSync("Reward_Item");
            }

            if (_prefab != null)
            {
                GameObject item = Instantiate(_prefab);
                if (item != null && _rewardGoList.Count > i)
                {
                    item.transform.SetParent(_rewardGoList[i].transform);
                    if (item.activeInHierarchy)
                    {
                        item.SetActive(false);
                    }

                    item.transform.localScale = Vector3.one;
                    item.transform.localRotation = Quaternion.identity;
                    item.transform.localPosition = Vector3.zero;
                    SignInAwardItem awardItem = item.AddComponent<SignInAwardItem>();
                    if (awardItem != null)
                    {
                        awardItem.Init();
                        awardItem.SetItemBg(i);
                        _rewardItemList.Add(awardItem);
                        awardItem.SetAwardInfo(_signAwardItem);
                        if (awardItem.gameObject.activeInHierarchy == false)
                        {
                            awardItem.Show();
                        }
                    }
                }
            }
        }

        private GameObject _watermarkBg1;
        private GameObject _watermarkBg2;

        /// <summary>
        /// A freeNum above zero selects free mode: the tip and the free panel show and the paid
        /// panel hides; otherwise the paid panel shows with localized costs. Panels change only
        /// when their state differs, and the free effects follow the free panel only on such a
        /// change. Example: with 300 coins and costs of 100 and 500, only the single-spin button is
        /// enabled.
        /// </summary>
        public void UpdateSpinBtnStatus(int freeNum, long onceSpinCost, long multiSpinCost, int multiCount)
        {
            bool isFree = freeNum > 0;
            if (_texTip != null && _texTip.activeSelf != isFree)
            {
                _texTip.SetActive(isFree);
            }
            if (null != _freeSpinBtnPanel && _freeSpinBtnPanel.activeSelf != isFree)
            {
                _freeSpinBtnPanel.SetActive(isFree);
                ShowFreeBtnEffect(isFree);
            }

            if (null != _costSpinBtnPanel && _costSpinBtnPanel.activeSelf == isFree)
            {
                _costSpinBtnPanel.SetActive(!isFree);
            }

            if (!isFree)
            {
                string onceCost = FormatUtil.GetFormatSize(onceSpinCost);
                string multiCost = FormatUtil.GetFormatSize(multiSpinCost);
                _onceSpinBtn._titleText.text = string.Format(
                    LocalizationManager.Instance().GetLocalizationText("SingleLottery"), onceCost);
                _multiSpinBtn._titleText.text = string.Format(
                    LocalizationManager.Instance().GetLocalizationText("FiveLottery"), multiCost, multiCount);

                SetOnceSpinBtnEnable(SignInAwardModel.Instance._currentCoins >= onceSpinCost);
                SetMultiSpinBtnEnable(SignInAwardModel.Instance._currentCoins >= multiSpinCost);
            }
        }

        public void SetOnceSpinBtnEnable(bool bEnable)
        {
            if (null != _onceSpinBtn)
            {
                _onceSpinBtn.SetEnable(bEnable);
            }
        }

        public void SetMultiSpinBtnEnable(bool bEnable)
        {
            if (null != _multiSpinBtn)
            {
                _multiSpinBtn.SetEnable(bEnable);
            }
        }

        public void SetFreeSpinBtnEnable(bool bEnable)
        {
            if (null != _freeRollButton)
            {
                _freeRollButton.interactable = bEnable;
            }
        }

        /// <summary>
        /// Writes the label only when the formatted text changed.
        /// </summary>
        public void SetCoins(long coinNum)
        {
            string coinStr = FormatUtil.GetFormatSize(coinNum);
            if (_coinCount != null && !_coinCount.text.Equals(coinStr))
            {
                _coinCount.text = coinStr;
            }
        }

        /// <summary>
        /// Indices outside the created items are ignored. The light is reparented without keeping
        /// its world position, so it sits centred at unit scale on the lit item.
        /// </summary>
        private void SetOneAwardHightLight(int localIndex)
        {
            if (localIndex >= 0 && localIndex < _rewardItemList.Count && _awardItemLight != null)
            {
                _awardItemLight.transform.SetParent(_rewardItemList[localIndex].transform, false);
                _awardItemLight.transform.localPosition = Vector3.zero;
                _awardItemLight.transform.localScale = Vector3.one;
                if (_awardItemLight.activeSelf == false)
                {
                    _awardItemLight.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Slot number 10 becomes 0 because the loop compares the target with its index after
        /// wrapping. After the highlight task, the five-spin pace is set for any later queued spin
        /// in the same request.
        /// </summary>
        private IEnumerator PlayTurnHightLight(int targetIndex)
        {
            Debug.Log("PlayTurnAnimation1");
            yield return ShowTurnHightLightAnim(targetIndex == 10 ? 0 : targetIndex);
            Debug.Log("PlayTurnAnimation2");
            _initSpeedSec = 0;
            _deltaSec = 0.003f;
            
            _targetSec = 0.2f;
        }

        /// <summary>
        /// Returns a task that WaitForHightLightAnima finishes when the highlight stops on the
        /// target.
        /// </summary>
        public CoroutineSynTask ShowTurnHightLightAnim(int targetIndex)
        {
            CoroutineSynTask task = CoroutineSynTask.Create();
            StartCoroutine(WaitForHightLightAnima(task, targetIndex));
            return task;
        }

        /// <summary>
        /// Each step lights _curLotteryLocalIndex, waits the current step time, adjusts the timing
        /// and then advances, wrapping at the item count. It stops when the advanced index equals
        /// targetIndex and the wait has reached _targetSec, so the last lit item is targetIndex -
        /// 1, or the last item when targetIndex is 0. Example: a target of 3 stops right after item
        /// 2 (Reward_3) is lit, which matches the 1-based value stored by SetLotteryAnim.
        /// </summary>
        private IEnumerator WaitForHightLightAnima(CoroutineSynTask task, int targetIndex)
        {
            bool isEnd = false;
            while (!isEnd)
            {
                SetOneAwardHightLight(_curLotteryLocalIndex);
                yield return Yielders.GetWaitForSeconds(_initSpeedSec);

                if (_targetSec > _initSpeedSec)
                {
                    _initSpeedSec += _deltaSec;
                    // Keeps the divisor below from being zero.
                    if (_downTargetScale == 0)
                    {
                        _downTargetScale = 2.174f;
                    }

                    // Past this threshold the growth itself grows, which gives the braking effect.
                    if (_initSpeedSec > _targetSec / _downTargetScale)
                    {
                        _deltaSec += _downRate;
                    }
                }

                if (++_curLotteryLocalIndex == _rewardItemList.Count)
                {
                    _curLotteryLocalIndex = 0;
                }

                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                isEnd = _curLotteryLocalIndex == targetIndex && _targetSec <= _initSpeedSec;
            }

            // The target is passed on unchanged; PumpingAnimation maps 0 back to the last slot.
            task.Finish();
            PumpingAnimation(targetIndex);
        }

        /// <summary>
        /// A null reply only restores the buttons. Otherwise the reward id is matched to a slot: if
        /// a match was queued, the free button is disabled and the highlight starts toward it, and
        /// if not, the buttons are restored.
        /// </summary>
        public void PlayFreeSpinAnimation(SignInFreeRewardResponse info)
        {
            if (info == null)
            {
                ShowOtherBtnIsClick(true);
                return;
            }

            _lotteriedRewardIds.Clear();
            _lotteryIndexs.Clear();
            SetLotteryAnim(info._rewardId.ToString(), info._rewardResp);

            if (_lotteryIndexs.Count > 0)
            {
                SetFreeSpinBtnEnable(false);
                StartCoroutine(PlayTurnHightLight(_lotteryIndexs[0]));
                _lotteryIndexs.Remove(_lotteryIndexs[0]);
            }
            else
            {
                ShowOtherBtnIsClick(true);
            }
        }

        /// <summary>
        /// An empty reply only restores the buttons. Each reward id is matched in reply order and
        /// paired with the response entry at the same index, or with null when that list is
        /// shorter; ids are matched only when the response list exists. The first queued slot
        /// starts the highlight, and LotteryFinish plays the rest in order.
        /// </summary>
        public void PlayCostSpinAnimation(SignInChipsRewardResponse info)
        {
            if (info == null || info._rewardIds == null || info._rewardIds.Count <= 0)
            {
                ShowOtherBtnIsClick(true);
                return;
            }

            SetOnceSpinBtnEnable(false);
            SetMultiSpinBtnEnable(false);

            _lotteriedRewardIds.Clear();
            _lotteryIndexs.Clear();
            for (int i = 0; i < info._rewardIds.Count; i++)
            {
                CommonGetRewardResp rewardresp = null;
                if (info._rewardRespList != null)
                {
                    if (i < info._rewardRespList.Count)
                    {
                        rewardresp = info._rewardRespList[i];
                    }

                    SetLotteryAnim(info._rewardIds[i],rewardresp);
                }
            }

            if (_lotteryIndexs.Count > 0)
            {
                StartCoroutine(PlayTurnHightLight(_lotteryIndexs[0]));
                _lotteryIndexs.Remove(_lotteryIndexs[0]);
            }
            else
            {
                ShowOtherBtnIsClick(true);
            }
        }

        /// <summary>
        /// Finds the first item whose award id equals rewardId, attaches the response when there is
        /// one, and queues both the award and its 1-based slot number. With no match, the model's
        /// cached spin info is dropped, a wheel reload is requested and nothing is queued, so that
        /// id is left out of both the animation and the final popup.
        /// </summary>
        private void SetLotteryAnim(string rewardId, CommonGetRewardResp rewardResp)
        {
            bool isExist = false;
            for (int j = 0; j < _rewardItemList.Count; j++)
            {
                if (_rewardItemList[j].GetAwardInfo() != null && _rewardItemList[j].GetAwardInfo()._rewardId == rewardId)
                {
                    SignInSpinAward awardInfo = _rewardItemList[j].GetAwardInfo();
                    if (rewardResp != null)
                    {
                        awardInfo._rewardResp = rewardResp;
                    }

                    _lotteriedRewardIds.Add(awardInfo);
                    _lotteryIndexs.Add(j + 1);
                    isExist = true;
                    break;
                }
            }

            if (!isExist)
            {
                SignInAwardModel.Instance._signInSpineInfoResponse = null;
                dispatcher.Dispatch("LoadSignLotteryAward");
            }
        }

        /// <summary>
        /// Runs once the prize effect's length has elapsed. While slots remain queued it starts the
        /// next highlight. After the last one it re-enables all spin buttons and sorts the won
        /// awards: reward type "3" becomes a role entry, and everything else goes into a single
        /// reward popup.
        /// </summary>
        IEnumerator LotteryFinish(float time)
        {
            yield return Yielders.GetWaitForSeconds(time);
            _lotteryAnim.SetActive(false);
            if (_lotteryIndexs.Count > 0)
            {
                StartCoroutine(PlayTurnHightLight(_lotteryIndexs[0]));
                _lotteryIndexs.Remove(_lotteryIndexs[0]);
            }
            else
            {
                SetFreeSpinBtnEnable(true);
                SetOnceSpinBtnEnable(true);
                SetMultiSpinBtnEnable(true);
                roleInfolist.Clear();
                CommonRewardWindow info = new CommonRewardWindow();
                for (int i = 0; i < _lotteriedRewardIds.Count; ++i)
                {
                    SignInSpinAward awardInfo = _lotteriedRewardIds[i];
                    if (awardInfo != null)
                    {
                        // Role entries carry ownership, price and reward type from the attached
                        // response when one is present.
                        if (awardInfo._rewardType == "3")
                        {
                            TFBaseRoleInfo infoTemp = new TFBaseRoleInfo();
                            infoTemp.RoleID = awardInfo._roleOrPropId;
                            infoTemp.RoleName = awardInfo._rewardName;
                            if (awardInfo._rewardResp != null)
                            {
                                infoTemp.IsExist = awardInfo._rewardResp.IsExist;
                                infoTemp.DiscountPrice = awardInfo._rewardResp.DiscountPrice;
                                infoTemp.RewardType = awardInfo._rewardResp.RewardType;
                            }

                            roleInfolist.Add(infoTemp);
                        }
                        else
                        {
                            CommonRewardInfo rewardInfo = new CommonRewardInfo();
                            rewardInfo.m_type = awardInfo._rewardType;
                            rewardInfo.count = awardInfo._count;
                            rewardInfo.m_imgId = awardInfo._imgId;
                            rewardInfo.m_url = awardInfo._imgUrl;
                            if (info.m_rewardList == null)
                            {
                                info.m_rewardList = new List<CommonRewardInfo>();
                            }

                            info.m_rewardList.Add(rewardInfo);
                        }
                    }
                }


                // Confirming the popup moves on to RoleRewardView, which shows the queued roles.
                info._confirmBtnEvent = () => { RoleRewardView(); };

                if (info.m_rewardList.Count > 0)
                {
                    dispatcher.Dispatch("ShowReceiveRewardView", info);
                }
                else
                {
                    RoleRewardView();
                }
                // Restores the other buttons and hides the mask once the whole request has been
                // played.
                ShowOtherBtnIsClick(true);
            }
        }

        /// <summary>
        /// Target 0 maps back to _awardCount, so the effect goes on the last slot: 0 becomes 10,
        /// which is item 9. The prize effect is created from the prefab only when the scene object
        /// is missing; it is then moved to the item's world position and played. Its clip length
        /// becomes the delay for LotteryFinish, which is 0 when the index is out of range or no
        /// Animation is found.
        /// </summary>
        private void PumpingAnimation(int targetIndex)
        {
            float time = 0.0f;
            {
                int index = targetIndex == 0 ? _awardCount : targetIndex;
                if (index - 1 < _rewardItemList.Count && index - 1 >= 0)
                {
                    if (_awardItemLight.activeSelf)
                    {
                        _awardItemLight.SetActive(false);
                    }
                    if (_lotteryAnim == null)
                    {
                        _lotteryAnim = LoadPrefabSync("EF_Prize");
                        _lotteryAnim.transform.SetParent(_lotteryAnimParent.transform);
                        _lotteryAnim.transform.localScale = Vector3.one;
                        _lotteryAnim.transform.localRotation = Quaternion.identity;
                    }
                    _lotteryAnim.transform.position = _rewardItemList[index - 1].transform.position;
                    _lotteryAnim.SetActive(true);
                    if (_lotteryAnimation == null)
                    {
                        _lotteryAnimation = _lotteryAnim.GetComponent<Animation>();
                    }

                    if (_lotteryAnimation != null)
                    {
                        _lotteryAnimation.Play("EF_Prize");
                        time = _lotteryAnimation.GetClip("EF_Prize").length;
                    }

                    SoundManager.Instance().PlayActionSound("Common_EffectReward");
                }
            }

            StartCoroutine(LotteryFinish(time));
        }

        /// <summary>
        /// Shows one queued role per call, oldest first, for types "3" and "6". When the player
        /// already owns it, a tip appears and the role's DiscountPrice is paid out as a type "1"
        /// reward whose confirm calls this method again, so the queue drains one popup at a time. A
        /// role not yet owned opens the role show view with only that role. Other types are just
        /// removed from the queue.
        /// </summary>
        public void RoleRewardView()
        {
            if (roleInfolist.Count <= 0)
            {
                return;
            }

            TFBaseRoleInfo role = roleInfolist[0];
            roleInfolist.Remove(role);
            if (true == role.RewardType.Equals("6") || true == role.RewardType.Equals("3"))
            {
                if (role.IsExist)
                {
                    string sContent = "";
                    if (true == role.RewardType.Equals("3"))
                    {
                        sContent = LocalizationManager.Instance().GetLocalizationText("Own_Role");
                    }
                    else if (true == role.RewardType.Equals("6"))
                    {
                        sContent = LocalizationManager.Instance().GetLocalizationText("Own_Skin");
                    }

                    TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    param.Content = sContent;
                    param.ShowTime = 2.0f;
                    dispatcher.Dispatch("ShowCommonTip", param);
                    CommonRewardInfo rewardInfo = new CommonRewardInfo();
                    rewardInfo.m_type = "1";

                    long price = -1;
                    // TryParse writes 0 when parsing fails, so an unparsable price becomes 0
                    // rather than the initial -1.
                    Int64.TryParse(role.DiscountPrice, out price);
                    rewardInfo.count = price;
                    rewardInfo.m_imgId = FormatUtil.ChipImgId(price);

                    // The list is reused and cleared on each call, so only the current role's
                    // payout is shown.
                    if (_awardInfoList == null)
                    {
                        _awardInfoList = new List<CommonRewardInfo>();
                    }
                    else
                    {
                        _awardInfoList.Clear();
                    }

                    _awardInfoList.Add(rewardInfo);

                    CommonRewardWindow info = new CommonRewardWindow();
                    info.m_rewardList = _awardInfoList;
                    info._confirmBtnEvent = RoleRewardView;

                    dispatcher.Dispatch("ShowReceiveRewardView", info);
                }
                else
                {
                    if (_infolist == null)
                    {
                        _infolist = new List<TFBaseRoleInfo>();
                    }
                    else
                    {
                        _infolist.Clear();
                    }

                    _infolist.Add(role);
                    dispatcher.Dispatch("ShowRoleShowView",
                        CommonRoleShowView.WindowInfo().RoleInfos(_infolist).SetTitleType(RoleShowTitleType.GetRoleTitle).
                            BtnOneEvent("IsHaveRoleAward").ShowTwiceBtn(false));
                }
            }
        }

        /// <summary>
        /// Reports whether the view's Animation, which plays Common_Out on close, is running; false
        /// when there is none.
        /// </summary>
        public bool IsPlayingEnterAnimation()
        {
            bool _HasState = false;
            if (_animtion != null)
            {
                _HasState = _animtion.isPlaying;
            }

            return _HasState;
        }

        public void StopSignInAnimation()
        {
            if (null != _daysListView)
            {
                _daysListView.StopSignInRewardAnim();
            }
        }

        /// <summary>
        /// Delegates to the days list and returns its task so callers can wait for the sign-in
        /// reward animation.
        /// </summary>
        public CoroutineSynTask PlaySignInAnimation(long rewardCoins)
        {
            return _daysListView.PlaySignInRewardAnim(rewardCoins);
        }

        /// <summary>
        /// A null or empty record list leaves the ticker as it is. Otherwise any running Move
        /// coroutines, which are started by name, are stopped, both texts are placed, filled and
        /// set moving. With a single record only the first text moves.
        /// </summary>
        public void SetLotteryRecoredData(LotteryCarouselRecordResponse response)
        {
            if (response._recordList == null || response._recordList.Count <= 0)
            {
                return;
            }

            _lotteryCarouselRecordResponse = response;
            _recordIndex = 0;
            StopCoroutine("Move");
            float dis = Vector3.Distance(_recordPos2, _recordPos1);
            _recordItem1.transform.localPosition = _recordPos2;
            // The spacing is the distance between the two layout positions, so the second text
            // trails the first by that same gap.
            _recordItem2.transform.localPosition = new Vector3(_recordPos2.x + Math.Abs(dis), _recordPos2.y, _recordPos2.z);
            SetTextInfo(_recordItem1, response._recordList[_recordIndex]);
            SetTextMove(_recordItem1);
            _recordIndex++;
            if (response._recordList.Count <= _recordIndex)
            {
                return;
            }

            SetTextInfo(_recordItem2, response._recordList[_recordIndex]);
            SetTextMove(_recordItem2);
        }

        /// <summary>
        /// Names longer than seven characters are cut, for example "ABCDEFGHIJ" becomes "ABCDEFG…";
        /// the text is activated if hidden.
        /// </summary>
        private void SetTextInfo(Text text, LotteryRecordData data)
        {
            if (text != null)
            {
                string userName = data._userName;
                if (userName.Length > RECORD_USER_NAME_MAX_WIDTH)
                {
                    userName = string.Format("{0}{1}",userName.Substring(0, RECORD_USER_NAME_MAX_WIDTH).ToString(),"…");
                }
                text.text = string.Format(LocalizationManager.Instance().GetLocalizationText("SignInRewardRecord"),
                    userName, data._rewardName);
                if (text.gameObject.activeSelf == false)
                {
                    text.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Started by name so that SetLotteryRecoredData can stop it with StopCoroutine("Move").
        /// </summary>
        private void SetTextMove(Text item)
        {
            StartCoroutine("Move", item);
        }

        /// <summary>
        /// Moves the text toward _targetPos each frame until its x matches exactly, which
        /// MoveTowards reaches on its final step. The arriving text then takes the next record and
        /// restarts from _recordPos2. Once _recordIndex is on the last record, a new batch is
        /// requested instead and the text stays put. Example: with 5 records, the texts start on 0
        /// and 1, later arrivals take 2, 3 and 4, and the next arrival, at index 4, requests the
        /// reload.
        /// </summary>
        IEnumerator Move(Text item)
        {
            while (Math.Abs(item.transform.localPosition.x - _targetPos.x) > 0)
            {
                item.transform.localPosition =
                    Vector3.MoveTowards(item.transform.localPosition, _targetPos,
                        RECORD_ITEM_MOVE_SPEED * Time.deltaTime);
                yield return Yielders.EndOfFrame;
            }

            if (_recordIndex >= _lotteryCarouselRecordResponse._recordList.Count - 1)
            {
                dispatcher.Dispatch("LoadLotteryRecordInfo");
            }
            else
            {
                item.transform.localPosition = _recordPos2;
                _recordIndex++;
                SetTextInfo(item, _lotteryCarouselRecordResponse._recordList[_recordIndex]);
                SetTextMove(item);
            }
        }

        /// <summary>
        /// isShow true restores the close, exchange and help buttons and tells the model that no
        /// draw is running; false does the reverse. The mask over the spin buttons is shown exactly
        /// when isShow is false. With isAll false, only the mask changes.
        /// </summary>
        public void ShowOtherBtnIsClick(bool isShow, bool isAll = true)
        {
            if (isAll)
            {
                _closeBtn.enabled = isShow;
                _exchangeBtn.enabled = isShow;
                _helpBtn.enabled = isShow;
                SignInAwardModel.Instance.isCurrentLottery = !isShow;
            }
            if (_lotteryBtnMask.activeSelf == isShow)
            {
                _lotteryBtnMask.SetActive(!isShow);
            }
        }

        /// <summary>
        /// Toggles the three free-button effect objects; each one changes only when its hierarchy
        /// state differs.
        /// </summary>
        private void ShowFreeBtnEffect(bool isShow)
        {
            if (_freeEffectHalo != null && _freeEffectHalo.activeInHierarchy != isShow)
            {
                _freeEffectHalo.SetActive(isShow);
            }

            if (_freeEffectLight != null && _freeEffectLight.activeInHierarchy != isShow)
            {
                _freeEffectLight.SetActive(isShow);
            }

            if (_freeEffectStarts != null && _freeEffectStarts.activeInHierarchy != isShow)
            {
                _freeEffectStarts.SetActive(isShow);
            }
        }

        /// <summary>
        /// One prize slot with a background, icon, name and duration badge. It keeps its award so
        /// that SetLotteryAnim can match ids and unchanged fields are not reloaded.
        /// </summary>
        public class SignInAwardItem : UIView
        {
            private Image _itemBg;
            private Image _itemIcon;
            private Text _itemName;
            private Text _time;
            private Vector2 _orignIconSizeDelta;
            private SignInSpinAward _awardInfo;
            private const string REWARD_PRIZE_BG2 = "Prize_BG2";
            private const string REWARD_PRIZE_BG3 = "Prize_BG3";

            /// <summary>
            /// Must run before SetAwardInfo. The icon's original size is saved so it can be
            /// restored after images of other sizes load.
            /// </summary>
            internal void Init()
            {
                _itemBg = GetChildUIImage("Image_BG");
                _itemIcon = GetChildUIImage("Image_Icon");
                _itemName = GetChildUIText("Text_Prize");
                _time = GetChildUIText("Image_TimeBG/Text");
                _orignIconSizeDelta = _itemIcon.GetComponent<RectTransform>().sizeDelta;
                _itemIcon.preserveAspect = true;
            }

            /// <summary>
            /// Slots 0 and 5 get special backgrounds and name colours, and slot 0 also gets an
            /// Outline; every other slot keeps the prefab's look.
            /// </summary>
            public void SetItemBg(int index)
            {
                if (index == 0)
                {
                    if (_itemBg != null)
                    {
                        _itemBg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(REWARD_PRIZE_BG2);
                    }

                    if (_itemName != null)
                    {
                        _itemName.color = new Color(1f, 248f / 255, 180f / 255);
                        Outline light = _itemName.gameObject.AddComponent<Outline>();
                        if (light != null)
                        {
                            light.effectColor = new Color(236f / 255, 91f / 255, 34f / 255);
                        }
                    }
                }
                else if (index == 5)
                {
                    if (_itemBg != null)
                    {
                        _itemBg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(REWARD_PRIZE_BG3);
                    }

                    if (_itemName != null)
                    {
                        _itemName.color = new Color(12f / 255, 99f / 255, 144f / 255);
                    }
                }
            }

            /// <summary>
            /// The name is always updated. The duration badge is rebuilt only on first use or when
            /// the time changed: 0 shows the permanent text, a negative value hides the badge, and
            /// a positive one shows the count with Day for 1 and Days otherwise, so 7 gives 7
            /// followed by the Days text. The icon is reloaded only when the URL changed.
            /// </summary>
            public void SetAwardInfo(SignInSpinAward info)
            {
                _itemName.text = info._rewardName;
                if (_awardInfo == null || info._time != _awardInfo._time)
                {
                    if (info._time == 0)
                    {
                        if (_time.transform.parent != null && _time.transform.parent.gameObject.activeSelf == false)
                        {
                            _time.transform.parent.gameObject.SetActive(true);
                        }

                        _time.text = LocalizationManager.Instance().GetLocalizationText("Permanent");
                    }
                    else if (info._time < 0)
                    {
                        if (_time.transform.parent != null && _time.transform.parent.gameObject.activeSelf == true)
                        {
                            _time.transform.parent.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        string dayUnit = info._time == 1
                            ? LocalizationManager.Instance().GetLocalizationText("Day")
                            : LocalizationManager.Instance().GetLocalizationText("Days");
                        _time.text = string.Format("{0}{1}", info._time.ToString(), dayUnit);
                        if (_time.transform.parent != null && _time.transform.parent.gameObject.activeSelf == false)
                        {
                            _time.transform.parent.gameObject.SetActive(true);
                        }
                    }
                }

                if (_awardInfo == null || !info._imgUrl.Equals(_awardInfo._imgUrl))
                {
                    // A URL is loaded asynchronously: on success the saved size is restored and
                    // the icon shown, on failure the icon is hidden. Without a URL, a cached
                    // sprite is chosen by reward type and image id.
                    if (!string.IsNullOrEmpty(info._imgUrl))
                    {
                        LocalImageLoader.GetInstance().LoadImageTexture(
                        _itemIcon, info._imgUrl, EM_LocalLoaderType.ItemImg, (img, ret) =>
                            {
                                if (ret)
                                {
                                    _itemIcon.rectTransform.sizeDelta = _orignIconSizeDelta;
                                    if (_itemIcon.gameObject.activeSelf == false)
                                    {
                                        _itemIcon.gameObject.SetActive(true);
                                    }
                                }
                                else
                                {
                                    if (_itemIcon.gameObject.activeSelf == true)
                                    {
                                        _itemIcon.gameObject.SetActive(false);
                                    }
                                }
                            });
                    }
                    else
                    {
                        string iconName = LocalImageLoader.GetSpiriteNameByRewardType(info._rewardType, info._imgId);
                        _itemIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
                        _itemIcon.rectTransform.sizeDelta = _orignIconSizeDelta;
                    }
                }

                // Stored last so that the comparisons above see the previous award.
                _awardInfo = info;
            }

            public SignInSpinAward GetAwardInfo()
            {
                return _awardInfo;
            }
        }
    }
}
