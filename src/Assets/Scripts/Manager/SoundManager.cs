/*
 * Plays game audio through one persistent singleton component, using two kinds of sources. Short
 * effects use a pool of AudioSource components on this GameObject. Background music and a scene
 * ambience layer use two serialized sources that fade in and out together. Effect requests are
 * checked, then passed to _playAudio, which takes a pooled source or adds a new one, loads the
 * clip through AssetCacheManager, and starts WaitPlayEnd to return the source to the pool when
 * playback stops. The on/off switches for effects and music live in PlayerPrefs, so they persist
 * between sessions, and repeating effects are tracked by clip name so each can be stopped alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Common;

namespace VELLAVO.Manager
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; Instance() returns null until then, and later copies
        /// destroy their own GameObject in Awake.
        /// </summary>
        private static SoundManager _instance;

        [SerializeField] private AudioSource _backgroundSource;
        [SerializeField] private AudioSource _sceneEnvSoundSource;
        /// <summary>
        /// Idle effect sources waiting for reuse; filled by WaitPlayEnd and by _playAudio when a
        /// clip fails to load.
        /// </summary>
        [SerializeField] private Queue<AudioSource> _unUsedList = new Queue<AudioSource>();
        /// <summary>
        /// Sources currently assigned to an effect; stopped entries are removed by WaitPlayEnd, and
        /// also pruned in _playAudio when playAtSameTime is false.
        /// </summary>
        private List<AudioSource> _curPlayAudioList = new List<AudioSource>();
        /// <summary>
        /// Checked in WaitPlayEnd: a finished source is destroyed only when more than this many are
        /// already idle, so with 3 up to 4 sources can stay queued.
        /// </summary>
        [SerializeField] private int _poolCount = 3;

        /// <summary>
        /// Read only by PlayShockEffect; it is not stored in PlayerPrefs, so it starts as true on
        /// each launch.
        /// </summary>
        private bool _shockEffectOpen = true;

        /// <summary>
        /// Stored as float 1 or 0 under "GameActionEffect"; a missing key defaults to 1, so effects
        /// start on, and any stored value other than exactly 1 reads as off.
        /// </summary>
        public bool _actionSoundOpen
        {
            get { return PlayerPrefs.GetFloat("GameActionEffect", 1f).Equals(1f); }
            private set { PlayerPrefs.SetFloat("GameActionEffect", value ? 1f : 0f); }
        }

        /// <summary>
        /// Same scheme as _actionSoundOpen under the "GameBgMusic" key, gating the music and
        /// ambience sources.
        /// </summary>
        public bool _backgroundSoundOpen
        {
            get { return PlayerPrefs.GetFloat("GameBgMusic", 1f).Equals(1f); }
            private set { PlayerPrefs.SetFloat("GameBgMusic", value ? 1f : 0f); }
        }

        /// <summary>
        /// Handles to the running fades, kept so each open or close can stop the fade in progress
        /// before starting its own.
        /// </summary>
        Coroutine _fadeInCoroutine = null;
        Coroutine _fadeOutCoroutine = null;
        /// <summary>
        /// Supplies the fade duration and curve; fetched from this GameObject in Awake and read
        /// every frame by both fades.
        /// </summary>
        CurveAnimationParameter _curveParam;
        /// <summary>
        /// Maps a clip name to the coroutine repeating it, so a name has at most one repeat loop
        /// and StopIntervalLoopActionSound can find it.
        /// </summary>
        Dictionary<string, Coroutine> _dicIntervalLoopPlayAudioInfo = new Dictionary<string, Coroutine>();
        /// <summary>
        /// Coroutine cycling table music; while it is non-null, CloseBackgroundSound still acts in
        /// the silent gap between tracks.
        /// </summary>
        Coroutine _corTableBgMusic = null;

        public static SoundManager Instance()
        {
            return _instance;
        }

        private void Awake()
        {
            // A later instance destroys its whole GameObject before caching anything, so a
            // duplicate placed in another scene never replaces the surviving original.
            if (null != _instance)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            _curveParam = gameObject.GetComponent<CurveAnimationParameter>();
            DontDestroyOnLoad(gameObject);
        }

        public void SetSwitch(string key, bool bSwitch)
        {
            // Keys other than the two PlayerPrefs keys are ignored; switching off only blocks
            // later plays and does not stop sounds already playing.
            switch (key)
            {
                case "GameActionEffect":
                    _actionSoundOpen = bSwitch;
                    break;

                case "GameBgMusic":
                    _backgroundSoundOpen = bSwitch;
                    break;
            }
        }

        /// <summary>
        /// 播放牌局male_card声音
        /// 根据牌点数获取0-13声音文件,为0时牌局没有角色的统一播放Male_Card_0.mp3
        /// </summary>
        /// <param name="cardNum">黑红梅方对应1~4</param>
        /// <param name="cardPoint">牌点数对应A~K 1~13</param>
        /// <param name="delayTime">延时播放时间</param>
        /// <param name="isLoop">是否循环播放</param>
        public void PlayTableShowCardAudio(string sex, int cardNum, int cardPoint, float delayTime = 0, bool isLoop = false, Action action = null)
        {
            if (!_actionSoundOpen)
                return;

            if (!(sex.Equals("Male_") || sex.Equals("Female_")))
            {
                Debug.LogError("PlayActionSound:sex input error");
                return;
            }

            // Both ranges are inclusive, suits 1 to 4 and points 1 to 13; anything else logs and
            // plays nothing.
            if (cardNum > 4 || cardNum < 1 || cardPoint < 1 || cardPoint > 13)
            {
                Debug.LogError("PlayActionSound:sex cardNum || cardPoint error");
                return;
            }

            // Suit 4 always maps to point 0, so every point of that suit shares one clip:
            // ("Female_", 4, 12) gives "Female_4_0", while ("Male_", 2, 12) gives "Male_2_12".
            if (4 == cardNum)
                cardPoint = 0;
            string clipName = string.Format("{0}{1}_{2}", sex, cardNum, cardPoint);

            _playAudio(clipName, delayTime, isLoop, action);
        }


        /// <summary>
        /// 播放AKGame角色声音
        /// playType
        /// passAction
        /// raiseAction
        /// foldAction
        /// betAction
        /// beginChip
        /// beginLastChipMachine
        /// notEnoughOmaJiJi
        /// finalThreeCardOnesDead
        /// longtiProcessSoundPlay
        /// bankerWillOpenFinalPK
        /// finalThreeCardOnesDeadFirst
        /// finalThreeCardOnesDeadSecond
        /// finalThreeCardOnesDeadThree
        /// </summary>
        /// <param name="sex"></param>
        /// <param name="clipName"></param>
        /// <param name="delayTime"></param>
        /// <param name="isLoop"></param>
        public void PlayAKGameRoleSound(string sex, string clipName, float delayTime = 0, bool isLoop = false, Action action = null)
        {
            if (!_actionSoundOpen)
                return;

            if (string.IsNullOrEmpty(clipName))
            {
                Debug.LogError("no audio clips");
                return;
            }
            if (!(sex.Equals("Male_") || sex.Equals("Female_")))
            {
                Debug.LogError("PlayActionSound:sex input error");
                return;
            }

            // The prefix is joined with no separator, so "Male_" and "passAction" load the clip
            // named "Male_passAction".
            clipName = string.Format("{0}{1}", sex, clipName);

            _playAudio(clipName, delayTime, isLoop, action);
        }

        /// <summary>
        /// 关闭游戏动作声音
        /// </summary>
        public void CloseActionSound()
        {
            // GetComponents covers every AudioSource on this GameObject; once stopped, each pooled
            // source is released by its own WaitPlayEnd coroutine.
            AudioSource[] sources = GetComponents<AudioSource>();
            for (int i = 0; i < sources.Length; i++)
            {
                AudioSource temp = sources[i];
                if (temp.isPlaying)
                {
                    temp.Stop();
                }
            }

            if (null != _dicIntervalLoopPlayAudioInfo)
            {
                // Stopping the loop coroutines prevents further repeats, and clearing the map lets
                // the same names start fresh loops later.
                foreach (KeyValuePair<string, Coroutine> item in _dicIntervalLoopPlayAudioInfo)
                {
                    Coroutine cor = item.Value;
                    if (null != cor)
                    {
                        StopCoroutine(cor);
                    }
                }
                _dicIntervalLoopPlayAudioInfo.Clear();
            }
        }

        /// <summary>
        /// 关闭循环游戏动作声音
        /// </summary>
        /// <param name="clipName">循环播放音的名字</param>
        public void StopIntervalLoopActionSound(string clipName)
        {
            if (null == _dicIntervalLoopPlayAudioInfo || _dicIntervalLoopPlayAudioInfo.Count == 0)
                return;

            Coroutine cor;
            // Unknown names are ignored; stopping the loop does not cut off a repeat that is
            // already sounding.
            if (_dicIntervalLoopPlayAudioInfo.TryGetValue(clipName, out cor))
            {
                if (null != cor)
                {
                    StopCoroutine(cor);
                }
                _dicIntervalLoopPlayAudioInfo.Remove(clipName);
            }
        }

        /// <summary>
        /// 播放循环游戏动作声音
        /// </summary>
        /// <param name="clipName"></param>
        public void PlayIntervalLoopActionSound(string clipName, float delayTime = 0, float LoopInterVal = 0, Action action = null)
        {
            if (!_actionSoundOpen)
                return;

            if (string.IsNullOrEmpty(clipName))
            {
                Debug.LogError("no audio clips");
                return;
            }

            if (null == _dicIntervalLoopPlayAudioInfo)
            {
                _dicIntervalLoopPlayAudioInfo = new Dictionary<string, Coroutine>();
                return;
            }

            Coroutine cor;
            // A name that already has a loop is left as it is, so the delay, interval and callback
            // from the first call stay in force.
            if (!_dicIntervalLoopPlayAudioInfo.TryGetValue(clipName, out cor))
            {
                cor = StartCoroutine(_intervalLoopPlayActionSound(clipName, delayTime, LoopInterVal, action));
                _dicIntervalLoopPlayAudioInfo.Add(clipName, cor);
            }
        }

        /// <summary>
        /// Each pass plays the clip once, then waits for its length plus the interval; a 2 s clip
        /// with interval 3 restarts every 5 s. The delay is applied on every pass but the wait
        /// begins at once, so the delay shifts each play without lengthening the cycle. The
        /// callback runs after every play.
        /// </summary>
        private IEnumerator _intervalLoopPlayActionSound(string clipName, float delayTime, float LoopInterVal, Action action = null)
        {
            while (true)
            {
                //播放循环音效
                float playTime = _playAudio(clipName, delayTime, false, action);

                //等待时长
                yield return Yielders.GetWaitForSeconds(LoopInterVal + playTime);
            }
        }

        /// <summary>
        /// 播放游戏动作声音
        /// </summary>
        /// <param name="clipName"></param>
        public float PlayActionSound(string clipName, float delayTime = 0, bool playAtSameTime = true)
        {
            if (!_actionSoundOpen)
                return 0f;

            if (string.IsNullOrEmpty(clipName))
            {
                Debug.LogError("no audio clips");
                return 0f;
            }

            try
            {
                // These UI clips go to the Android activity's native player instead of Unity, and
                // their length is not known here, so 0 is returned. The catch turns a failure of
                // that Java call into a logged error and a 0.
                if (clipName == "CommonClickBtn" || clipName == "CommonClosePopWindow" || clipName == "CommonOpenPopWindow" || clipName == "Common_SwitchTabBtn" || clipName == "Common_TurningPage")
                {
                    JavaCallPlaySound(clipName);
                    return 0f;
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("SoundManager:PlayActionSound, {0}", ex);
                return 0f;
            }

            // Returns the clip length in seconds, or 0 when nothing was started.
            return _playAudio(clipName, delayTime, false, null, playAtSameTime);
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="clipName"></param>
        /// <param name="delayTime"></param>
        /// <param name="isLoop"></param>
        private float _playAudio(string clipName, float delayTime, bool isLoop, Action action, bool playAtSameTime = true)
        {
            // Both collections are recreated if they are null, so the pool works without any
            // serialized setup.
            if (null == _unUsedList)
            {
                _unUsedList = new Queue<AudioSource>();
            }
            if (null == _curPlayAudioList)
            {
                _curPlayAudioList = new List<AudioSource>();
            }

            if (!playAtSameTime)
            {
                // Walks backward so RemoveAt does not skip entries: finished or destroyed sources
                // are dropped, and a source still playing a clip of the same name cancels the
                // request with 0.
                for (int i = _curPlayAudioList.Count - 1; i >= 0; i--)
                {
                    AudioSource tempSource = _curPlayAudioList[i];
                    if (null == tempSource || !tempSource.isPlaying)
                    {
                        _curPlayAudioList.RemoveAt(i);
                    }
                    else
                    {
                        if (tempSource.clip.name.Equals(clipName))
                        {
                            return 0f;
                        }
                    }
                }
            }

            // Reuses an idle source, or adds a new AudioSource component to this GameObject, so
            // the source count grows with the number of effects playing at once.
            AudioSource source = _unUsedList.Count > 0 ? _unUsedList.Dequeue() : gameObject.AddComponent<AudioSource>();
            _curPlayAudioList.Add(source);

            AudioClip clip = AssetCacheManager.Instance().LoadAudioClipWithCache(clipName);

            // A failed load puts the source straight back in the pool, because no WaitPlayEnd
            // coroutine was started to release it.
            if (null == clip)
            {
                Debug.LogErrorFormat("PlayActionSound:no audioClipName :{0}", clipName);
                _curPlayAudioList.Remove(source);
                _unUsedList.Enqueue(source);
                return 0f;
            }

            // With a delay, the clip is assigned only when the wait ends. Until then the source
            // sits in _curPlayAudioList without playing, so a same-clip check drops it from the
            // list instead of counting it as a duplicate.
            if (delayTime > 0)
                StartCoroutine(WaitsStartPlay(delayTime, source, clip, isLoop, action));
            else
            {
                source.clip = clip;
                source.loop = isLoop;
                source.Play();

                Debug.Log(string.Format("SoundManager:_playAudio,clipName: {0}", clip.name));
                // WaitPlayEnd polls isPlaying every frame, so a looping clip keeps its source
                // until something stops it, such as CloseActionSound.
                StartCoroutine(WaitPlayEnd(source, action));
            }

            // Returns the clip length even when playback is delayed; the repeat loop uses this
            // value to time its waits.
            return clip.length;
        }

        private IEnumerator WaitsStartPlay(float waitTime, AudioSource audioSource, AudioClip clip, bool isLoop, Action action)
        {
            yield return Yielders.GetWaitForSeconds(waitTime);

            audioSource.clip = clip;
            audioSource.loop = isLoop;
            audioSource.Play();

            Debug.Log(string.Format("SoundManager:_playAudio,clipName: {0}", clip.name));
            // Yielding on the nested coroutine makes this coroutine end only once the source has
            // been released.
            yield return StartCoroutine(WaitPlayEnd(audioSource, action));
        }

        private IEnumerator WaitPlayEnd(AudioSource audioSource, Action action)
        {
            yield return new WaitUntil(() => !audioSource.isPlaying);
            if (null != _curPlayAudioList && _curPlayAudioList.Contains(audioSource))
                _curPlayAudioList.Remove(audioSource);

            // Destroy removes only the AudioSource component, not the GameObject. The callback
            // below runs after the source is pooled or destroyed.
            if (_unUsedList.Count > _poolCount)
            {
                Destroy(audioSource);
            }
            else
            {
                _unUsedList.Enqueue(audioSource);
            }

            if (null != action)
            {
                action();
            }
        }

        /// <summary>
        /// Calls PlayNativeSound on the current Unity Android activity, with the clip name as its
        /// only argument.
        /// </summary>
        private void JavaCallPlaySound(string soundName)
        {
            Debug.Log("JavaCallPlaySound:" + soundName);
            object[] parms = new object[1];
            parms[0] = soundName;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("PlayNativeSound", parms);
        }

        /// <summary>
        /// 获取快捷回复声音名称
        /// </summary>
        /// <param name="wordId"></param>
        /// <returns></returns>
        public static string GetQuickQuotationName(int wordId)
        {
            // wordId counts from zero, so 0 gives "QuickQuotation1".
            return string.Format("{0}{1}", "QuickQuotation", wordId + 1);
        }

        /***************************************************************************************
         *  环境声音区分在场景中播放
         * *************************************************************************************/
        public void OpenSceneEnvSound(string sceneName)
        {
            switch (sceneName)
            {
                case "Login":
                    {

                    }
                    break;
                case "Lobby":
                    {

                    }
                    break;
                case "AKGameRoom":
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// 随机播放牌桌bgm
        /// </summary>
        /// <param name="bInTable">true为牌桌背景音乐,false为普通背景音乐</param>
        public void OpenBackgroundSound(bool bInTable = false)
        {
            // The table name keeps a {0} placeholder, which _playTableBgSound fills with a track
            // number.
            string audioName = bInTable ? "TableBgMusic{0}" : "NormalBgMusic";

            // Does nothing while music is already playing, so a second call neither restarts it
            // nor switches between table and normal music.
            if (null == _backgroundSource || null == _sceneEnvSoundSource || _backgroundSource.isPlaying || !_backgroundSoundOpen)
                return;

            if (null != _fadeInCoroutine)
            {
                StopCoroutine(_fadeInCoroutine);
                _fadeInCoroutine = null;
            }

            if (null != _fadeOutCoroutine)
            {
                StopCoroutine(_fadeOutCoroutine);
                _fadeOutCoroutine = null;
            }

            // Both volumes start at zero so SoundSmoothFadeIn raises them from silence.
            _backgroundSource.volume = 0;
            _sceneEnvSoundSource.volume = 0;

            if (null != _corTableBgMusic)
            {
                StopCoroutine(_corTableBgMusic);
                _corTableBgMusic = null;
            }

            if (!bInTable)
                _playBackgroundSound(_backgroundSource, audioName);
            else
                _corTableBgMusic = StartCoroutine(_playTableBgSound(_backgroundSource, audioName));

            // Ambience always starts with the music, looping by default, under the same fade.
            _playBackgroundSound(_sceneEnvSoundSource, "Common_SceneEnvMusic");
            // The fade reads _backgroundSource.clip.name every frame, so it needs a clip assigned
            // on that source.
            _fadeInCoroutine = StartCoroutine(SoundSmoothFadeIn());
        }

        /// <summary>
        /// 播放随机牌桌背景音
        /// </summary>
        /// <param name="clipName"></param>
        /// <param name="isLoop"></param>
        /// <returns></returns>
        private IEnumerator _playTableBgSound(AudioSource source, string clipName, bool isLoop = false)
        {
            if (!_backgroundSoundOpen || null == source)
                yield break;

            // Int Random.Range excludes its upper bound, so tracks are 1 to 3, and the inner loop
            // prevents a repeat: after track 2, only 1 or 3 can follow.
            int lastTableAudioFlag = -1;
            while (true)
            {
                // Reseeds Unity's global random state from a new GUID on every pass, which also
                // affects any other code that uses UnityEngine.Random.
                UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());
                int tableAudioFlag = UnityEngine.Random.Range(1, 4);
                while (tableAudioFlag == lastTableAudioFlag)
                    tableAudioFlag = UnityEngine.Random.Range(1, 4);
                lastTableAudioFlag = tableAudioFlag;

                string tableName = string.Format(clipName, tableAudioFlag);
                float playTime = _playBackgroundSound(source, tableName, isLoop);

                UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());
                // Adds a silent gap of 5 to 15 whole seconds after each track: a 120 s track with
                // a gap of 7 is followed by the next track after 127 s.
                tableAudioFlag = UnityEngine.Random.Range(5, 16);

                yield return Yielders.GetWaitForSeconds(tableAudioFlag + playTime);
            }
        }

        private float _playBackgroundSound(AudioSource source, string clipName, bool isLoop = true, System.Action action = null)
        {
            if (!_backgroundSoundOpen || null == source)
                return 0f;

            if (string.IsNullOrEmpty(clipName))
            {
                Debug.Log("no audio clips");
                return 0f;
            }

            AudioClip clip = AssetCacheManager.Instance().LoadAudioClipWithCache(clipName);

            if (null == clip)
            {
                Debug.LogErrorFormat("PlayBackgroundSound:no audioClipName :{0}", clipName);
                return 0f;
            }

            source.loop = isLoop;
            // The clip is swapped only when its name differs; Play then starts whichever clip is
            // assigned.
            if (null == source.clip || !source.clip.name.Equals(clip.name))
                source.clip = clip;
            source.Play();

            // Returns the length of the clip now on the source, which _playTableBgSound adds to
            // its gap.
            return source.clip.length;
        }

        IEnumerator SoundSmoothFadeIn()
        {
            float t = 0;
            float valueY = 0;
            float startTime = Time.time;
            float highestBgVolume = 0f;
            // The loop ends only once the curve yields at least 1. Because t passes 1 after
            // _durationTime, the curve must reach 1 by its end or the fade never finishes.
            while (valueY < 1)
            {
                t = (Time.time - startTime) / _curveParam._durationTime;
                valueY = _curveParam._animationCurve.Evaluate(t);
                // Music peaks at 0.8 for normal music and 0.4 for table tracks, and ambience peaks
                // at 0.2: at valueY 0.5 on normal music, music is 0.4 and ambience 0.1.
                highestBgVolume = _backgroundSource.clip.name.Equals("NormalBgMusic") ? 0.8f : 0.4f;
                _backgroundSource.volume = 0f + highestBgVolume * valueY;
                _sceneEnvSoundSource.volume = 0f + 0.2f * valueY;
                yield return null;
            }

            // Sets the exact target volumes, since the last curve value can overshoot 1.
            _backgroundSource.volume = highestBgVolume;
            _sceneEnvSoundSource.volume = 0.2f;
        }

        IEnumerator SoundSmoothFadeOut()
        {
            float t = 0;
            float valueY = 0;
            float startTime = Time.time;

            while (valueY < 1)
            {
                t = (Time.time - startTime) / _curveParam._durationTime;
                valueY = _curveParam._animationCurve.Evaluate(t);
                // Lowers music from 0.4 and ambience from 0.2 to zero, then stops both: at valueY
                // 0.25, music is 0.3 and ambience 0.15.
                _backgroundSource.volume = 0.4f - 0.4f * valueY;
                _sceneEnvSoundSource.volume = 0.2f - 0.2f * valueY;
                yield return null;
            }

            _backgroundSource.Stop();
            _sceneEnvSoundSource.Stop();
        }

        public void CloseBackgroundSound(bool bFadeOut = false)
        {
            if (null == _backgroundSource || null == _sceneEnvSoundSource)
                return;

            // Also acts when only the table-music coroutine is alive, as in the gap between tracks
            // when nothing is playing.
            if (_backgroundSource.isPlaying || null != _corTableBgMusic)
            {
                if (null != _fadeInCoroutine)
                {
                    StopCoroutine(_fadeInCoroutine);
                    _fadeInCoroutine = null;
                }

                if (null != _fadeOutCoroutine)
                {
                    StopCoroutine(_fadeOutCoroutine);
                    _fadeOutCoroutine = null;
                }

                if (null != _corTableBgMusic)
                {
                    StopCoroutine(_corTableBgMusic);
                    _corTableBgMusic = null;
                }

                if (bFadeOut)
                {
                    //FadeOut的时候，需要设置好初始音量
                    _backgroundSource.volume = 0.4f;
                    _sceneEnvSoundSource.volume = 0.4f;
                    _fadeOutCoroutine = StartCoroutine(SoundSmoothFadeOut());
                }
                else
                {
                    // Without a fade, both sources are paused; a later OpenBackgroundSound sees
                    // isPlaying false and starts playback again.
                    _backgroundSource.Pause();
                    _sceneEnvSoundSource.Pause();
                }
            }
        }

        /// <summary>
        /// 设置声音大小
        /// </summary>
        /// <param name="volume"></param>
        public void ChangeBackGroundVolume(float volume)
        {
            // Changes only the music source, and a running fade overwrites this value on its next
            // frame.
            _backgroundSource.volume = volume;
        }
        /// <summary>
        /// 获取声音大小
        /// </summary>
        /// <returns></returns>
        public float GetBackGroundVolume()
        {
            return _backgroundSource.volume;
        }

        /// <summary>
        /// 关闭震动效果
        /// </summary>
        public void CloseShockEffect()
        {
            _shockEffectOpen = false;
        }

        /// <summary>
        /// 打开震动效果
        /// </summary>
        public void OpenShockEffect()
        {
            _shockEffectOpen = true;
        }

        public void PlayShockEffect()
        {
            // Vibrates only while the in-memory switch is on; Unity's Handheld.Vibrate only has an
            // effect on handheld devices.
            if (_shockEffectOpen)
                UnityEngine.Handheld.Vibrate();
        }
    }
}
