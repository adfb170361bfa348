/*
 * Runs the hall's main UI panel. It builds the top, bottom and centre bars, plays the enter and
 * exit animations, and shows a 3D role model under the scene's ModelRoot/Personage object next to
 * a RawImage that takes drag input. Init must run first, because the red-point, button and model
 * methods use the bars, the Personage parent and the RawImage it looks up. When the panel is
 * active and the first enter animation hasn't finished, InitHallModel holds back the model build,
 * and WaitForEnterAnimation performs it once that animation ends. A shared flag blocks
 * drag-triggered idle animations until the previous one's time has passed.
 */
using System.Collections;
using VELLAVO.Role;
using VELLAVO.Utils;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using DG.Tweening;
using System;

namespace VELLAVO.Views
{
	public class HallUiPanel : UIView
	{
        public HallTopBar _hallTopBar;
        public HallDownBar _hallDownBar;
        public HallCentreView _hallCentreView;
        // <summary>
        /// 人物的父物体
        /// </summary>
        GameObject m_ParentRole;
        /// <summary>
        /// RawImage under HallCentre that shows the model and carries the ModelDragControl;
        /// AdaptRoleSlidingRange resizes it for some aspect ratios.
        /// </summary>
        GameObject _RawImage_Model;

        RoleView m_RoleView;
        Transform trRoleModel;
        /// <summary>
        /// Set once either the deferred coroutine or the end of the first enter animation has built
        /// the model, so WaitForEnterAnimation doesn't build it a second time.
        /// </summary>
        bool _isFirstCompleteRefreshRole = false;
        /// <summary>
        /// Touch lock in seconds, used when the drag-triggered idle animation reports a length of
        /// 0.
        /// </summary>
        float CANT_TOUCH_SECOND = 3f;
        /// <summary>
        /// Cleared while a drag-triggered idle animation plays; WaitForTouchRoleAnim,
        /// ShowHallModel, the enter animation and SetRoleTouchFlag set it back.
        /// </summary>
        bool _canHandleRoleAnimFlag = true;
        ModelDragControl _control;
        private Coroutine _refreshCoroutine;
        /// <summary>
        /// True until the first enter animation finishes; while it is true, waitForRefreshModel
        /// skips building the model.
        /// </summary>
        bool _isFirstShowEnterAnim = true;
        /// <summary>
        /// Last role ID passed to InitHallModel, kept so the first enter animation can build the
        /// model it held back.
        /// </summary>
        string _showRoleId = string.Empty;

        string m_RoleSkinID = string.Empty;

        // 人物模型缩放
        Vector3 MaleRoleScale = new Vector3(0.98f, 0.98f, 0.98f);
        /// <summary>
        /// Every role model container this panel has shown; all of them are hidden before the next
        /// role's container is activated.
        /// </summary>
        List<GameObject> m_ListRoleObjs = new List<GameObject>();
        const string DELAY_RESPONSE_KEY = "hallwwwDelay";
        private GameObject m_EffChangeRoleObj;
        const string C_RES_CHANGE_ROLE_EFF = "EF_Disappear";
        private Coroutine m_RoleChangeCoroutine;

        /// <summary>
        /// Position and size pairs that AdaptRoleSlidingRange applies for the "3To2" and "4To3"
        /// screen ranges; other ratios keep the prefab layout.
        /// </summary>
        Vector3 _rawImage3To2 = new Vector3(-320f, 17.5f, 0f);
        Vector3 _rawImage4To3 = new Vector3(-366f, 24f, 0f);
        Vector2 _rawImageSize3To2 = new Vector2(360f, 730);
        Vector2 _rawImageSize4To3 = new Vector2(360f, 812f);
        #region 覆盖重写父类的方法
        /// <summary>
        /// Runs on every activation, so the enter animation replays and the red points refresh each
        /// time the panel is shown.
        /// </summary>
        void OnEnable()
        {
            ShowEnterAnimation();
            OnRefreshRedPoints();
        }

