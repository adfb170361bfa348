/*
 * Singleton that persists across scenes, loads theme-scene textures and counts down the time left
 * on an experience theme scene. LoadSceneTexture loads into a hidden RawImage through
 * LocalImageLoader and hands the texture to the caller. OnCurSceneChange reads the in-use scene
 * from GameInfoManager and runs a countdown on TimerManager. GetUsingScene is dispatched when the
 * countdown reaches zero, or when time spent in background uses it up.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using VELLAVO.Utils;

namespace VELLAVO.Manager
{
    public class SceneInfoManager : MonoBehaviour
    {
        private static SceneInfoManager _instance;
        /**事件派发器**/
        public IEventDispatcher _dispatcher;
        
        private string C_EXP_TIME_KEY = "C_SCENE_INFO_EXP_TIME_KEY";
        /// <summary>
        /// Seconds left, decremented once per timer tick; it is not reset when the timer stops.
        /// </summary>
        private int m_LeftExpireTime;

        /// <summary>
        /// UTC timestamp taken when the app went to background.
        /// </summary>
        private int _enterBackgroundTime;

        private RawImage v_SceneRawImage;

        public static SceneInfoManager Instance()
        {
            if (_instance == null)
            {
                GameObject tmpObj = new GameObject("SceneInfoManager");
                _instance = tmpObj.AddComponent<SceneInfoManager>();
                DontDestroyOnLoad(tmpObj);
            }
            return _instance;
        }

        /// <summary>
        /// The callback receives (texture, true) on success and (null, false) on failure; with an
        /// empty URL it gets (null, false) immediately.
        /// </summary>
        public void LoadSceneTexture(string imgUrl, LoadTextureCallback pCallBack)
        {
            if (!string.IsNullOrEmpty(imgUrl))
            {
                LoadSceneRawImage();
                if (v_SceneRawImage != null)
                {
                    LocalImageLoader.GetInstance().LoadRawImageTexture(v_SceneRawImage, imgUrl, EM_LocalLoaderType.ThemeScene, delegate(RawImage img, bool ret)
                    {
                        if (ret)
                        {
                            if (pCallBack != null)
                            {
                                pCallBack(img.texture, ret);
                            }
                        }
                        else if (pCallBack != null)
                        { 
                            pCallBack(null, false);
                        }
                    });
                    
                }
            }
            else
            {
                if (pCallBack != null)
                {
                    pCallBack(null, false);
                }
            }
        }

        public void OnCurSceneChange()
        {
            if(GameInfoManager.Instance().v_UsingThemeScene == null)
            {
                Debug.LogWarning("OnCurSceneChange v_UsingThemeScene = null ");
                return;
            }

            // An experience scene with no time left neither starts nor stops the timer, so a
            // countdown from an earlier scene, if any, fires on its next tick.
            if (GameInfoManager.Instance().v_UsingThemeScene.IsExperience())
            {
                m_LeftExpireTime = GameInfoManager.Instance().v_UsingThemeScene._leftTime;
                if (m_LeftExpireTime > 0)
                {
                    StartTimer();
                }
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// The holder object is created in the active scene and not kept across loads. After a
        /// scene change, Unity's null check reports it gone and a new one is built.
        /// </summary>
        private void LoadSceneRawImage()
        {
            if (v_SceneRawImage == null)
            {
                GameObject tmpObj = new GameObject();
                if (tmpObj != null)
                {
                    v_SceneRawImage = tmpObj.AddComponent<RawImage>();
                    if (v_SceneRawImage != null)
                    {
                        v_SceneRawImage.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        private void StartTimer()
        {
            Debug.Log("SceneInfoManager StartTimer");
            // Unregisters any timer under the same key first, so repeated scene changes do not
            // stack countdowns.
            StopTimer();
            TimerManager.Instance.Register(C_EXP_TIME_KEY, -1, 1f, TimerHandle, null);
        }
        
        private void StopTimer()
        {
            TimerManager.Instance.UnRegister(C_EXP_TIME_KEY);
        }

        /// <summary>
        /// Example: starting from 3, the ticks leave 2, 1 and 0, and the third tick stops the timer
        /// and dispatches.
        /// </summary>
        private void TimerHandle(int outTime)
        {
            m_LeftExpireTime--;

            if (m_LeftExpireTime <= 0)
            {
                StopTimer();
                if (_dispatcher != null)
                {
                    Debug.Log("SceneInfoManager _dispatcher: time = 0+++++++++++++++++");
                    _dispatcher.Dispatch("GetUsingScene");
                }
            }
        }

        void OnDestroy()
        {
            StopTimer();
        }

        protected void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                _enterBackgroundTime = FormatUtil.GetUTCTimestamp();
                return;
            }
            // The difference is treated as seconds, matching the one-per-tick countdown: with 120
            // left and 50 spent away, the countdown continues from 70.
            int outTimeInBackGround = FormatUtil.GetUTCTimestamp() - _enterBackgroundTime;

            int leftTime = m_LeftExpireTime - outTimeInBackGround;
            if (leftTime > 0)
            {
                m_LeftExpireTime = leftTime;
                return;
            }

            // Also reached whenever m_LeftExpireTime is already 0 or less, as before any
            // experience scene. This path neither updates m_LeftExpireTime nor stops the timer.
            if (_dispatcher != null)
            {
                _dispatcher.Dispatch("GetUsingScene");
            }
        }
    }
}
