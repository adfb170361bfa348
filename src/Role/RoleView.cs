/*
 * Wraps a character model on a UI view. ShowRoleView resolves the model's asset bundle and loads
 * it if needed, then InitModelObject initializes the AvatarPlugin, which holds the model and skin,
 * and the AnimPlugin, which holds clips and idle state. Init must run first, because it records
 * the model, skin and controller type and adds both plugin components that later calls go through.
 * Until v_IsModelObjectInited is set, ShowPokerModel, ForceToPlayingIdle and PlayAnimImmediately
 * hand their work to coroutines that poll once per frame. A DOTween sequence drives the hall idle
 * loop, which alternates a special idle clip with a fixed wait, is paused on disable and is killed
 * on destroy.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using VELLAVO.Views;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Role
{
    public class RoleView : UIView
    {
        /// <summary>
        /// 播放一次特殊Idle动画后，设置一定的间隔时间再循环播放
        /// </summary>
        private const float C_Hall_SPECIAL_IDLE_INTERVAL = 15f;

        #region PublicVariables

        /// <summary>
        /// Receives the RoleView whose model just finished initializing; InitModelObject invokes
        /// the stored instance after the render queue is set and before the saved idle animation
        /// resumes.
        /// </summary>
        public delegate void FinishLoadRoleCallback(RoleView _roleView);

        /// <summary>
        /// UI上显示的模型ID  , 厅内无猫
        /// </summary>
        public string v_ModelID { get { return m_ModelID; } set { m_ModelID = value; } }

        /// <summary>
        /// 模型的皮肤ID
        /// </summary>
        public string v_SkinID { get; set; }

        /// <summary>
        /// Any sex other than Male, including the enum's default value, yields the Female_ prefix.
        /// </summary>
        public string RoleSexAudioName
        {
            get
            {
                if (m_RoleSex == EM_RoleSex.Male)
                    return ("Male_");
                return ("Female_");
            }
        }

        public bool v_IsWatchStyle { get; set; }

        /// <summary>
        /// Reset by Init and set only by InitModelObject; the animation, poker and render-queue
        /// calls check it to decide whether to act now, wait or skip.
        /// </summary>
        public bool v_IsModelObjectInited { get; set; }

        #endregion

        #region PublicFuncs

        /// <summary>
        /// 显示ROLE，加载角色资源
        /// </summary>
        public void ShowRoleView()
        {
            // In the editor the model is initialized directly, with no bundle lookup or load, so
            // m_RoleAssetBundleName keeps its previous value.
            if(AssetCacheManager.IsInEditorMode())
            {
                InitModelObject();
                return;
            }
            
            // The bundle name is kept in a field because OnExtraAssetLoaded compares it with each
            // loaded bundle's name to recognize this role's bundle.
            m_RoleAssetBundleName = RoleAnimManager.GetInstance().GetRoleBundleName(v_ModelID);

            if (!string.IsNullOrEmpty(m_RoleAssetBundleName))
            {
                // A bundle already loaded as either an extra or a common bundle is initialized at
                // once; otherwise the load is requested and the listener added, and initialization
                // happens later in OnExtraAssetLoaded.
                if (AssetBundleManager.Instance().IsExtraAssetBundleLoaded(m_RoleAssetBundleName) ||
                    AssetBundleManager.Instance().IsCommonAssetBundleLoaded(m_RoleAssetBundleName))
                {
                    InitModelObject();
                } else
                {
                    AssetBundleManager.Instance().LoadExtraAssetBundle(m_RoleAssetBundleName);
                    UpdateAssetLoadListener(true);
                }
            }
            else
            {
                // 出现问题，说明配置中的角色与动画的映射表出现了异常，需要手动检查,不是角色模型资源的bundle
                Debug.LogErrorFormat("Assetbundle Name is Null:{0}", v_ModelID);
            }
        }

        public void SetShadowVisible(bool bVisible)
        {
            if (null != m_AvatarPlugin)
            {
                if (bVisible)
                    m_AvatarPlugin.ShowShadow();
                else
                    m_AvatarPlugin.HideShadow();
            }

        }

        #region 手势操作

        public void SetBoxColliderWork(bool pbWork)
        {
            if (m_BoxCollider != null)
                m_BoxCollider.enabled = pbWork;
        }

        /// <summary>
        /// Invokes the callback registered by InitClickListener; does nothing if none is set or
        /// after Clear has removed it.
        /// </summary>
        public void PlayRaycastClickEvent()
        {
            if (m_OnClickRole != null)
                m_OnClickRole();
        }

        #endregion

        #region 人物动画表现

        /// <summary>
        /// Builds a two-step task: first wait until the model is initialized, with 5 passed to
        /// WaitTimeout, then play the enter effect for another player's role only, and in every
        /// case start the Win animation.
        /// </summary>
        public MultiSequenceSyncTask PlayEnterAnimEff(bool bSelf)
        {
            CoroutineWaitStateTask waitEntryIdleTask = CoroutineWaitStateTask.Create();
            waitEntryIdleTask.SetStateCallback(
                (param) =>
                {
                    return v_IsModelObjectInited;
                }).WaitTimeout(5);

            CoroutineCustomTask playEnterAniTask = CoroutineCustomTask.Create();
            playEnterAniTask.SetTargetCallback(
                (param) =>
                {
                    if (!bSelf)
                        PlayEnterEff();
                    PlayCommonAnim(EM_RoleAnimType.Win);
                    return 0f;
                });

            MultiSequenceSyncTask playEnterAniTask2 = MultiSequenceSyncTask.Create();
            playEnterAniTask2.Append(waitEntryIdleTask).Append(playEnterAniTask);

            return playEnterAniTask2;
        }

        public void PlayEnterEff()
        {
            if (null == m_AvatarPlugin) return;
            m_AvatarPlugin.PlayEnterEffect(m_RoleSex);
        }

        #region Poker
        public void SetCanPlayTouchAnimState(bool pCanPlay)
        {
        }

        /// <summary>
        /// Returns without effect if Init has not added the plugin; before the model is ready the
        /// count is handed to a coroutine that applies it once initialization finishes.
        /// </summary>
        public void ShowPokerModel(int pNum)
        {
            if (null == m_AvatarPlugin) return;

            if (v_IsModelObjectInited)
                m_AvatarPlugin.ShowPokerModel(pNum);
            else
                StartCoroutine(WaitForInitWithIntParam(m_AvatarPlugin.ShowPokerModel, pNum));
        }

        public void HidePokerModel(float pDelayTime)
        {
            StartCoroutine(DelayHidePokerModel(pDelayTime));
        }

        /// <summary>
        /// After the delay, a count of 0 is passed to ShowPokerModel and the idle animation is
        /// switched to EnterIdle.
        /// </summary>
        private IEnumerator DelayHidePokerModel(float pDelayTime)
        {
            yield return Yielders.GetWaitForSeconds(pDelayTime);
            m_AvatarPlugin.ShowPokerModel(0);
            PlayIdleAnim(EM_RoleAnimType.EnterIdle);
        }


        #endregion

        /// <summary>
        /// 界面UI的RenderQueue设置
        /// </summary>
        public void SetAkGameModelRenderQueue()
        {
            // Render queues are set on the loaded model's materials, so nothing happens before
            // InitModelObject; that method calls this again right after setting the flag.
            if (!v_IsModelObjectInited)
                return;
            if (v_IsWatchStyle)
                SetBlurMatView();
            else
                SetNormalMatView();
        }

        /// <summary>
        /// 设置RoleView正常状态
        /// </summary>
        public void SetNormalMatView()
        {
            m_AvatarPlugin.SetMaterialRenderQueue(2000);
        }

        /// <summary>
        /// 设置RoleView模糊状态
        /// </summary>
        public void SetBlurMatView()
        {
            m_AvatarPlugin.SetMaterialRenderQueue(500);
        }

        #endregion

        #endregion

        #region 初始化相关

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pModelId"></param>
        /// <param name="pSkinID"></param>
        /// <param name="type"></param>
        public void Init(string pModelId, string pSkinID, AnimControllType type = AnimControllType.RoomController)
        {
            v_ModelID = pModelId;
            v_SkinID = pSkinID;
            m_initAnimCtrl = type;
            // Resetting the flag makes deferred animation calls wait for the new model instead of
            // acting on the previous one.
            v_IsModelObjectInited = false;
            // Sex is looked up from the model ID and later selects the enter effect and the audio
            // prefix.
            m_RoleSex = RoleAnimManager.GetInstance().GetRoleSex(pModelId);

            InitView();
        }

        /// <summary>
        /// 初始化View节点
        /// </summary>
        private void InitView()
        {
            // Components are added only when missing, so calling Init again on the same object
            // reuses the existing plugins.
            if (null == m_AvatarPlugin)
                m_AvatarPlugin = gameObject.AddComponent<AvatarPlugin>();

            if (null == m_AnimPlugin)
                m_AnimPlugin = gameObject.AddComponent<AnimPlugin>();
        }

        /// <summary>
        /// 初始化碰撞器
        /// </summary>
        public void InitCollider()
        {
            // Reuses an existing BoxCollider or adds one, then sizes and enables it from the
            // center and size looked up by model ID, so v_ModelID must already be set by Init.
            m_BoxCollider = GetComponent<BoxCollider>();
            if (m_BoxCollider == null)
            {
                m_BoxCollider = gameObject.AddComponent<BoxCollider>();
            }

            if (m_BoxCollider != null)
            {
                Vector3 colliderCenter, colliderSize;
                RoleAnimManager.GetInstance().GetCollider(v_ModelID, out colliderCenter, out colliderSize);
                m_BoxCollider.center = colliderCenter;
                m_BoxCollider.size = colliderSize;
                m_BoxCollider.enabled = true;
            }
        }

        public void InitClickListener(System.Action pAct)
        {
            m_OnClickRole = pAct;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Both plugins are cleared but kept as components, and the IDs are blanked, so Init
            // must be called again before ShowRoleView can load a new model.
            if (null != m_AnimPlugin)
                m_AnimPlugin.Clear();
            if (null != m_AvatarPlugin)
                m_AvatarPlugin.Clear();

            v_ModelID = string.Empty;
            v_SkinID = string.Empty;
            m_OnClickRole = null;
        }
        #endregion

        #region Animation Control

        /// <summary>
        /// 播放动画，返回播放的动画长度
        /// </summary>
        /// <param name="pType"></param>
        public float PlayCommonAnim(EM_RoleAnimType pType)
        {
            // Returns the clip length so callers can schedule follow-up actions; the result is 0
            // when the animation plugin is missing.
            if (null != m_AnimPlugin)
            {
                m_AnimPlugin.PlayAnimation(pType);
                return m_AnimPlugin.GetClipLength(pType);
            }
            return 0;
        }

        /// <summary>
        /// 与平常Idle动作部同的状态，用于表现特殊动画,注意rolemodel的Idle动作需要配置配置Forever接口
        /// 播放完动画后,如果IdleAni被修改，将无法恢复
        /// </summary>
        /// <param name="pType"></param>
        public void PlayIdleAnim(EM_RoleAnimType pType)
        {
            if (null != m_AnimPlugin)
                m_AnimPlugin.PlayIdleAnim(pType);
        }

        /// <summary>
        /// 停止大厅特殊Idle动作的循环
        /// 参数bKill用于决定是暂停动作、还是完全杀掉动作
        /// </summary>
        /// <param name="bKill"></param>
        public void StopHallSpecialIdleAni(bool bKill = false)
        {
            // With bKill false the sequence is only paused and stays stored, so
            // LoopDelayPlayHallSpecialIdleAni can restart it; with bKill true it is killed without
            // completing and the field is cleared so the next loop builds a new sequence.
            if (_seqLoopPlaySpecialIdleAni == null)
                return;
            if (bKill)
            {
                _seqLoopPlaySpecialIdleAni.Kill(false);
                _seqLoopPlaySpecialIdleAni = null;
            }
            else
            {
                _seqLoopPlaySpecialIdleAni.Pause();
            }
        }

        /// <summary>
        /// 延时播放特殊Idle动作，方便修改一定的间隔时间
        /// </summary>
        public void LoopDelayPlayHallSpecialIdleAni()
        {

            // On an inactive object the loop is paused instead of scheduled, which ends the cycle
            // until something calls this again.
            if (!gameObject.activeInHierarchy)
            {
                StopHallSpecialIdleAni(false);
                return;
            }

            Debug.Log("start LoopDelayPlayHallSpecialIdleAni");
            if (_seqLoopPlaySpecialIdleAni != null)
            {
                // Because the sequence is created with auto-kill off, it survives finishing and
                // Restart replays the same interval and callback.
                _seqLoopPlaySpecialIdleAni.Restart(true);
            }
            else
            {
                // The wait is C_Hall_SPECIAL_IDLE_INTERVAL, 15 seconds, and the callback calls
                // PlayHallSpecialIdleAnim with its defaults, so bLoop is true and the cycle
                // continues.
                _seqLoopPlaySpecialIdleAni = DOTween.Sequence().AppendInterval(C_Hall_SPECIAL_IDLE_INTERVAL).AppendCallback(delegate {
                    PlayHallSpecialIdleAnim();
                }).SetAutoKill(false);
            }

        }

        /// <summary>
        /// 通过SetIdleAnim改变动作 或者 使用PlayIdleAnim（真实状态下Model的Idle动作都应该以SetIdleAnim或者PlayIdleAnim为准）
        /// 播放程序启动时的动作见接口SetIdleAnim()配合PlaySpecialAnim()
        /// </summary>
        /// <param name="aniType">Specific Animation clip Type</param>
        /// <returns> how long the aniType action really lasts</returns>
        public float PlayHallSpecialIdleAnim(bool bLoop = true, EM_RoleAnimType aniType = EM_RoleAnimType.Idle)
        {
            // Three early exits return 0 and schedule nothing, so the loop ends: an inactive
            // object, a missing animation plugin, or a role not currently in its idle state.
            if (!gameObject.activeInHierarchy)
            {
                return 0;
            }

            if (m_AnimPlugin == null)
            {
                return 0;
            }

            //只有正常站立的情况下才可以播放特殊的idle
            if (!m_AnimPlugin.IsPlayingIdleAnim())
            {
                return 0;
            }

            float aniLength = 0;
            // Idle acts as a request for a random special clip: Random.Range(0, 10) yields 0 to 9,
            // even values pick HallSpeact and odd ones HallSpeact1, five chances in ten each; for
            // example 7 gives HallSpeact1.
            if (aniType.Equals(EM_RoleAnimType.Idle))
            {
                int rand = UnityEngine.Random.Range(0, 10);
                aniType = (rand % 2 == 0 ? EM_RoleAnimType.HallSpeact : EM_RoleAnimType.HallSpeact1);
            }

            PlayAnimImmediately(aniType);
            aniLength = GetClipLength(aniType);

            if (bLoop)
            {
                // This sequence is not stored in a field; after the clip's length it calls
                // LoopDelayPlayHallSpecialIdleAni, which then waits the fixed interval, so a
                // 3-second clip leads to the next special idle about 18 seconds after this one
                // started.
                DOTween.Sequence().AppendInterval(aniLength).AppendCallback(LoopDelayPlayHallSpecialIdleAni);
            }

            return aniLength;
        }

        /// <summary>
        /// 直接播放动画片段，表现上会出model切换时瞬移的bug，从一个动作跳到另一个动作, 除非是想明确的需求下，需要立刻播放动画，否则推荐使用其他播放动画接口
        /// </summary>
        /// <param name="pType"></param>
        public void PlayAnimImmediately(EM_RoleAnimType pType)
        {
            if (m_AnimPlugin == null)
                return;

            // If the model is not yet initialized, the coroutine runs ForceToRoomIdleType once
            // initialization completes.
            if (!v_IsModelObjectInited)
            {
                StartCoroutine(WaitForInit(m_AnimPlugin.ForceToRoomIdleType));
            }
            else if(null != m_AnimPlugin)
            {
                m_AnimPlugin.PlayAnimationImmediately(pType);
            }
        }

        public float GetClipLength(EM_RoleAnimType pType)
        {
            if (null == m_AnimPlugin) return 0f;
            return m_AnimPlugin.GetClipLength(pType);
        }

        /// <summary>
        /// 是否正在播放该动作
        /// </summary>
        public bool GetIfPlayingAnim(EM_RoleAnimType pType)
        {
            if (null == m_AnimPlugin) return false;
            return m_AnimPlugin.GetIfPlayingAnim(pType);
        }

        /// <summary>
        /// 延时播放一个动作，返回整个动作时间(Animation片段拼接的总动作时间;延时时间)
        /// </summary>
        /// <returns>The play anim.</returns>
        /// <param name="pType">P type.</param>
        /// <param name="pDelayTime">P delay time.</param>
        public float DelayPlayAnim(EM_RoleAnimType pType, float pDelayTime = 0f)
        {
            // A positive delay defers playback to a coroutine; zero or a negative delay plays at
            // once.
            if (pDelayTime > 0)
            {
                //延时播放动作
                StartCoroutine(DelayToPlayAnim(pType, pDelayTime));
            }
            else if (m_AnimPlugin != null)
            {
                m_AnimPlugin.PlayAnimation(pType);
            }

            float aniTime = 0;
            if (m_AnimPlugin != null)
            {
                aniTime = m_AnimPlugin.GetClipLength(pType);
            }

            // The clip length is read now even when playback is delayed; a 1.5-second clip with a
            // 0.5-second delay returns 2.0, and with no plugin the result is just the delay.
            return aniTime + pDelayTime;
        }

        /// <summary>
        /// 延时播放一个固定的动作,这里的时间是指延时播放
        /// </summary>
        /// <returns>The to play anim.</returns>
        /// <param name="pType">P type.</param>
        /// <param name="pSecs">P secs.</param>
        private IEnumerator DelayToPlayAnim(EM_RoleAnimType pType, float pSecs)
        {
            yield return Yielders.GetWaitForSeconds(pSecs);

            if (m_AnimPlugin != null)
            {
                m_AnimPlugin.PlayAnimation(pType);
            }
        }

        /// <summary>
        /// 设置IdleAnim之后会在动画播放完之后自动播放
        /// </summary>
        /// <param name="pType"></param>
        public void SetIdleAnimType(EM_RoleAnimType pType)
        {
            // The type is also stored in m_LastRoomIdleAnim so InitModelObject can apply it when
            // the model finishes loading later.
            m_LastRoomIdleAnim = pType;
            if (null != m_AnimPlugin)
                m_AnimPlugin.SetIdleAnim(pType);
        }

        /// <summary>
        /// 强制播放Idle动画,以及改变IdleAni使之循环播放
        /// </summary>
        public void ForceToPlayingIdle()
        {
            // Recorded before the plugin check, so InitModelObject still applies Idle if the model
            // is still loading.
            m_LastRoomIdleAnim = EM_RoleAnimType.Idle;

            if (null == m_AnimPlugin) return;

            if (v_IsModelObjectInited)
                m_AnimPlugin.ForceToRoomIdleType();
            else
                StartCoroutine(WaitForInit(m_AnimPlugin.ForceToRoomIdleType));
        }

        #endregion

        #region Sub

        private void InitModelObject()
        {
            // An empty skin ID selects the overload without a skin.
            if (string.IsNullOrEmpty(v_SkinID))
                m_AvatarPlugin.Init(v_ModelID, m_initAnimCtrl);
            else
                m_AvatarPlugin.Init(v_ModelID, v_SkinID, m_initAnimCtrl);

            // The avatar plugin's GetModelObject is passed as a method, letting the animation
            // plugin fetch the model object through it.
            m_AnimPlugin.Init(v_ModelID, m_AvatarPlugin.GetModelObject);
            // The flag is set before SetAkGameModelRenderQueue, because that method returns early
            // while it is false, and before the callback, so listeners see an initialized view.
            v_IsModelObjectInited = true;
            //初始化RenderQueue，处理因为切换界面带来的模糊处理
            SetAkGameModelRenderQueue();

            if (null != _finishLoadRoleCallback)
                _finishLoadRoleCallback(this);

            // Replays the idle type chosen by SetIdleAnimType or ForceToPlayingIdle while the
            // model was loading; None means nothing was chosen.
            if (m_LastRoomIdleAnim != EM_RoleAnimType.None)
                m_AnimPlugin.PlayIdleAnim(m_LastRoomIdleAnim);
        }

        /// <summary>
        /// 添加资源加载成功的原始监听
        /// </summary>
        /// <param name="pAdd"></param>
        private void UpdateAssetLoadListener(bool pAdd)
        {
            // Adds or removes OnExtraAssetLoaded as a handler for the AssetLoaded event, skipping
            // without error when the manager or its dispatcher is missing.
            if (null != AssetBundleManager.Instance() && AssetBundleManager.Instance()._dispatcher != null)
                AssetBundleManager.Instance()._dispatcher.UpdateListener(pAdd, "AssetLoaded", OnExtraAssetLoaded);
        }

        /// <summary>
        /// 当其他地方异步加载资源包完成后，视图进行后续处理
        /// </summary>
        /// <param name="evt"></param>
        private void OnExtraAssetLoaded(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            // The event data is taken as the loaded bundle's name; other bundles' events are
            // ignored and the listener stays registered until this role's bundle arrives.
            string bundleName = (string)evt.data;
            if (m_RoleAssetBundleName == bundleName)
            {
                InitModelObject();
                UpdateAssetLoadListener(false);
            }
        }

        /// <summary>
        /// wait for model init completely,and do feedback action
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitForInit(System.Action pAction)
        {

            // Checks once at the end of each frame; while still uninitialized it starts a fresh
            // coroutine, so polling continues frame by frame until the flag is set, then runs the
            // action once.
            yield return Yielders.EndOfFrame;

            if (v_IsModelObjectInited)
                pAction();
            else
                StartCoroutine(WaitForInit(pAction));
        }

        /// <summary>
        /// Same polling as WaitForInit, carrying one int argument through each restart.
        /// </summary>
        private IEnumerator WaitForInitWithIntParam(System.Action<int> pAction, int val)
        {

            yield return Yielders.EndOfFrame;

            if (v_IsModelObjectInited)
                pAction(val);
            else
                StartCoroutine(WaitForInitWithIntParam(pAction, val));
        }


        #region UNITY EVENT
        //UnityEvent
        public void OnDisable()
        {
            // Pausing rather than killing keeps the sequence, so a later loop start can Restart
            // it.
            StopHallSpecialIdleAni(false);
        }

        protected override void OnDestroy()
        {
            // Kills the idle-loop sequence and removes the asset listener so neither can call back
            // into the destroyed view.
            StopHallSpecialIdleAni(true);
            UpdateAssetLoadListener(false);
        }

        #endregion

        #endregion

        #region PrivateVariables

        // RoleAnimate
        private string m_RoleAssetBundleName = string.Empty;

        //动画控制Vars	
        private string m_ModelID = "null";                             //显示的模型ID

        private EM_RoleSex m_RoleSex;

        private System.Action m_OnClickRole = null;

        //动画状态参数
        private EM_RoleAnimType m_LastRoomIdleAnim = EM_RoleAnimType.None;

        /// <summary>
        /// Holds the reusable interval-then-callback sequence of the hall idle loop; null until the
        /// first loop starts and again after a kill.
        /// </summary>
        private Sequence _seqLoopPlaySpecialIdleAni;

        //人物模型组件
        public AvatarPlugin m_AvatarPlugin;

        //人物动画组件
        private AnimPlugin m_AnimPlugin;

        /// <summary>
        /// Animation controller type passed to AvatarPlugin.Init; Init defaults it to
        /// RoomController.
        /// </summary>
        private AnimControllType m_initAnimCtrl;

        // 点击检测碰撞器
        private BoxCollider m_BoxCollider;

        private FinishLoadRoleCallback _finishLoadRoleCallback;

        #endregion
    }
}