        public override void FadeIn()
        {
            base.FadeIn();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
            StopRoleChangeEff();
        }
        #endregion
        void AdaptRoleSlidingRange()
        {
            if (null == _RawImage_Model) return;
            RectTransform rawTransfrom = _RawImage_Model.GetComponent<RectTransform>();
            if (null == rawTransfrom) return;
            // An empty result from SpecialScale leaves the RawImage as it is.
            if (SpecialScale() == "3To2") {
                rawTransfrom.localPosition = _rawImage3To2;
                rawTransfrom.sizeDelta = _rawImageSize3To2;
            } else if (SpecialScale() == "4To3") {
                rawTransfrom.localPosition = _rawImage4To3;
                rawTransfrom.sizeDelta = _rawImageSize4To3;
            }
        }



        private string SpecialScale()
        {
            // The two 0.1 factors cancel, so this is width divided by height.
            float screenScale = ((float)Screen.width) * 0.1f / (((float)Screen.height) * 0.1f);

            // The ranges overlap between 1.34 and 1.35, where the first branch wins. Example:
            // 1920x1280 gives 1.5 and returns "3To2"; 1024x768 gives about 1.333 and returns
            // "4To3"; 1920x1080 gives about 1.78 and returns an empty string.
            if (screenScale > 1.34f && screenScale <= 1.6f) {
                return "3To2";
            } else if (screenScale >= 1.25f && screenScale < 1.35f) {
                return "4To3";
            }
            return "";

        }

        public void Init()
        {
            _hallTopBar = GetChildGameObject("HallTopBar").AddComponent<HallTopBar>();
            _hallTopBar.Init();
            _hallDownBar = GetChildGameObject("HallDownBar").AddComponent<HallDownBar>();
            _hallDownBar.Init();
            _hallCentreView = GetChildGameObject("HallCentre").AddComponent<HallCentreView>();
            _hallCentreView.Init();

            // Without ModelRoot, m_ParentRole stays null and _refreshHallModel logs an error and
            // builds nothing.
            GameObject modelRoot = GameObject.Find("ModelRoot");
            if (modelRoot != null)
            {
                m_ParentRole = modelRoot.transform.Find("Personage").gameObject;
            }

            _RawImage_Model = GetChildGameObject("HallCentre/RawImage_Model");
            _RawImage_Model.SetActive(true);
            AdaptRoleSlidingRange();
        }

        public void SetPanelActive(bool status)
        {
            _hallTopBar.gameObject.SetActive(status);
            _hallDownBar.gameObject.SetActive(status);
            _hallCentreView.gameObject.SetActive(status);
        }
        /// <summary>
        /// When bRefreshAllRedPoint is true, all six bottom-bar indicators refresh and type is
        /// ignored. Otherwise only the matching one refreshes, and a type with no case, such as
        /// AllRedPoint, changes nothing.
        /// </summary>
        public void OnRefreshRedPoints(bool bRefreshAllRedPoint = true, UserInfoManager.HallRedPointType type = UserInfoManager.HallRedPointType.AllRedPoint)
        {
            if (bRefreshAllRedPoint)
            {
                // 小红点显示
                _hallDownBar.ShowSettingRedDot();
                _hallDownBar.ShowMsgRedPoint();
                _hallDownBar.ShowFriendRedPoint();
                _hallDownBar.ShowActivityRedPoint();
                _hallDownBar.ShowRoleSystemRedPoint();
                _hallDownBar.ShowNiudanRedPoint();
                return;
            }

            switch (type)
            {
                case UserInfoManager.HallRedPointType.FriendSystem:
                    _hallDownBar.ShowFriendRedPoint();
                    break;
                case UserInfoManager.HallRedPointType.MessageCenter:
                    _hallDownBar.ShowMsgRedPoint();
                    break;
                case UserInfoManager.HallRedPointType.SettingCenter:
                    _hallDownBar.ShowSettingRedDot();
                    break;
                case UserInfoManager.HallRedPointType.RoleSystem:
                    _hallDownBar.ShowRoleSystemRedPoint();
                    break;
                case UserInfoManager.HallRedPointType.Niudan:
                    _hallDownBar.ShowNiudanRedPoint();
                    break;


            }
        }
        //处理大厅下人物模型的逻辑控制（打开UI没落地之前不显示人）
        public void ShowHallModel(bool bIsShow)
        {
            if (m_ParentRole != null)
            {
                m_ParentRole.SetActive(bIsShow);
            }
            // The RawImage is toggled only once a model transform exists, so before the first
            // build it keeps the active state Init gave it.
            if (trRoleModel != null && _RawImage_Model != null)
            {
                _RawImage_Model.SetActive(bIsShow);
            }
            if (null != m_RoleView)
            {
                if (bIsShow)
                {
                    m_RoleView.LoopDelayPlayHallSpecialIdleAni();
                }
            }
            // Role touches are unblocked whether the model is being shown or hidden.
            _canHandleRoleAnimFlag = true;
        }

