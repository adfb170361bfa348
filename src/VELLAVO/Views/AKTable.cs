/*
 * Builds and drives the card-table overlay. Init records the screen size and finds or creates the
 * UI pieces under fixed scene paths. The public setters then update those pieces, and each one
 * does nothing, or logs an error, when its piece was not found. The ready countdown is a
 * TimerManager entry keyed C_COUNTDOWN that calls OnCountDownUpdate every second; its final tick
 * stops it and, 0.4 s later, sets IsGameNearlyStart. The entrance camera animation is the
 * Animation on the MainView object, played as a start part, an end part or a restore. Three flags
 * record which of these has run, and a coroutine fires the completion callbacks once each clip's
 * length has passed. StopAllCoroutines in Reset, ClearAllEnterAnim and OnDestroy cancels every
 * pending wait at once.
 */
using System;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 牌桌
/// </summary>

namespace VELLAVO.Views
{
    public class AKTable : UIView
    {
        /// <summary>
        /// Parent under which the countdown, the game-start effect, the common heap counter and the
        /// watch-mode panel are created; if GameObject.Find misses it, those fields stay null and
        /// their setters do nothing.
        /// </summary>
        private const string C_PARENT_ROOM_INFO = "MainView/UIRoot/RoomInfoPanel/Panel";

        private const string C_RES_COUNT_DOWN = "Ready_Countdown";
        private const string C_RES_ANIM_ENTER_1 = "Camera_Animation_Entrance1";         //牌桌入场1部分
        private const string C_RES_ANIM_ENTER_2 = "Camera_Animation_Entrance2";         //牌桌入场2部分
        private const string C_RES_ANIM_ENTER_RESTORE = "Camera_Animation_Entrance_Restore";  //牌桌动画恢复

        /// <summary>
        /// The adaptation variants replace the three clips above whenever IsSpecialRatio holds,
        /// that is, when width divided by height is under about 1.667.
        /// </summary>
        private const string C_RES_ANIM_ENTER_ADAPTATION_1 = "Camera_Animation_Entrance1_Adaptation";           //牌桌入场适配1部分
        private const string C_RES_ANIM_ENTER_ADAPTATION_2 = "Camera_Animation_Entrance2_Adaptation";           //牌桌入场适配2部分
        private const string C_RES_ANIM_ENTER_RESTORE_ADAPTATION = "Camera_Animation_Entrance_Restore_Adaptation";   //牌桌动画适配恢复            

        /// <summary>
        /// OnCountDownUpdate rewinds and replays the countdown clip and sound only on ticks whose
        /// remaining value is at or below this, so a countdown pulses on 3, 2 and 1.
        /// </summary>
        private const int C_COUNT_DOWN_LIMIT = 3;                              //倒计时时长限制
        /// <summary>
        /// How long DelayHideStartAnim waits after PlayGameStartAnim before it deactivates the
        /// game-start object.
        /// </summary>
        private const float C_START_ANIM_HIDE_TIME = 1.0f;                     //全场飘红关闭时间
        private const float C_DURATION_ANIM_ENTER_STARTPART = 0.84f;           //牌桌入场开始部分动画时长
        private const float C_DURATION_ANIM_ENTER_ENDPART = 0.67f;             //牌桌入场结束部分动画时长

        /// <summary>
        /// Seconds still to show; StartGameCountDown sets it, each tick shows it and then
        /// decrements it, and StopGameCountDown sets it to -1, so the initial 999 matters only
        /// before any countdown has run.
        /// </summary>
        private float m_TotalCountDownSecs = 999;
        private const string C_COUNTDOWN_ANIM_CLIP = "Ready_Countdown";
        /// <summary>
        /// Key shared by Register and both UnRegister calls, so StopGameCountDown and OnDestroy
        /// remove the same timer that StartGameCountDown added.
        /// </summary>
        private const string C_COUNTDOWN = "CountDown";
        private const float C_INTERVAL = 1.0f;
        /// <summary>
        /// Delay between the tick that finds no seconds left and IsGameNearlyStart turning true.
        /// </summary>
        private const float C_COUNTDOWN_NEARLY_SEC = 0.4f;      //倒计时快要结束的时间

