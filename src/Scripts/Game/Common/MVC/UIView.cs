/*
 * Base class for views. It finds children by path with logged warnings, instantiates child prefabs
 * from the asset cache, and shows, hides and fades the view. FadeIn and FadeOut announce
 * themselves on a local dispatcher created on first use, and FadeOut also notifies the context
 * dispatcher when _publishFadeOut is set. A data-loading indicator is instantiated on first use
 * and shown after a delay by a coroutine, which HideDataLoading or another ShowDataLoading call
 * stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // base of all views: child lookup, child window loading, show/hide and fade in/out
    public class UIView : View
    {
        // views publish to the context's bus, where the mediators listen
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>
        /// Tells a centered pop-up with a mask apart from a full-screen view.
        /// </summary>
        public enum PopUpViewType
        {
            MiddleType = 0,         // 居中弹窗，有遮罩
            FullScreenType = 1,     // 全屏界面
        }

        public const string UIView_FadeIn_Event = "UIView_FadeIn_Event";
        public const string UIView_FadeOut_Event = "UIView_FadeOut_Event";

        /// <summary>
        /// Defaults to the centered pop-up type.
        /// </summary>
        public PopUpViewType _popUpViewType = PopUpViewType.MiddleType;

        // 关闭时是否通知弹窗管理 ("ViewFadeOut")
        public bool _publishFadeOut = false;

        /// <summary>
        /// Stays null until localDispatcher is first read.
        /// </summary>
        private IEventDispatcher _localDispatcher;

        // view内部事件，mediator监听FadeIn/FadeOut
        public IEventDispatcher localDispatcher
        {
            get
            {
                if (_localDispatcher == null)
                {
                    _localDispatcher = new EventDispatcher();
                }
                return _localDispatcher;
            }
        }

        /// <summary>
        /// Show and Hide only switch the GameObject on and off. Subclasses override them to do
        /// more, and FadeIn and FadeOut go through them.
        /// </summary>
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void FadeIn()
        {
            // Show runs before the event, so listeners see the view already active.
            Show();
            localDispatcher.Dispatch(UIView_FadeIn_Event, this);
        }

        public virtual void FadeOut(bool isNeedDestroy = false)
        {
            // A view that is already inactive neither dispatches nor hides, so a second FadeOut
            // does nothing.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // The context dispatcher is told only when it was injected and the flag is set. The
            // local event always fires.
            if (dispatcher != null && _publishFadeOut)
            {
                dispatcher.Dispatch("ViewFadeOut", this);
            }
            localDispatcher.Dispatch(UIView_FadeOut_Event, this);

            if (isNeedDestroy)
            {
                // When destroying, Hide and any override of it are not called.
                Destroy(gameObject);
            }
            else
            {
                Hide();
            }
        }

        public virtual void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            // The close sound plays only when asked for and a SoundManager exists. The view then
            // fades out without being destroyed.
            if (bPlayClosePopWindowAudio && SoundManager.Instance() != null)
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            }
            FadeOut();
        }

        #region 数据加载

        private GameObject _dataLoading;
        private Coroutine _dataLoadingCoroutine;

        // 等待数据时，waitTime秒后在position处(零为原处)显示加载圈，isShowMask时挡住点击
        public virtual void ShowDataLoading(bool isShowMask = false, Vector3 position = new Vector3(), float waitTime = 0.5f)
        {
            // The indicator is instantiated inactive under this view once and reused by later
            // calls. If the prefab cannot be loaded, the call does nothing.
            if (_dataLoading == null)
            {
                _dataLoading = LoadChildGameObjSync("DataLoadingView", false);
                if (_dataLoading == null)
                {
                    return;
                }
            }
            // Moved to the last sibling so it is drawn over the view's other children.
            _dataLoading.transform.SetAsLastSibling();
            if (position != Vector3.zero)
            {
                _dataLoading.transform.position = position;
            }
            // If there is no "Mask" child, clicks are never blocked.
            Transform mask = _dataLoading.transform.Find("Mask");
            if (mask != null)
            {
                mask.gameObject.SetActive(isShowMask);
            }

            // Any pending delay is stopped first, so calling again restarts the wait. Example:
            // calls at 0 s and 0.3 s with a 0.5 s wait show the indicator at 0.8 s.
            StopDataLoadingCoroutine();
            // An inactive view cannot start coroutines, so in that case, or with no wait, the
            // indicator appears at once.
            if (waitTime > 0f && gameObject.activeInHierarchy)
            {
                _dataLoadingCoroutine = StartCoroutine(DelayShowDataLoading(waitTime));
            }
            else
            {
                _dataLoading.SetActive(true);
            }
        }

        // isStrongTurn: 强制关闭
        public virtual void HideDataLoading(bool isStrongTurn = false)
        {
            // Stopping the coroutine keeps a pending delayed show from turning the indicator back
            // on after it is hidden.
            StopDataLoadingCoroutine();
            if (_dataLoading != null)
            {
                _dataLoading.SetActive(false);
            }
        }

        private IEnumerator DelayShowDataLoading(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Cleared on completion so StopDataLoadingCoroutine does not try to stop a coroutine
            // that has already ended.
            _dataLoadingCoroutine = null;
            if (_dataLoading != null)
            {
                _dataLoading.SetActive(true);
            }
        }

        private void StopDataLoadingCoroutine()
        {
            if (_dataLoadingCoroutine != null)
            {
                StopCoroutine(_dataLoadingCoroutine);
                _dataLoadingCoroutine = null;
            }
        }

        #endregion

        #region 子节点

        public Transform GetChildTransform(string path)
        {
            // Transform.Find takes a slash-separated path relative to this view and searches
            // inactive children too. The warning names the view and the path.
            Transform child = transform.Find(path);
            if (child == null)
            {
                Debug.LogWarningFormat("{0} | child not found: {1}", name, path);
            }
            return child;
        }

        public GameObject GetChildGameObject(string path)
        {
            Transform child = GetChildTransform(path);
            return child != null ? child.gameObject : null;
        }

        /// <summary>
        /// Returns null when the child is missing, which logs a warning, or when the child has no
        /// such component, which does not.
        /// </summary>
        protected T GetChildComponent<T>(string path) where T : Component
        {
            Transform child = GetChildTransform(path);
            return child != null ? child.GetComponent<T>() : null;
        }

        public Text GetChildUIText(string path)
        {
            return GetChildComponent<Text>(path);
        }

        public Button GetChildUIButton(string path)
        {
            return GetChildComponent<Button>(path);
        }

        public Image GetChildUIImage(string path)
        {
            return GetChildComponent<Image>(path);
        }

        public RawImage GetChildUIRawImage(string path)
        {
            return GetChildComponent<RawImage>(path);
        }

        public VELLAVO.Common.TFInputField GetChildUITFInputField(string path)
        {
            return GetChildComponent<VELLAVO.Common.TFInputField>(path);
        }

        public VELLAVO.Common.BaseImage GetChildUIBaseImage(string path)
        {
            return GetChildComponent<VELLAVO.Common.BaseImage>(path);
        }

        public Toggle GetChildUIToggle(string path)
        {
            return GetChildComponent<Toggle>(path);
        }

        public Slider GetChildUISlider(string path)
        {
            return GetChildComponent<Slider>(path);
        }

        public ScrollRect GetChildUIScrollRect(string path)
        {
            return GetChildComponent<ScrollRect>(path);
        }

        public Scrollbar GetChildUIScrollbar(string path)
        {
            return GetChildComponent<Scrollbar>(path);
        }

        public RectTransform GetChildUIRectTransform(string path)
        {
            return GetChildComponent<RectTransform>(path);
        }

        public Animation GetChildAnimation(string path)
        {
            return GetChildComponent<Animation>(path);
        }

        // 子节点上取组件，没有则添加
        public T AddComponent<T>(string path) where T : Component
        {
            // Works on a child, unlike GameObject.AddComponent. A missing child logs a warning and
            // returns null.
            GameObject child = GetChildGameObject(path);
            if (child == null)
            {
                return null;
            }
            // An existing component is reused, so repeated calls never add a second one.
            T component = child.GetComponent<T>();
            if (component == null)
            {
                component = child.AddComponent<T>();
            }
            return component;
        }

        #endregion

        #region 加载预制

        // 预制体(未实例化)，从资源缓存里取
        public GameObject LoadPrefabSync(string prefabName)
        {
            GameObject prefab = null;
            // Without a cache manager nothing is loaded, and the error below is logged.
            if (AssetCacheManager.Instance() != null)
            {
                prefab = AssetCacheManager.Instance().LoadGameObjectWithCache(prefabName);
            }
            if (prefab == null)
            {
                Debug.LogErrorFormat("{0} | LoadPrefabSync failed: {1}", name, prefabName);
            }
            // This is the cached prefab asset itself, not an instance. Use LoadChildGameObjSync to
            // get a copy in the scene.
            return prefab;
        }

        // 实例化到本节点下
        public GameObject LoadChildGameObjSync(string prefabName, bool active)
        {
            GameObject prefab = LoadPrefabSync(prefabName);
            if (prefab == null)
            {
                return null;
            }
            GameObject go = Instantiate(prefab);
            // The instance is renamed to the prefab name, without Unity's "(Clone)" suffix, so
            // path lookups such as "DataLoadingView" find it.
            go.name = prefabName;
            // With worldPositionStays set to false, the prefab's local position, rotation and
            // scale are kept under this view.
            go.transform.SetParent(transform, false);
            go.SetActive(active);
            return go;
        }

        public T LoadChildWindowSync<T>(string prefabName) where T : Component
        {
            // The window is created inactive, and callers show it when they are ready.
            GameObject go = LoadChildGameObjSync(prefabName, false);
            if (go == null)
            {
                return null;
            }
            T view = go.GetComponent<T>();
            if (view == null)
            {
                // If the prefab has no component of type T, one is added, so the result is
                // non-null whenever the prefab loaded.
                view = go.AddComponent<T>();
            }
            return view;
        }

        #endregion
    }
}