        private IEnumerator waitForRefreshModel(string roleID)
        {
            Debug.Log("waitForRefreshModel");
            // Waiting to end of frame lets several InitHallModel calls in one frame end in a
            // single build, because each call stops the previous coroutine.
            yield return Yielders.EndOfFrame;
            _refreshCoroutine = null;
            Debug.Log("waitForRefreshModel1");
            // While the first enter animation is still playing, the build is left to
            // WaitForEnterAnimation, which uses _showRoleId.
            if (!_isFirstShowEnterAnim)
            {
                _refreshHallModel(roleID);
                _isFirstCompleteRefreshRole = true;
            }
        }
        private void _refreshHallModel(string roleID)
        {
            if (null == _RawImage_Model)
            {
                Debug.LogError("HallUiPanel | InitHallModel | _RawImage_Model = null");
                return;
            }
            if (null == m_ParentRole)
            {
                Debug.LogError("HallUiPanel | InitHallModel | personage = null");
                return;
            }
            if (m_ParentRole != null)
            {
                // Hides every earlier role container before the one for roleID is activated.
                for (int i = 0; i < m_ListRoleObjs.Count; i++)
                {
                    m_ListRoleObjs[i].SetActive(false);
                }

                string tmfath = StringBuilderHelper.GetPathString(new string[] { "Hall_Model", roleID.ToString() });
                // Reuses an existing child with this name; otherwise an empty container is created
                // and recorded.
                trRoleModel = m_ParentRole.transform.Find(tmfath);

                if (null == trRoleModel)
                {
                    GameObject roleObj = new GameObject();
                    roleObj.name = tmfath;
                    roleObj.transform.SetParent(m_ParentRole.transform);
                    trRoleModel = roleObj.transform;
                    m_ListRoleObjs.Add(roleObj);
                }

                // Records containers found under Personage that this panel didn't create, so later
                // builds hide them too.
                if (!m_ListRoleObjs.Contains(trRoleModel.gameObject))
                {
                    m_ListRoleObjs.Add(trRoleModel.gameObject);
                }
                trRoleModel.gameObject.SetActive(true);
                trRoleModel.localPosition = Vector3.zero;

                EM_RoleSex sex = RoleAnimManager.GetInstance().GetRoleSex(roleID);

                // Female roles keep unit scale; any other sex gets MaleRoleScale (0.98).
                trRoleModel.transform.localScale = (sex == EM_RoleSex.Female) ? (Vector3.one) : (MaleRoleScale);
                trRoleModel.localEulerAngles = new Vector3(0, 0, 0);
                RoleView roleView = trRoleModel.GetComponent<RoleView>();
                if (roleView == null)
                {
                    roleView = trRoleModel.gameObject.AddComponent<RoleView>();
                }
                m_RoleView = roleView;
                // Clear runs before Init so that a reused RoleView drops the state of a previous
                // role or skin.
                m_RoleView.Clear();
                m_RoleView.Init(roleID, m_RoleSkinID, AnimControllType.HallController);
                m_RoleView.ShowRoleView();
                m_RoleView.SetShadowVisible(true);
                m_RoleView.LoopDelayPlayHallSpecialIdleAni();

                // The drag control is added to the RawImage once and pointed at the current model
                // on each build.
                if (_control == null)
                {
                    _control = _RawImage_Model.AddComponent<ModelDragControl>();
                }
                _control.roleGoTransform = trRoleModel;
                _control.SetBeginDragCallback(() =>
                {
                    if (!_canHandleRoleAnimFlag) return;
                    float animDelayTime = 0f;
                    if (trRoleModel.gameObject.activeInHierarchy)
                    {
                        Debug.Log("roleGo is active");
                        animDelayTime = roleView.PlayHallSpecialIdleAnim(true, EM_RoleAnimType.Idle);
                        _canHandleRoleAnimFlag = false;
                        // Example: if PlayHallSpecialIdleAnim returns 2.4, touches stay locked for
                        // 2.4 s; if it returns 0, they stay locked for CANT_TOUCH_SECOND, which is
                        // 3 s.
                        animDelayTime = animDelayTime == 0 ? CANT_TOUCH_SECOND : animDelayTime;
                        StartCoroutine(WaitForTouchRoleAnim(animDelayTime));
                    }
                });
            }
        }