        /// <summary>
        /// Read by DelayPlayEnterAnim_x when a clip's length has elapsed; the start part replaces
        /// it only with a non-null argument, while the end part always overwrites it, even with
        /// null, and it is never cleared after it runs.
        /// </summary>
        private System.Action m_ActionEnterAnimComplete = null;
        /// <summary>
        /// Stays set until replaced, so every later DelayPlayEnterAnim_x run calls it again 0.1 s
        /// after the main callback.
        /// </summary>
        private System.Action m_AddActionEnterAnimComplete = null;        //入场动画播放完的回调，在回调中继续处理其他动作

        /// <summary>
        /// Cleared whenever a countdown starts or stops; set only by CalEnterNearlyState, 0.4 s
        /// after the countdown reaches zero.
        /// </summary>
        public bool IsGameNearlyStart { get; set; }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Removes the countdown timer entry before the component goes away; otherwise only
        /// StopGameCountDown would remove it.
        /// </summary>
        protected override void OnDestroy()
        {
            TimerManager.Instance.UnRegister(C_COUNTDOWN);
            StopAllCoroutines();
            base.OnDestroy();
        }

        /// <summary>
        /// Resetting the three entrance flags lets PlayEnterAnimStartPart run again after a new
        /// Init.
        /// </summary>
        public void Init()
        {
            // Must come before InitView, because LoadCommonHeapInfoAsset calls AdaptUI, which lays
            // out from these sizes.
            _width = Screen.width;
            _height = Screen.height;

            m_HasPlayStartEnterAnim = false;
            m_HasPlayEndEnterAnim = false;
            m_HasPlayRestoreEnterAnim = false;

            InitView();
        }

        /// <summary>
        /// Returns the table to idle: stopping the countdown also clears IsGameNearlyStart, and a
        /// heap count of 0 hides the common counter.
        /// </summary>
        public void Reset()
        {
            StopGameCountDown();

            SetHeapCardCountInCommonStyle(0);

            SetWaitingStartTipsVisible(false);

            // This also cancels DelayHideStartAnim, the entrance callbacks and
            // CalEnterNearlyState, which is why the start effect is hidden directly below.
            this.StopAllCoroutines();
            if (null != m_ObjGameStartAnim && m_ObjGameStartAnim.activeSelf)
            {
                 m_ObjGameStartAnim.SetActive(false);
            }
        }

