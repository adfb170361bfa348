/*
 * Drives one role slot in a role-showcase screen, pairing a 3D role model placed under a scene
 * root with a UI panel of mutually exclusive state buttons. Init locates and caches the model
 * root, effect objects and UI children, and wires the button listeners. SetRoleData then loads the
 * model and shows exactly one state root, chosen from the role's using state. Selection changes
 * are animated by moving the UI panel with a tween and the model along a Bezier point path, and
 * ResetSelectedMode snaps both back to fixed poses. Clicks are turned into string events on the
 * injected dispatcher, and two TimerManager timers keep an elapsed-second count and refresh the
 * experience-card countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    /// <summary>
    /// MonoBehaviour placed on a slot's UI object; callers set v_Dispatcher and IsSelected, call
    /// Init once the hierarchy exists, and then feed role data through SetRoleData or
    /// ShowNoneRoleView.
    /// </summary>
    public class RoleExhibitionPlugin : MonoBehaviour
    {
        #region Path
        /// <summary>
        /// Absolute scene paths resolved with GameObject.Find; Init's bDefaultFront argument picks
        /// which of the two roots this slot's model is parented under.
        /// </summary>
        const string C_PATH_ROLE_ROOT_FRONT = "Root/MainView/ModelRoot/RootRoleSystem/RootRole_Front";
        const string C_PATH_ROLE_ROOT_BACK = "Root/MainView/ModelRoot/RootRoleSystem/RootRole_Back";
        /// <summary>
        /// Paths relative to this component's transform, resolved with transform.Find in Init.
        /// </summary>
        const string C_PATH_TEXT_NAME = "Role_Stae/Text_Name";
        const string C_PATH_ROOT_UI_PART = "Role_Stae";
        const string C_PATH_ROOT_IN_USE = "Role_Stae/Srate_InUse";
        const string C_PATH_ROOT_CAN_USE = "Role_Stae/Srate_Use";
        const string C_PATH_ROOT_CAN_UNLOCK = "Role_Stae/Srate_Unclock";
        const string C_PATH_ROOT_CAN_UNLOCK_SELECTED = "Role_Stae/Srate_Unclock_Selected";
        const string C_PATH_ROOT_COMING_SOON = "Role_Stae/Srate_Loading";
        const string C_PATH_ROOT_EXPERIENCE_UNUSE = "Role_Stae/Srate_Experience";
        const string C_PATH_ROOT_EXPERIENCE_USE = "Role_Stae/Srate_Experience2";
        const string C_PATH_ROOT_RED_POINT = "Role_Stae/Image_RedPoint";
        //体验卡三态文字及图片
        const string C_PATH_TEXT_EXPERIENCE_STATE = "Text_State";
        const string C_PATH_TEXT_EXPERIENCE_LEFTTIME = "Text_Time";
        #endregion

        #region Resource
        /// <summary>
        /// Resource names passed to GameObjectPool.CreateChildObj or the asset cache; the effect
        /// prefab must contain children named by the two upgrade-part constants, since Init looks
        /// them up by name.
        /// </summary>
        const string C_RES_Model_ROOT_NONE = "Pfb_Role_Female_none";
        const string C_RES_MALE_COMING = "Role_Man";
        const string C_RES_FEMALE_COMING = "Role_Man";
        const string C_PLUGIN_UPGRADE_ANIM = "EF_LevelUp_Star";
        const string C_UPGRADE_LEVEL_ANIM = "EF_LeveluP";
        const string C_UPGRADE_START_ANIM = "Ef_Start_Up";
        #endregion

        /// <summary>
        /// The model's switch path is sampled into this many points and walked in C_BEIZER_DURATION
        /// seconds, which is also the UI panel's tween time.
        /// </summary>
        const int C_BEIZER_POINT_NUM = 100;
        const float C_BEIZER_DURATION = 0.4f;
        /// <summary>
        /// Not const because Awake appends gameObject.name, giving each slot its own TimerManager
        /// key; e.g. an object named "Slot1" uses "C_PLUGIN_TIME_KEYSlot1".
        /// </summary>
        string C_PLUGIN_TIME_KEY = "C_PLUGIN_TIME_KEY";
        string C_EXPERIENCE_TIME_KEY = "C_EXPERIENCE_TIME_KEY";

        /// <summary>
        /// Local scale and local position targets for the UI panel in the selected, unselected and
        /// single-role layouts.
        /// </summary>
        Vector3 C_SCALE_UI_UNSELECT = new Vector3(0.8f, 0.8f, 0.8f);
        Vector3 C_SCALE_UI_SELECTED = Vector3.one;
        Vector3 C_POS_UI_SELECTED = new Vector3(-250f, 0f, 0f);
        Vector3 C_POS_UI_UNSELECT = new Vector3(-10.5f, 47.7f, 0f);
        Vector3 C_POS_UI_ONLYONE = new Vector3(-135f, 0f, 0f);

        /// <summary>
        /// World-space Bezier control points: the left one bends the path into the selected pose,
        /// the right one bends the path back out to the unselected pose.
        /// </summary>
        Vector3 C_POS_LEFT_CTRL = new Vector3(1669f, 7f, 195.7f);
        Vector3 C_POS_RIGHT_CTRL = new Vector3(1715.8f, 7f, 194.6f);
        /// <summary>
        /// Public, so Unity serializes these and inspector values replace the initializers; they
        /// are the model root's world positions for each layout.
        /// </summary>
        public Vector3 C_POS_MODEL_UNSELECT = new Vector3(1699.2f, 10f, 210.9f);
        public Vector3 C_POS_MODEL_SELECTED = new Vector3(1685.45f, 5.4f, 177.4f);
        public Vector3 C_POS_MODEL_ONLYONE = new Vector3(1692.5f, 5.4f, 177.4f);

        /// <summary>
        /// Model renderer created once by Init on a new child of the model root; stays null if the
        /// model root path was not found.
        /// </summary>
        Role.RoleView m_RoleView;

        Text m_TextRoleName;
        GameObject m_RootInUse;
        GameObject m_RootCanUse;
        GameObject m_RootCanUnlock;
        GameObject m_RootCanUnlock_Selected;
        GameObject m_RootComingSoon;
        GameObject m_RootOnExperienceUnUse;
        GameObject m_RootOnExperienceUse;
        GameObject m_RootRedPoint;

        Text m_UnuseTextExperienceState;
        Text m_UnuseTextExperienceTime;
        Text m_UseTextExperienceState;
        Text m_UseTextExperienceTime;
        Image m_ImgComingRole;

        GameObject m_RootModelPart;
        GameObject m_RootUIPart;

        /// <summary>
        /// Pooled placeholder model under the model root; ResetStateView hides it.
        /// </summary>
        GameObject m_RootModelRoleNone;

        /// <summary>
        /// Animation on the upgrade effect object; the two part objects below are children of that
        /// effect and pick which variant is visible.
        /// </summary>
        Animation m_RootModelAnim;
        GameObject m_LevelUpAnimPart;
        GameObject m_StartAnimPart;

        /// <summary>
        /// Seconds counted by the plugin timer since the last OnEnable; UpdateExperienceText
        /// subtracts it from RoleData.remain.
        /// </summary>
        int m_CountSec;

        /// <summary>
        /// Sequence holding the model's path tween; ResetSelectedMode kills it.
        /// </summary>
        DG.Tweening.Sequence _seq;

        /// <summary>
        /// Event dispatcher that receives every click and timer event; it must be assigned before
        /// any click or countdown reaches zero.
        /// </summary>
        public IEventDispatcher v_Dispatcher
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the owner before SwitchSelectedMode, ResetSelectedMode or SetRoleData; it decides
        /// pose targets, which unlock button shows, and whether clicks also request a selection
        /// switch.
        /// </summary>
        public bool IsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Empty string while no role data is set, e.g. after ShowNoneRoleView.
        /// </summary>
        public string RoleID
        {
            get
            {
                if (RoleData != null)
                {
                    return RoleData.role_id;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Skin currently shown; SetRoleData sets it to the role's using skin and
        /// RefreshRoleSkinView overrides it.
        /// </summary>
        public string SkinID { get; set; }

        ApiModel.RoleCfgApi RoleData
        {
            get;
            set;
        }

        /// <summary>
        /// Runs before the first OnEnable, so the keys are already suffixed when StartPluginTimer
        /// registers.
        /// </summary>
        private void Awake()
        {
            C_PLUGIN_TIME_KEY += gameObject.name;
            C_EXPERIENCE_TIME_KEY += gameObject.name;
        }

        #region UnityTimeCallback
        /// <summary>
        /// Restarting the plugin timer also zeroes m_CountSec, so the countdown restarts its
        /// elapsed count each time the slot is enabled.
        /// </summary>
        private void OnEnable()
        {
            StartPluginTimer();
        }

        /// <summary>
        /// Both timers are unregistered so no handler runs while the slot is inactive.
        /// </summary>
        private void OnDisable()
        {
            StopPluginTimer();
            StopExpTimer();
        }
        #endregion

        #region Common
        //初始化
        public void Init(bool bDefaultFront)
        {
            // The model part is built only once; bDefaultFront only matters on the first call that
            // finds the model root, and if the root was not found the next Init tries again.
            if (m_RoleView == null)
            {
                //初始化人物模型组件
                if (bDefaultFront)
                {
                    m_RootModelPart = GameObject.Find(C_PATH_ROLE_ROOT_FRONT);
                }
                else
                {
                    m_RootModelPart = GameObject.Find(C_PATH_ROLE_ROOT_BACK);
                }

                //初始化头像模型
                if (m_RootModelPart != null)
                {
                    // Empty child at the root's origin with identity scale and rotation; it hosts
                    // the RoleView and the upgrade effect so both follow the model root when it
                    // moves.
                    GameObject go = new GameObject();
                    go.transform.SetParent(m_RootModelPart.transform);
                    go.transform.localPosition = new Vector3(0f, 0f, 0f);
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                    m_RoleView = go.AddComponent<Role.RoleView>();
                    m_RoleView.InitCollider();

                    // The placeholder is parented to the model root itself, not to the RoleView
                    // child.
                    m_RootModelRoleNone = Utils.GameObjectPool.CreateChildObj(C_RES_Model_ROOT_NONE, m_RootModelPart.transform);

                    //特效
                    GameObject csEffect = Utils.GameObjectPool.CreateChildObj(C_PLUGIN_UPGRADE_ANIM, go.transform);
                    // The two part lookups dereference the Find results directly, so the effect
                    // prefab needs both named children.
                    if (csEffect != null)
                    {
                        m_RootModelAnim = csEffect.GetComponent<Animation>();
                        m_LevelUpAnimPart = csEffect.transform.Find(C_UPGRADE_LEVEL_ANIM).gameObject;
                        m_StartAnimPart = csEffect.transform.Find(C_UPGRADE_START_ANIM).gameObject;
                    }
                }
            }
            //初始化UI组件
            if (m_RootUIPart == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_UI_PART);
                if (tf != null)
                {
                    m_RootUIPart = tf.gameObject;
                }
            }

            if (m_TextRoleName == null)
            {
                var tf = this.transform.Find(C_PATH_TEXT_NAME);
                if (tf != null)
                {
                    m_TextRoleName = tf.GetComponent<Text>();
                    if (m_TextRoleName != null)
                    {
                        m_TextRoleName.text = string.Empty;
                    }
                }
            }

            if (m_RootInUse == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_IN_USE);
                if (tf != null)
                {
                    m_RootInUse = tf.gameObject;
                    Button btn = m_RootInUse.GetComponent<Button>();
                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickInUse);
                    }
                }
            }

            if (m_RootCanUse == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_CAN_USE);
                if (tf != null)
                {
                    m_RootCanUse = tf.gameObject;
                    Button btn = m_RootCanUse.GetComponent<Button>();

                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickCanUse);
                    }
                }
            }

            if (m_RootCanUnlock == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_CAN_UNLOCK);
                if (tf != null)
                {
                    m_RootCanUnlock = tf.gameObject;
                    Button btn = m_RootCanUnlock.GetComponent<Button>();

                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickUnlock);
                    }
                }
            }

            if (m_RootCanUnlock_Selected == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_CAN_UNLOCK_SELECTED);
                if (tf != null)
                {
                    m_RootCanUnlock_Selected = tf.gameObject;
                    Button btn = m_RootCanUnlock_Selected.GetComponent<Button>();

                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickUnlock_Selected);
                    }
                }
            }

            if (m_RootComingSoon == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_COMING_SOON);
                if (tf != null)
                {
                    m_RootComingSoon = tf.gameObject;
                    // Unlike the other state roots, the coming-soon button and image are searched
                    // in children, and GetComponentInChildren also checks the root itself.
                    Button btn = m_RootComingSoon.GetComponentInChildren<Button>();

                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickComingSoon);
                    }

                    m_ImgComingRole = tf.GetComponentInChildren<Image>();
                }
            }

            if (m_RootOnExperienceUnUse == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_EXPERIENCE_UNUSE);
                if (tf != null)
                {
                    m_RootOnExperienceUnUse = tf.gameObject;
                    Button btn = m_RootOnExperienceUnUse.GetComponent<Button>();

                    if (btn != null)
                    {
                        btn.onClick.AddListener(OnClickExperience);
                    }
                }
            }

            // The in-use experience root gets no button listener; only the not-in-use experience
            // root is clickable.
            if (m_RootOnExperienceUse == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_EXPERIENCE_USE);
                if (tf != null)
                {
                    m_RootOnExperienceUse = tf.gameObject;
                }
            }

            if (m_UnuseTextExperienceState == null)
            {
                var path = Utils.StringBuilderHelper.GetPathString(C_PATH_ROOT_EXPERIENCE_UNUSE, "/", C_PATH_TEXT_EXPERIENCE_STATE);
                var tf = this.transform.Find(path);
                if (tf != null)
                {
                    m_UnuseTextExperienceState = tf.GetComponent<Text>();
                }
            }
            
            if (m_UnuseTextExperienceTime == null)
            {
                var path = Utils.StringBuilderHelper.GetPathString(C_PATH_ROOT_EXPERIENCE_UNUSE, "/", C_PATH_TEXT_EXPERIENCE_LEFTTIME);
                var tf = this.transform.Find(path);
                if (tf != null)
                {
                    m_UnuseTextExperienceTime = tf.GetComponent<Text>();
                }
            }
            
            if (m_UseTextExperienceState == null)
            {
                var path = Utils.StringBuilderHelper.GetPathString(C_PATH_ROOT_EXPERIENCE_USE, "/", C_PATH_TEXT_EXPERIENCE_STATE);
                var tf = this.transform.Find(path);
                if (tf != null)
                {
                    m_UseTextExperienceState = tf.GetComponent<Text>();
                }
            }
            
            if (m_UseTextExperienceTime == null)
            {
                var path = Utils.StringBuilderHelper.GetPathString(C_PATH_ROOT_EXPERIENCE_USE, "/", C_PATH_TEXT_EXPERIENCE_LEFTTIME);
                var tf = this.transform.Find(path);
                if (tf != null)
                {
                    m_UseTextExperienceTime = tf.GetComponent<Text>();
                }
            }

            if(m_RootRedPoint == null)
            {
                var tf = this.transform.Find(C_PATH_ROOT_RED_POINT);
                if(tf != null)
                {
                    m_RootRedPoint = tf.gameObject;
                    // Starts hidden; only RefreshExhibitionRedPoint turns it on.
                    m_RootRedPoint.SetActive(false);
                }
            }

            // Leaves every state root, the placeholder and the effect hidden until data arrives.
            ResetStateView();
        }

        /// <summary>
        /// Hides all state views and clears the model but keeps RoleData, so RoleID still returns
        /// the old role.
        /// </summary>
        public void Clear()
        {
            ResetStateView();

            if (m_RoleView != null)
            {
                m_RoleView.Clear();
            }
        }

        /// <summary>
        /// Shifts pTargetPos by the x/y offset between two UI root world positions and leaves z
        /// unchanged; e.g. compare (0,0,0), current (10,-5,0), target (1,1,1) gives (11,-4,1).
        /// </summary>
        public void AdaptRatio(ref Vector3 pTargetPos, Vector3 pCompareUIRootWorldPos, Vector3 pCurentUIRootWorldPos)
        {
            float offsetX = pCurentUIRootWorldPos.x - pCompareUIRootWorldPos.x;
            float offsetY = pCurentUIRootWorldPos.y - pCompareUIRootWorldPos.y;

            pTargetPos = pTargetPos + new Vector3(offsetX, offsetY, 0f);
        }

        //刷新模型与界面
        public void SetRoleData(ApiModel.RoleCfgApi pRoleData)
        {
            // pRoleData must be non-null: it is dereferenced here before any check.
            Debug.Log("SetRoleData id: " + pRoleData.role_id);
            RoleData = pRoleData;
            SkinID = RoleData.using_skin_id;

            if (m_TextRoleName != null)
            {
                m_TextRoleName.text = pRoleData.role_name;
            }

            //先停计时器
            StopExpTimer();
            ResetStateView();

            // InUse, NotUse, experience and CanUnlock all load the using skin, with CanUnlock
            // drawn in the blur material; ComingSoon clears the model instead, and any other state
            // leaves everything hidden.
            switch (pRoleData.GetRoleUsingState)
            {
                //已使用
                case ApiModel.RoleCfgApi.EM_RoleUsingState.InUse:
                    {
                        RefreshRoleView(RoleData.using_skin_id);
                        RefreshInUseView();
                    }
                    break;

                //可使用
                case ApiModel.RoleCfgApi.EM_RoleUsingState.NotUse:
                    {
                        RefreshRoleView(RoleData.using_skin_id);
                        RefreshCanUseView();
                    }
                    break;

                //可解锁
                case ApiModel.RoleCfgApi.EM_RoleUsingState.CanUnlock:
                    {
                        RefreshRoleView(RoleData.using_skin_id, true);
                        RefreshCanUnlockView();
                    }
                    break;

                //体验中
                case ApiModel.RoleCfgApi.EM_RoleUsingState.Experience:
                case ApiModel.RoleCfgApi.EM_RoleUsingState.Experience_UnSelect:
                    {
                        RefreshRoleView(RoleData.using_skin_id);
                        RefreshExperienceView();
                    }
                    break;

                //即将开启
                case ApiModel.RoleCfgApi.EM_RoleUsingState.ComingSoon:
                    {
                        RefreshComingSoonView();
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Call after IsSelected has changed: the tween goes toward the pose for the new value.
        /// Only the three listed states re-show their root, because the CanUnlock root depends on
        /// IsSelected; experience and coming-soon roots stay as they were.
        /// </summary>
        public void SwitchSelectedMode()
        {
            PlaySwitchPosAnim();

            switch (RoleData.GetRoleUsingState)
            {
                //已使用
                case ApiModel.RoleCfgApi.EM_RoleUsingState.InUse:
                    {
                        ResetStateView();
                        RefreshInUseView();
                    }
                    break;

                //可使用
                case ApiModel.RoleCfgApi.EM_RoleUsingState.NotUse:
                    {
                        ResetStateView();
                        RefreshCanUseView();
                    }
                    break;

                //可解锁
                case ApiModel.RoleCfgApi.EM_RoleUsingState.CanUnlock:
                    {
                        ResetStateView();
                        RefreshCanUnlockView();
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 重置组件到被选中之前
        /// </summary>
        public void ResetSelectedMode(bool IsOnlyOneRoleMode = false)
        {
            //先释放动画
            transform.DOComplete();
            if (_seq != null)
                _seq.Kill();

            // Single-role mode ignores IsSelected and uses the full-size scale with its own UI and
            // model positions.
            if (IsOnlyOneRoleMode)
            {
                if (m_RootUIPart != null)
                {
                    // This transform's position is only snapped when the UI part exists, because
                    // it shares the guard with the scale.
                    m_RootUIPart.transform.localScale = C_SCALE_UI_SELECTED;
                    transform.localPosition = C_POS_UI_ONLYONE;
                }
                if (m_RootModelPart != null)
                {
                    m_RootModelPart.transform.position = C_POS_MODEL_ONLYONE;
                }
            }
            else
            {
                if (IsSelected)
                {
                    if (m_RootUIPart != null)
                    {
                        m_RootUIPart.transform.localScale = C_SCALE_UI_SELECTED;
                        transform.localPosition = C_POS_UI_SELECTED;
                    }

                    if (m_RootModelPart != null)
                    {
                        m_RootModelPart.transform.position = C_POS_MODEL_SELECTED;
                    }
                }
                else
                {
                    if (m_RootUIPart != null)
                    {
                        m_RootUIPart.transform.localScale = C_SCALE_UI_UNSELECT;
                        transform.localPosition = C_POS_UI_UNSELECT;
                    }

                    if (m_RootModelPart != null)
                    {
                        m_RootModelPart.transform.position = C_POS_MODEL_UNSELECT;
                    }
                }
            }
        }

        /// <summary>
        /// After this, RoleID is empty; the state roots, placeholder and model are all hidden or
        /// cleared, and the name text is blank.
        /// </summary>
        public void ShowNoneRoleView()
        {
            RoleData = null;

            ResetStateView();

            if (m_RoleView != null)
            {
                m_RoleView.Clear();
            }

            if (m_TextRoleName != null)
            {
                m_TextRoleName.text = string.Empty;
            }
        }

        /// <summary>
        /// RoleData must be set; the blur material is kept only while the role is still in the
        /// CanUnlock state.
        /// </summary>
        public void RefreshRoleSkinView(string pSkinID)
        {
            var isBlurMat = RoleData.GetRoleUsingState == ApiModel.RoleCfgApi.EM_RoleUsingState.CanUnlock;
            SkinID = pSkinID;
            RefreshRoleView(pSkinID, isBlurMat);
        }

        /// <summary>
        /// Shows the start-up part, plays the effect's "M_LevelUp" clip, and after the Animation's
        /// default clip length hides the effect and both parts again.
        /// </summary>
        public void PlayStartUpgradeAnim()
        {
            Debug.Log("PlayStartUpgradeAnim");

            // Without both parts nothing plays; without the Animation only the level part is
            // hidden.
            if (m_LevelUpAnimPart == null || m_StartAnimPart == null) return;

            m_LevelUpAnimPart.SetActive(false);
            if (m_RootModelAnim != null)
            {
                m_StartAnimPart.SetActive(true);
                m_RootModelAnim.gameObject.SetActive(true);
                m_RootModelAnim.Play("M_LevelUp");

                //Sound
                Manager.SoundManager.Instance().PlayActionSound("Role_Upgrade_Star");

                // The hide callback runs from a coroutine on this component, so it does not run if
                // the slot is deactivated first; ResetStateView also hides these objects.
                StartCoroutine(ActionDelay(m_RootModelAnim.clip.length, () =>
                {
                    m_RootModelAnim.gameObject.SetActive(false);
                    m_StartAnimPart.SetActive(false);
                    m_LevelUpAnimPart.SetActive(false);
                }));
            }
        }

        /// <summary>
        /// Same flow as PlayStartUpgradeAnim, but it shows the level-up part and plays a different
        /// sound key.
        /// </summary>
        public void PlayLevelUpgradeAnim()
        {
            Debug.Log("PlayLevelUpgradeAnim");

            if (m_LevelUpAnimPart == null || m_StartAnimPart == null) return;

            m_StartAnimPart.SetActive(false);
            if (m_RootModelAnim != null)
            {
                m_LevelUpAnimPart.SetActive(true);
                m_RootModelAnim.gameObject.SetActive(true);
                m_RootModelAnim.Play("M_LevelUp");

                //Sound
                Manager.SoundManager.Instance().PlayActionSound("Role_Upgrade_Level");

                StartCoroutine(ActionDelay(m_RootModelAnim.clip.length, () =>
                {
                    m_RootModelAnim.gameObject.SetActive(false);
                    m_StartAnimPart.SetActive(false);
                    m_LevelUpAnimPart.SetActive(false);
                }));
            }
        }

        /// <summary>
        /// 刷新角色展示红点
        /// </summary>
        public void RefreshExhibitionRedPoint()
        {
            if(RoleData == null)
            {
                m_RootRedPoint.SetActive(false);
                return;
            }

            if (m_RootRedPoint != null)
            {
                var groupRoleInfo = RoleManager.GetInstance().GetOneRoleGroupInfoFromRoleID(RoleData.role_id);
                //角色有组时才有红点
                if (groupRoleInfo.listRoleCfg != null && groupRoleInfo.listRoleCfg.Count > 1)
                {
                    var hasNewAvatarID = RoleManager.GetInstance().IsContainsNewAvatarID(RoleData.role_id);
                    m_RootRedPoint.SetActive(hasNewAvatarID);
                }
                else
                {
                    m_RootRedPoint.SetActive(false);
                }
            }
        }
        #endregion

        #region Click
        /// <summary>
        /// Click handler registered on the model by RefreshRoleView: it always plays the special
        /// idle animation, and it requests a switch only when this slot is not already selected.
        /// </summary>
        void OnSwitchPosInGroup()
        {
            PlayRoleAnim();

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        /// <summary>
        /// Requests use only if the role is not already in use; the selection events follow the
        /// same rule as the other buttons.
        /// </summary>
        void OnClickInUse()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            if (!RoleData.GetIsUsing)
            {
                v_Dispatcher.Dispatch("RequestUseOneRole", RoleData.role_id);
            }

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        /// <summary>
        /// Each state button plays the click sound, sends its request with the role id, and, when
        /// this slot is unselected, also asks the owner to switch selection and show the role's
        /// properties.
        /// </summary>
        void OnClickCanUse()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            v_Dispatcher.Dispatch("RequestUseOneRole", RoleData.role_id);

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        void OnClickUnlock()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            v_Dispatcher.Dispatch("TryUnlockRole", RoleData.role_id);

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        /// <summary>
        /// Same events as OnClickUnlock; the two buttons differ only in which one
        /// RefreshCanUnlockView shows.
        /// </summary>
        void OnClickUnlock_Selected()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            v_Dispatcher.Dispatch("TryUnlockRole", RoleData.role_id);

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        /// <summary>
        /// Clicking a role on an experience card sends the same use request as the can-use button.
        /// </summary>
        void OnClickExperience()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            v_Dispatcher.Dispatch("RequestUseOneRole", RoleData.role_id);

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("SwitchPosInGroup", RoleData.role_id);
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        /// <summary>
        /// Only the property event is sent when unselected; a coming-soon role does not request a
        /// position switch.
        /// </summary>
        void OnClickComingSoon()
        {
            Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
            v_Dispatcher.Dispatch("CheckComingSoonRole", RoleData.role_id);

            if (!IsSelected)
            {
                v_Dispatcher.Dispatch("ShowCurSelectRoleProperty", RoleData.role_id);
            }
        }

        #endregion
        #region PrivateMethod

        #region ViewStateRelated
        /// <summary>
        /// These refresh methods only activate a root; callers run ResetStateView first so that
        /// only one state root stays visible.
        /// </summary>
        void RefreshInUseView()
        {
            m_RootInUse.SetActive(true);
        }

        void RefreshCanUseView()
        {
            m_RootCanUse.SetActive(true);
        }

        /// <summary>
        /// The selected and unselected unlock buttons are separate objects, picked by IsSelected at
        /// refresh time.
        /// </summary>
        void RefreshCanUnlockView()
        {
            if (IsSelected)
            {
                m_RootCanUnlock_Selected.SetActive(true);
            }
            else
            {
                m_RootCanUnlock.SetActive(true);
            }
        }

        /// <summary>
        /// 刷新体验状态
        /// </summary>
        void RefreshExperienceView()
        {
            //设置体验状态
            if (RoleData.GetIsUsing)
            {
                m_UnuseTextExperienceState.text = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_In_Experience");
                m_UseTextExperienceState.text = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_In_Experience");
            }
            else
            {
                m_UnuseTextExperienceState.text = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_Experience");
                m_UseTextExperienceState.text = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_Experience");
            }

            // Session cards show the remaining round count as a fixed number; time cards start the
            // one-second timer and update once right away, so the text appears before the first
            // tick.
            if (RoleData.GetRoleOwnState == ApiModel.RoleCfgApi.EM_RoleOwnState.SessionCard)
            {
                string sFormat = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_LeftRound");
                int content = RoleData.remain;
                m_UnuseTextExperienceTime.text = string.Format(sFormat, content);
                m_UseTextExperienceTime.text = string.Format(sFormat, content);
            }
            else if (RoleData.GetRoleOwnState == ApiModel.RoleCfgApi.EM_RoleOwnState.TimeCard)
            {
                //按时开始计时
                StartExpTimer();
                UpdateExperienceText();
            }

            // Exactly one experience root is shown, chosen by whether the role is in use.
            if (!RoleData.GetIsUsing)
            {
                m_RootOnExperienceUnUse.SetActive(true);
                m_RootOnExperienceUse.SetActive(false);
            }
            else
            {
                m_RootOnExperienceUnUse.SetActive(false);
                m_RootOnExperienceUse.SetActive(true);
            }
        }

        /// <summary>
        /// Clears the model so no 3D role shows behind the coming-soon image, then sets the image
        /// sprite through the asset cache before showing the root.
        /// </summary>
        void RefreshComingSoonView()
        {
            if (m_RoleView != null)
            {
                m_RoleView.Clear();
            }

            if (m_ImgComingRole != null)
            {
                if (RoleData.role_sex == 0)
                {
                    m_ImgComingRole.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_MALE_COMING);
                }
                else
                {
                    m_ImgComingRole.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_MALE_COMING);
                }
            }

            m_RootComingSoon.SetActive(true);
        }
        #endregion

        /// <summary>
        /// The UI scale snaps at once while the position tweens. The model walks the sampled path
        /// with one DOMove per point, each lasting C_BEIZER_DURATION / count; with 100 points that
        /// is 0.004 s each, 0.4 s in total. The path always starts from the opposite pose's
        /// constant position, not from wherever the model is.
        /// </summary>
        void PlaySwitchPosAnim()
        {
            if (IsSelected)
            {
                if (m_RootUIPart != null)
                {
                    m_RootUIPart.transform.localScale = C_SCALE_UI_SELECTED;
                    transform.DOLocalMove(C_POS_UI_SELECTED, C_BEIZER_DURATION);
                }

                if (m_RootModelPart != null)
                {
                    _seq = DOTween.Sequence();
                    // Entering selection: starts at the unselected pose, bends through the left
                    // control point and ends at the selected pose.
                    Vector3[] poses = BezierUtils.GetBeizerList(C_POS_MODEL_UNSELECT, C_POS_LEFT_CTRL, C_POS_MODEL_SELECTED, C_BEIZER_POINT_NUM);
                    float duration = C_BEIZER_DURATION / poses.Length;
                    for (int i = 0; i < poses.Length; i++)
                    {
                        Vector3 onePos = poses[i];
                        _seq.Append(m_RootModelPart.transform.DOMove(onePos, duration));
                    }
                }
            }
            else
            {
                if (m_RootUIPart != null)
                {
                    m_RootUIPart.transform.localScale = C_SCALE_UI_UNSELECT;
                    transform.DOLocalMove(C_POS_UI_UNSELECT, C_BEIZER_DURATION);
                }

                if (m_RootModelPart != null)
                {
                    _seq = DOTween.Sequence();
                    // Leaving selection: the reverse trip, bending through the right control point
                    // instead.
                    Vector3[] poses = BezierUtils.GetBeizerList(C_POS_MODEL_SELECTED, C_POS_RIGHT_CTRL, C_POS_MODEL_UNSELECT, C_BEIZER_POINT_NUM);
                    float duration = C_BEIZER_DURATION / poses.Length;
                    for (int i = 0; i < poses.Length; i++)
                    {
                        Vector3 onePos = poses[i];
                        _seq.Append(m_RootModelPart.transform.DOMove(onePos, duration));
                    }
                }
            }
        }

        /// <summary>
        /// 使用到的模型一定重置渲染状态
        /// </summary>
        void RefreshRoleView(string pSkinID, bool bSetBlurMat = false)
        {
            if (m_RoleView != null)
            {
                if (m_RoleView.v_ModelID != RoleData.role_id
                    || m_RoleView.v_SkinID != pSkinID)
                {
                    m_RoleView.Clear();
                    m_RoleView.Init(RoleData.role_id, pSkinID, Manager.AnimControllType.HallController);
                    // Rebuilding re-registers OnSwitchPosInGroup on the new model so clicks on the
                    // model keep working.
                    m_RoleView.InitClickListener(OnSwitchPosInGroup);
                    m_RoleView.ShowRoleView();
                    m_RoleView.SetShadowVisible(true);
                }
                if (bSetBlurMat)
                {
                    m_RoleView.SetBlurMatView();
                }
                else
                {
                    m_RoleView.SetNormalMatView();
                }
            }
        }

        /// <summary>
        /// Hides every state root, the placeholder and the upgrade effect (stopping its Animation),
        /// each guarded so it is safe to call before Init has found them.
        /// </summary>
        void ResetStateView()
        {
            if (m_RootInUse != null)
            {
                m_RootInUse.SetActive(false);
            }

            if (m_RootCanUse != null)
            {
                m_RootCanUse.SetActive(false);
            }

            if (m_RootCanUnlock != null)
            {
                m_RootCanUnlock.SetActive(false);
            }

            if (m_RootCanUnlock_Selected != null)
            {
                m_RootCanUnlock_Selected.SetActive(false);
            }

            if (m_RootComingSoon != null)
            {
                m_RootComingSoon.SetActive(false);
            }

            if (m_RootOnExperienceUnUse != null)
            {
                m_RootOnExperienceUnUse.SetActive(false);
            }

            if (m_RootOnExperienceUse != null)
            {
                m_RootOnExperienceUse.SetActive(false);
            }

            if (m_RootModelRoleNone != null)
            {
                m_RootModelRoleNone.SetActive(false);
            }

            if (m_RootModelAnim != null)
            {
                m_RootModelAnim.Stop();
                m_RootModelAnim.gameObject.SetActive(false);
            }

            if (m_LevelUpAnimPart != null)
            {
                m_LevelUpAnimPart.SetActive(false);

            }

            if (m_StartAnimPart != null)
            {
                m_StartAnimPart.SetActive(false);
            }
        }

        /// <summary>
        /// Waits the given seconds using the shared yielder helper, then runs the callback if there
        /// is one.
        /// </summary>
        IEnumerator ActionDelay(float seconds, Action callback)
        {
            yield return Yielders.GetWaitForSeconds(seconds);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The key is unregistered first, so calling this again does not leave two handlers ticking
        /// for the same slot.
        /// </summary>
        void StartExpTimer()
        {
            StopExpTimer();
            TimerManager.Instance.Register(C_EXPERIENCE_TIME_KEY, -1, 1f, ExpTimerHandle);
        }

        void StopExpTimer()
        {
            TimerManager.Instance.UnRegister(C_EXPERIENCE_TIME_KEY);
        }

        /// <summary>
        /// The tick argument is ignored; the remaining time comes from m_CountSec, which the plugin
        /// timer advances.
        /// </summary>
        void ExpTimerHandle(int outTime)
        {
            UpdateExperienceText();
        }

        void UpdateExperienceText()
        {
            // Elapsed seconds since OnEnable are subtracted from remain, because m_CountSec resets
            // only in StartPluginTimer; e.g. remain 90000 after 10 ticks gives 89990.
            var leftTime = RoleData.remain - m_CountSec;

            // At exactly zero the owner is asked to reload group info and the using role, and the
            // text is left as it was; for e.g. remain 5, this happens on the fifth tick.
            if (leftTime == 0)
            {
                v_Dispatcher.Dispatch("AppRequestGroupInfo", true);
                v_Dispatcher.Dispatch("EventRequestUsingRole");
                return;
            }

            // Over a day the text shows a day count; otherwise an hours-minutes-seconds string in
            // the localized format.
            if (Utils.FormatUtil.IsTimeMoreThanADay(leftTime))
            {
                string sFormat = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_LeftDay");
                string content = Utils.FormatUtil.SecondsToTotalDays(leftTime);
                m_UnuseTextExperienceTime.text = string.Format(sFormat, content);
                m_UseTextExperienceTime.text = string.Format(sFormat, content);
            }
            else
            {
                string sFormat = Manager.LocalizationManager.Instance().GetLocalizationText("RoleSys_LeftTime");
                string content = Utils.FormatUtil.SecondTimesToHMS(leftTime);
                m_UnuseTextExperienceTime.text = string.Format(sFormat, content);
                m_UseTextExperienceTime.text = string.Format(sFormat, content);
            }
        }

        /// <summary>
        /// Zeroes the elapsed count, then registers a one-second handler under this slot's own key;
        /// it runs on every enable, even when no experience role is shown.
        /// </summary>
        void StartPluginTimer()
        {
            m_CountSec = 0;
            TimerManager.Instance.Register(C_PLUGIN_TIME_KEY, -1, 1f, PluginTimerHandle);
        }

        void StopPluginTimer()
        {
            TimerManager.Instance.UnRegister(C_PLUGIN_TIME_KEY);
        }

        void PluginTimerHandle(int outTime)
        {
            m_CountSec++;
        }

        //点击角色展示动画
        void PlayRoleAnim()
        {
            if (m_RoleView != null)
            {
                m_RoleView.PlayHallSpecialIdleAnim(false, Role.EM_RoleAnimType.Idle);
            }
        }
        #endregion
    }
}