        /// <summary>
        /// 大厅退出动画以及大厅人物退出动画
        /// </summary>
        public CoroutineSynTask ShowExitAnimation()
        {
            CoroutineSynTask task = CoroutineSynTask.Create();
            // An inactive GameObject can't run coroutines, so the task finishes at once and
            // callers waiting on it don't stall.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitForExitAnimation(task));
            }
            else
            {
                task.Finish();
            }
            return task;
        }

        public void SetRoleTouchFlag(bool flag)
        {
            _canHandleRoleAnimFlag = flag;
        }

        private IEnumerator WaitForExitAnimation(CoroutineSynTask task)
        {

            // The model is hidden before the exit clip starts.
            ShowHallModel(false);

            //动画时间
            Animation ani = gameObject.GetComponent<Animation>();
            ani.Play("Lobby_Exit");
            // Waits for the length of the Animation component's default clip.
            yield return Yielders.GetWaitForSeconds(ani.clip.length);

            //等待退出动画播放后
            task.Finish();
        }

        private IEnumerator WaitForTouchRoleAnim(float delayTime)
        {
            yield return Yielders.GetWaitForSeconds(delayTime);
            _canHandleRoleAnimFlag = true;
        }

        /// <summary>
        /// 大厅进入动画以及大厅人物进入动画
        /// </summary>
        public CoroutineSynTask ShowEnterAnimation()
        {
            CoroutineSynTask task = CoroutineSynTask.Create();
            StartCoroutine(WaitForEnterAnimation(task));
            return task;
        }
        public void SetLobbyBtnStatus(bool isShow)
        {
            if (_hallTopBar != null)
            {
                _hallTopBar.RefreshDownBtnState(isShow);
            }
            if (_hallDownBar != null)
            {
                _hallDownBar.RefreshDownBtnState(isShow);
            }
            if (_hallCentreView != null)
            {
                _hallCentreView.RefreshCenterBtnState(isShow);
            }

        }
        private IEnumerator WaitForEnterAnimation(CoroutineSynTask task)
        {
            // 显示模型
            ShowHallModel(true);

            //动画时间
            Animation ani = gameObject.GetComponent<Animation>();
            ani.Play("Lobby_Enter");
            yield return Yielders.GetWaitForSeconds(ani.clip.length);

            // Buttons are re-enabled and role touches allowed only after the enter clip's wait
            // ends.
            SetLobbyBtnStatus(true);
            _canHandleRoleAnimFlag = true;
            yield return Yielders.EndOfFrame;
            // The last-scene name saved in PlayerPrefs decides whether the lobby guide view is
            // requested.
            if (PlayerPrefs.GetString(PrefsKey.ksLastSceneName, "").Equals("AKGameRoom"))
            {
                dispatcher.Dispatch(ViewEvent.ShowLobbyGuideView);
            }
            // Runs once. The first finished enter animation dispatches ShowFirstHallEnterAnimOver
            // and builds the model that waitForRefreshModel skipped, if a role ID was given and no
            // build has happened yet.
            if (_isFirstShowEnterAnim)
            {
                Debug.Log("dispatcher ShowFirstHallEnterAnimOver event");
                _isFirstShowEnterAnim = false;
                dispatcher.Dispatch(ViewEvent.ShowFirstHallEnterAnimOver);
                if (!_isFirstCompleteRefreshRole && _showRoleId != string.Empty)
                {
                    _refreshHallModel(_showRoleId);
                    _isFirstCompleteRefreshRole = true;
                }
            }
            yield return Yielders.EndOfFrame;

            //等待引导动画播放后
            task.Finish();
        }