        /// <summary>
        /// Most pieces are created only while their field is null, so a repeated Init reuses them.
        /// </summary>
        private void InitView()
        {
            LoadCommonHeapInfoAsset();
            LoadWatchStyleAsset();
            // Room info is rebuilt when either text mesh is missing, because LoadRoomInfoAsset can
            // stop after finding only the blind text.
            if (null == m_textBlind || null == m_textRoomId)
                LoadRoomInfoAsset();
            if (null == m_ObjGameStartAnim)
                LoadStartAnimAsset();
            if (null == m_ViewJoinTips)
            {
                // The join-tip and empty-desk tip views are components added to this same
                // GameObject and initialised once.
                m_ViewJoinTips = gameObject.AddComponent<AKJoinTipsView>();
                m_ViewJoinTips.Init();
            }
            if (null == m_EmptyDeskTips)
            {
                m_EmptyDeskTips = gameObject.AddComponent<AKEmptyDeskTips>();
                m_EmptyDeskTips.Init();
            }
            if (null == m_ObjCountDown)
                LoadCountDownAsset();
            if (null == m_AnimEnter)
                LoadEnterAnimAsset();
            if (null == m_AnimEnter)
                LoadEnterAnimAsset();
            if (null == m_AnimEnter)
                LoadEnterAnimAsset();
            
            // The waiting tip lives under a fixed tips-panel path rather than C_PARENT_ROOM_INFO,
            // and it starts hidden until SetWaitingStartTipsVisible shows it.
            if (null == m_ObjTipsWaitingToStart)
            {
                GameObject objEmptyDeskPanel = GameObject.Find("MainView/UIRoot/TipsPanel/Empty_Desk_Panel");
                if (objEmptyDeskPanel != null)
                {
                    m_ObjTipsWaitingToStart = VELLAVO.Utils.GameObjectPool.CreateChildObj("Tip_Begin", objEmptyDeskPanel.transform);
                    if (null != m_ObjTipsWaitingToStart)
                        m_ObjTipsWaitingToStart.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Each line joins a localised prefix with the value, and the blind goes through
        /// FormatUtil.GetFormatSize first; a missing mesh is logged instead of throwing, and the
        /// other line is still written.
        /// </summary>
        public void SetRoomInfo(string blind, string roomId)
        {
            if (null != m_textRoomId)
            {
				m_textRoomId.text = string.Format("{0}{1}", Manager.LocalizationManager.Instance().GetLocalizationText("RoomIdPrefix"), roomId);
            }
            else
            {
                Debug.LogErrorFormat("m_textRoomId is null");
            }

            if (null != m_textBlind)
            {
                m_textBlind.text = string.Format("{0}{1}", Manager.LocalizationManager.Instance().GetLocalizationText("SmallBlindPrefix"), VELLAVO.Utils.FormatUtil.GetFormatSize(blind));
            }
            else
            {
                Debug.LogErrorFormat("m_textBlind is null");
            }
        }

        /// <summary>
        /// A count of 0 or less hides the counter and leaves its text unchanged; for example, 12
        /// shows the counter with "12", and Reset passes 0 to hide it.
        /// </summary>
        public void SetHeapCardCountInCommonStyle(int pCount)
        {
            if (null == m_ObjCommonHeapInfo)
                return;
            bool isVisible = pCount > 0;
            m_ObjCommonHeapInfo.SetActive(isVisible);
            if (isVisible && null != m_TextHeapInfo)
            {
                m_TextHeapInfo.text = pCount.ToString();
            }
        }

        /// <summary>
        /// Writes any value, 0 included, and never changes visibility; SetIfSelfWatchStyle decides
        /// whether it is seen.
        /// </summary>
        public void SetHeapCardCountInWatchStyle(int pCount)
        {
            if (null != m_TextWatchHeapInfo)
            {
                m_TextWatchHeapInfo.text = pCount.ToString();
            }
        }

        /// <summary>
        /// Swaps which of the two counters is active; leaving watch mode shows the common counter
        /// even when it holds no count, until SetHeapCardCountInCommonStyle(0) hides it again.
        /// </summary>
        public void SetIfSelfWatchStyle(bool bWatchStyle)
        {
            if (bWatchStyle)
            {
                if (null != m_ObjCommonHeapInfo)
                    m_ObjCommonHeapInfo.SetActive(false);
                if (null != m_ObjWatchMode)
                    m_ObjWatchMode.SetActive(true);
            }
            else
            {
                if (null != m_ObjCommonHeapInfo)
                    m_ObjCommonHeapInfo.SetActive(true);
                if (null != m_ObjWatchMode)
                    m_ObjWatchMode.SetActive(false);
            }
        }

        /// <summary>
        /// Stopping the countdown first hides it, so it does not overlap the start effect, which
        /// stays visible for C_START_ANIM_HIDE_TIME.
        /// </summary>
        public void PlayGameStartAnim()
        {
            StopGameCountDown();

            if (null != m_ObjGameStartAnim)
            {
                m_ObjGameStartAnim.SetActive(true);
                this.StartCoroutine(DelayHideStartAnim());
            }
        }

        /// <summary>
        /// Two countdowns run side by side: the TimerManager tick drives the text and animation,
        /// while CountDownHelper times the same span from the real-time clock for
        /// GetStartAnimRemainTime. With time 8 the ticks show 8 down to 1, and the next tick stops
        /// everything.
        /// </summary>
        public void StartGameCountDown(int time)
        {
            IsGameNearlyStart = false;

            m_TotalCountDownSecs = time;

            TimerManager.Instance.Register(C_COUNTDOWN, -1, C_INTERVAL, OnCountDownUpdate);
            if (null != m_CompReadyCountDown)
                m_CompReadyCountDown.StartCountDown(time);
        }

        /// <summary>
        /// Reads 0 when there is no helper, and also after StopGameCountDown, because that hides
        /// the countdown object the helper sits on.
        /// </summary>
        public int GetStartAnimRemainTime()
        {
            if (null == m_CompReadyCountDown)
                return 0;

            return m_CompReadyCountDown.GetCurCountDownSec();
        }

        public void StopGameCountDown()
        {
            TimerManager.Instance.UnRegister(C_COUNTDOWN);
            if (null != m_ObjCountDown)
            {
                m_ObjCountDown.SetActive(false);
            }
            // Jumps the countdown clip to its end, samples that frame with the state enabled and
            // then disables it, so the objects are left in the clip's final pose rather than
            // mid-pulse.
            if (null != m_AnimCountDown)
            {
                m_AnimCountDown["Ready_Countdown"].time = m_AnimCountDown.clip.length;
                m_AnimCountDown["Ready_Countdown"].enabled = true;
                m_AnimCountDown.Sample();
                m_AnimCountDown["Ready_Countdown"].enabled = false;
            }

            IsGameNearlyStart = false;

            // -1 marks that no countdown is running.
            m_TotalCountDownSecs = -1;
        }

        /// <summary>
        /// Runs once: the flag is set here and also by ClearAllEnterAnim. A missing clip returns
        /// before the flag is set, so a later call can retry. A null callback keeps whichever
        /// callback was stored before.
        /// </summary>
        public void PlayEnterAnimStartPart(System.Action pOnAnimComplete = null)
        {
            if (m_HasPlayStartEnterAnim)
                return;

            if (null == m_AnimEnter)
                LoadEnterAnimAsset();
            if (null != m_AnimEnter)
            {
                string animName = IsSpecialRatio() ? C_RES_ANIM_ENTER_ADAPTATION_1 : C_RES_ANIM_ENTER_1;
                AnimationClip clip = m_AnimEnter.GetClip(animName);
                if (null == clip)
                    return;

                m_AnimEnter.Play(animName);
                StartCoroutine(DelayPlayEnterAnim_x(clip.length));

                if (null != pOnAnimComplete)
                {
                    m_ActionEnterAnimComplete = pOnAnimComplete;
                }
                m_HasPlayStartEnterAnim = true;
            }
        }

        /// <summary>
        /// Always true after a restore. Otherwise it is true when the end part is not pending and
        /// nothing is playing, which includes the state before any part has played: start not
        /// played makes GetNeedPlayEndPart false, so the result is true.
        /// </summary>
        public bool bFinishPlayEnterPartAni()
        {
            if (m_HasPlayRestoreEnterAnim)     //已执行动画回溯
                return true;

            return !GetNeedPlayEndPart() && !GetTablEnterAniPlayState();
        }

        /// <summary>
        /// True until the start part has played or been cleared, and false for good once a restore
        /// has run.
        /// </summary>
        public bool GetNeedPlayStartPart()
        {
            bool bNeedPlay = false;

            if (m_HasPlayRestoreEnterAnim)
            {
                bNeedPlay = false;
            }
            else
            {
                bNeedPlay = !m_HasPlayStartEnterAnim;
            }
            return bNeedPlay;
        }

        /// <summary>
        /// True only between the start part and the end part, and never after a restore.
        /// </summary>
        public bool GetNeedPlayEndPart()
        {
            bool bNeedPlay = false;

            if(m_HasPlayRestoreEnterAnim)
            {
                bNeedPlay = false;
            }
            else
            {
                bNeedPlay = m_HasPlayStartEnterAnim && !m_HasPlayEndEnterAnim;
            }

            return bNeedPlay;
        }

        /// <summary>
        /// Reports whether MainView's Animation is playing any clip at all, not only the entrance
        /// clips.
        /// </summary>
        public bool GetTablEnterAniPlayState()
        {
            if (null == m_AnimEnter)
                return false;

            return m_AnimEnter.isPlaying;
        }

        /// <summary>
        /// Has no flag guard, so it can replay, and it sets m_HasPlayEndEnterAnim only when the
        /// clip exists. Unlike the start part, it does not load m_AnimEnter when that is missing.
        /// </summary>
        public void PlayEnterAnimEndPart(System.Action pOnAnimComplete)
        {
            if (null != m_AnimEnter)
            {
                string animName = IsSpecialRatio() ? C_RES_ANIM_ENTER_ADAPTATION_2 : C_RES_ANIM_ENTER_2;
                AnimationClip clip = m_AnimEnter.GetClip(animName);
                if (null == clip)
                    return;

                m_AnimEnter.Play(animName);
                StartCoroutine(DelayPlayEnterAnim_x(clip.length));
                
                m_ActionEnterAnimComplete = pOnAnimComplete;
                m_HasPlayEndEnterAnim = true;
            }
        }

        /// <summary>
        /// The stored action also serves any DelayPlayEnterAnim_x wait already pending, since the
        /// field is read only when that wait ends.
        /// </summary>
        public void AddCompleteEnterEndAniEvent(System.Action pAddOnAnimComplete)
        {
            m_AddActionEnterAnimComplete = pAddOnAnimComplete;
        }

        /// <summary>
        /// Schedules no callbacks. Setting the restore flag makes both GetNeed methods false and
        /// bFinishPlayEnterPartAni true, whatever the start and end flags hold, but only when
        /// m_AnimEnter was already found.
        /// </summary>
        public void PlayRestoreEnterAnim()
        {
            if (null != m_AnimEnter)
            {
                string animName = IsSpecialRatio() ? C_RES_ANIM_ENTER_RESTORE_ADAPTATION : C_RES_ANIM_ENTER_RESTORE;
                m_AnimEnter.Play(animName);
                m_HasPlayRestoreEnterAnim = true;
            }
        }

        /// <summary>
        /// Stopping every coroutine drops the pending completion callbacks along with the countdown
        /// and start-effect waits. Marking both parts as played makes PlayEnterAnimStartPart a
        /// no-op and both GetNeed methods false.
        /// </summary>
        public void ClearAllEnterAnim()
        {
            if (null != m_AnimEnter)
            {
                m_AnimEnter.Stop();
                this.StopAllCoroutines();
                m_HasPlayStartEnterAnim = true;
                m_HasPlayEndEnterAnim = true;
            }
        }

        /// <summary>
        /// The tip methods below forward to the components that InitView adds, and they do nothing
        /// if those components were not created.
        /// </summary>
        public void ShowJoinTips(string pUserID)
        {
            if (null != m_ViewJoinTips)
                m_ViewJoinTips.ShowTips(pUserID);
        }
        public void RemoveJoinTips(string userId)
        {
            if(null != m_ViewJoinTips)
            {
                m_ViewJoinTips.RemoveWaitShowTipPlayer(userId);
            }
        }
        public void ClearAllJoinTips()
        {
            if (null != m_ViewJoinTips)
            {
                m_ViewJoinTips.ClearAllTips();
            }
        }

        public void ShowEmptyDeskTips(int countDownSec)
        {
            if (null != m_EmptyDeskTips)
                m_EmptyDeskTips.ShowCountDownText(countDownSec);
        }

        public void HideEmptyDeskTips()
        {
            if (null != m_EmptyDeskTips)
                m_EmptyDeskTips.Hide();
        }

        /// <summary>
        /// Both callbacks are read from their fields when each wait ends, so a callback replaced
        /// while the clip plays is the one that runs; the added callback follows 0.1 s after the
        /// main one.
        /// </summary>
        System.Collections.IEnumerator DelayPlayEnterAnim_x( float pTime)
        {
            yield return Yielders.GetWaitForSeconds(pTime);
			m_ActionEnterAnimComplete?.Invoke();

            yield return Yielders.GetWaitForSeconds(0.1f);
            m_AddActionEnterAnimComplete?.Invoke();
        }

        public void SetWaitingStartTipsVisible(bool bVisible)
        {
            if (null != m_ObjTipsWaitingToStart)
                m_ObjTipsWaitingToStart.SetActive(bVisible);
        }

        /// <summary>
        /// Wired to the watch-mode panel's button in LoadWatchStyleAsset, and it sends
        /// AKMenuChangeRoom through the view's event dispatcher.
        /// </summary>
        void OnClickChangeRoom()
        {
            dispatcher.Dispatch(ControlEvent.AKMenuChangeRoom);
        }

        private void OnCountDownUpdate(int pInterval)
        {
            // The CalEnterNearlyState coroutine starts before StopGameCountDown clears
            // IsGameNearlyStart, so the flag turns true 0.4 s after that clear.
            if (m_TotalCountDownSecs <= 0)
            {
                StartCoroutine(CalEnterNearlyState());
                StopGameCountDown();
                return;
            }

            if (null == m_TextsReadyCountDown)
                return;

            // Every Text gathered from the countdown object, inactive ones included, shows the
            // same number.
            for (int i = 0; i < m_TextsReadyCountDown.Length; ++i)
            {
                Text txt = m_TextsReadyCountDown[i];
                if (null != txt)
                {
                    txt.text = m_TotalCountDownSecs.ToString();
                }
            }

            // The countdown object appears on the first tick that still has seconds left.
            if (!m_ObjCountDown.activeSelf)
            {
                m_ObjCountDown.SetActive(true);
            }

            // Rewinding before each play restarts the clip every second, so each of the last
            // seconds gets its own pulse and sound.
            if (m_TotalCountDownSecs <= C_COUNT_DOWN_LIMIT)
            {
                if (null != m_AnimCountDown)
                {
                    m_AnimCountDown.Rewind(C_COUNTDOWN_ANIM_CLIP);
                    m_AnimCountDown.Play("Ready_Countdown");
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_CountDown");
                }
                else
                {
                    Debug.LogError("Animation CountDown is null");
                }
            }

            // The decrement comes after the display, so StartGameCountDown(3) shows 3, 2 and 1,
            // and the fourth tick sees 0 and stops.
            --m_TotalCountDownSecs;
        }

        /// <summary>
        /// If Reset, ClearAllEnterAnim or OnDestroy stops coroutines during this wait,
        /// IsGameNearlyStart stays false.
        /// </summary>
        private System.Collections.IEnumerator CalEnterNearlyState()
        {
            yield return Yielders.GetWaitForSeconds(C_COUNTDOWN_NEARLY_SEC);
            IsGameNearlyStart = true;
        }

        private System.Collections.IEnumerator DelayHideStartAnim()
        {
            yield return Yielders.GetWaitForSeconds(C_START_ANIM_HIDE_TIME);
            if (null != m_ObjGameStartAnim)
                m_ObjGameStartAnim.SetActive(false);
        }

        /// <summary>
        /// Defaults used until Init reads Screen.width and Screen.height; AdaptUI and
        /// IsSpecialRatio both read them.
        /// </summary>
        private float _width = 1280;
        private float _height = 720;

        /// <summary>
        /// Wider than 2:1, for example 2340x1080 at about 2.17, the counter is anchored about 27.6%
        /// across the top edge and offset to (-237, -50). Otherwise, for example 1920x1080 at about
        /// 1.78, its anchors are kept and it moves to (150, -50).
        /// </summary>
        private void AdaptUI(GameObject go)
        {
            Vector3 pos3D;
            if (_width/_height > 2.0f)
            {
                go.GetComponent<RectTransform>().anchorMin = new Vector2(0.2763889f, 1);
                go.GetComponent<RectTransform>().anchorMax = new Vector2(0.2763889f, 1);
                pos3D = go.GetComponent<RectTransform>().anchoredPosition3D;
                pos3D.x = -237;
                pos3D.y = -50;
                go.GetComponent<RectTransform>().anchoredPosition3D = pos3D;

            }
            else
            {
                pos3D = go.GetComponent<RectTransform>().anchoredPosition3D;
                pos3D.x = 150;
                pos3D.y = -50;
                go.GetComponent<RectTransform>().anchoredPosition3D = pos3D;
            }
        }

        /// <summary>
        /// For example, 1024x768 gives about 1.33 and picks the adaptation clips, while 1280x720
        /// gives about 1.78 and picks the normal ones.
        /// </summary>
        private bool IsSpecialRatio()
        {
            float fCurRatio = _width / _height;
            return fCurRatio < 1.6666666f;
        }

        /// <summary>
        /// RoomInfo is created under the 3D table object and uses TextMesh rather than UI Text. A
        /// missing Text_Blind child returns before the room id is looked up, which leaves both
        /// fields null.
        /// </summary>
        private void LoadRoomInfoAsset()
        {
            //加载房间信息prfb
            GameObject goBaseTable = GameObject.Find("MainView/ModelRoot/BaseScene/Root_Table/Table");
            if (null != goBaseTable)
            {
                GameObject goRoomInfo = VELLAVO.Utils.GameObjectPool.CreateChildObj("RoomInfo", goBaseTable.transform);
                if (null != goRoomInfo)
                {
                    goRoomInfo.SetActive(true);
                    Transform tfBlind = goRoomInfo.transform.Find("Text_Blind");
                    if (null == tfBlind)
                        return;
					m_textBlind = tfBlind.GetComponent<TextMesh>();
                    Transform tfRoomId = goRoomInfo.transform.Find("Text_RoomId");
                    if (null == tfRoomId)
                        return;
					m_textRoomId = tfRoomId.GetComponent<TextMesh>();
                }
            }
        }

        /// <summary>
        /// The entrance animation belongs to the root MainView object and is never created here; it
        /// stays null when that object, or its Animation component, is absent.
        /// </summary>
        private void LoadEnterAnimAsset()
        {
            GameObject goMainView = GameObject.Find("MainView");
            if (null != goMainView)
            {
                m_AnimEnter = goMainView.GetComponent<Animation>();
            }
        }

        /// <summary>
        /// Adding CountDownHelper to the countdown object ties the helper's activeInHierarchy check
        /// to whether the countdown is shown.
        /// </summary>
        private void LoadCountDownAsset()
        {
            GameObject objParent = GameObject.Find(C_PARENT_ROOM_INFO);
            if (null != objParent)
            {
                Transform tfParent = objParent.transform;

                m_ObjCountDown = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_COUNT_DOWN, tfParent);
                if (null != m_ObjCountDown)
                {
                    m_TextsReadyCountDown = m_ObjCountDown.transform.GetComponentsInChildren<Text>(true);
                    m_AnimCountDown = m_ObjCountDown.GetComponent<Animation>();
                    m_CompReadyCountDown = m_ObjCountDown.AddComponent<CountDownHelper>();
                }
            }
        }

        private void LoadStartAnimAsset()
        {
            if (null == m_ObjGameStartAnim)
            {
                GameObject objParent = GameObject.Find(C_PARENT_ROOM_INFO);

                if (null != objParent)
                {
                    m_ObjGameStartAnim = VELLAVO.Utils.GameObjectPool.CreateChildObj("GameStart", objParent.transform);
                }
            }
        }

        /// <summary>
        /// AdaptUI runs immediately on creation, so the sizes set in Init are already in effect;
        /// the heap text is the first Text found under the counter.
        /// </summary>
        private void LoadCommonHeapInfoAsset()
        {
            GameObject objParent = GameObject.Find(C_PARENT_ROOM_INFO);
            if (null != objParent)
            {
                m_ObjCommonHeapInfo = VELLAVO.Utils.GameObjectPool.CreateChildObj("ResiduePokerNum", objParent.transform);
                if (null != m_ObjCommonHeapInfo)
                {
                    AdaptUI(m_ObjCommonHeapInfo);
                    m_TextHeapInfo = m_ObjCommonHeapInfo.GetComponentInChildren<Text>();
                }
            }
        }

        /// <summary>
        /// The watch-mode heap text is the first Text and the change-room button is the first
        /// Button found under the panel.
        /// </summary>
        private void LoadWatchStyleAsset()
        {
            GameObject objParent = GameObject.Find(C_PARENT_ROOM_INFO);
            if (null != objParent)
            {
                m_ObjWatchMode = VELLAVO.Utils.GameObjectPool.CreateChildObj("Pfb_IntoTheNewRoom", objParent.transform);
                if (null != m_ObjWatchMode)
                {
                    m_ObjWatchMode.AddComponent<UIRectStretchHelper>();
                    m_TextWatchHeapInfo = m_ObjWatchMode.GetComponentInChildren<Text>();
                    var btn = m_ObjWatchMode.GetComponentInChildren<Button>();
                    if (null != btn)
                    {
                        btn.onClick.AddListener(OnClickChangeRoom);
                    }
                }
            }
        }

        #region variable
        /// <summary>
        /// ClearAllEnterAnim also sets this flag and the next, so "played" can also mean skipped.
        /// </summary>
        private bool m_HasPlayStartEnterAnim; //是否执行过开始动画
        private bool m_HasPlayEndEnterAnim;   //是否执行过结束动画
        private bool m_HasPlayRestoreEnterAnim;   //是否执行动画回溯

        /// <summary>
        /// The Animation on MainView, shared by the start part, the end part and the restore.
        /// </summary>
        private Animation m_AnimEnter = null;
        private Animation m_AnimCountDown = null;
        private CountDownHelper m_CompReadyCountDown;

        private GameObject m_ObjGameStartAnim;

        private TextMesh m_textBlind = null;
        private TextMesh m_textRoomId = null;

        private GameObject m_ObjCommonHeapInfo;
        private GameObject m_ObjCountDown = null;
        private GameObject m_ObjWatchMode;

        /// <summary>
        /// Gathered with inactive children included, so hidden digits are kept current too.
        /// </summary>
        private Text[] m_TextsReadyCountDown = null;
        private Text m_TextHeapInfo;
        private Text m_TextWatchHeapInfo;

        private AKJoinTipsView m_ViewJoinTips;
        private AKEmptyDeskTips m_EmptyDeskTips;

        private GameObject m_ObjTipsWaitingToStart;

        #endregion
    }
}