        public void InitHallModel(string roleID, string pSkinID)
        {
            _showRoleId = roleID;
            // The skin is read from this field when the build runs, so a later call's skin is the
            // one used.
            m_RoleSkinID = pSkinID;
            // When the panel is active, the build waits for end of frame and any pending deferred
            // build is cancelled; when it is inactive, a coroutine can't start, so the model is
            // built at once.
            if (base.gameObject.activeInHierarchy)
            {
                if (_refreshCoroutine != null)
                {
                    StopCoroutine(_refreshCoroutine);
                }
                _refreshCoroutine = StartCoroutine(waitForRefreshModel(roleID));
            }
            else
            {
                _refreshHallModel(roleID);
            }
        }

        private void LoadRoleChangeEff()
        {
            // The effect is created from the pool under Personage once and cached; later calls
            // reuse it.
            if (m_ParentRole == null) return;
            if (m_EffChangeRoleObj == null)
            {
                Transform perTransform = m_ParentRole.transform;
                if (perTransform != null)
                {
                    GameObject effObj = GameObjectPool.CreateChildObj(C_RES_CHANGE_ROLE_EFF, perTransform);
                    if (effObj != null)
                    {
                        m_EffChangeRoleObj = effObj;
                    }
                }
            }
        }

        public void PlayRoleChangeEff()
        {
            if (m_EffChangeRoleObj == null)
            {
                LoadRoleChangeEff();
            }
            if (m_EffChangeRoleObj != null)
            {
                // Restarting the coroutine keeps the effect visible for a full second after the
                // latest call.
                if (m_RoleChangeCoroutine != null)
                {
                    StopCoroutine(m_RoleChangeCoroutine);
                    m_RoleChangeCoroutine = null;
                }
                m_RoleChangeCoroutine = StartCoroutine(WaitRoleChangeEffOver());
            }

        }

        private IEnumerator WaitRoleChangeEffOver()
        {
            m_EffChangeRoleObj.SetActive(true);
            yield return Yielders.GetWaitForSeconds(1f);
            m_EffChangeRoleObj.SetActive(false);
            m_RoleChangeCoroutine = null;
        }

        /// <summary>
        /// FadeOut calls this so that an effect in progress is stopped and hidden when the panel
        /// leaves.
        /// </summary>
        public void StopRoleChangeEff()
        {
            if (m_RoleChangeCoroutine != null)
            {
                StopCoroutine(m_RoleChangeCoroutine);
                m_RoleChangeCoroutine = null;
            }
            if (m_EffChangeRoleObj != null && m_EffChangeRoleObj.activeInHierarchy)
            {
                m_EffChangeRoleObj.SetActive(false);
            }
        }
    }
}
