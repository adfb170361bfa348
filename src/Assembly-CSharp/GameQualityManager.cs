/*
 * Keeps one persistent instance that measures frame rate for up to 60 seconds in the lobby and
 * then at the game table. If the mean of the two averages is below 30, it saves ScreenQuality 0
 * and switches to low quality. StartHallFrameListener must come first, since it sets _firstLogin;
 * StartAKGameFrameListener and FinishListener do nothing without it. Both listeners call
 * UpdateTick once per frame, which adds a frames-per-second sample to _frameList about every
 * second. _calculateAverageFrame averages those samples and empties the list for the next phase,
 * and each start method halts the other coroutines with StopAllCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Views;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.context.api;

public class GameQualityManager : MonoBehaviour
{
    private static GameQualityManager _instance;

    /// <summary>
    /// SetQuality maps High to Unity quality index 5 and Low to index 0.
    /// </summary>
    public enum QualityLevel { Low = 0, High = 1 };
    public const int LOW_QUALITY_LEVEL = (int)QualityLevel.Low;
    public const int HIGHT_QUALITY_LEVEL = (int)QualityLevel.High;
    /// <summary>
    /// Seconds each listening phase runs, and the mean FPS below which quality is lowered.
    /// </summary>
    const float targetListenTime = 60.0f;//需要执行帧率侦听的时长
    const float targetFrame = 30;//需要执行降低画质的帧率

    private float m_hallDetectionTime;//大厅帧率侦听时间记录
    private float m_akGameDetectionTime;//牌桌帧率侦听时间记录

    private int _frameCount;
    private long _lastFrameTime;
    private bool _finishHallListen;
    private bool _finishTableListen;
    private float _hallAverageframe;
    private float _akGameAverageframe;
    /// <summary>
    /// Set by the lobby listener and cleared by FinishListener, so one lobby start allows one table
    /// evaluation.
    /// </summary>
    private bool _firstLogin;
    /// <summary>
    /// Stays null until Init; while null, FinishListener saves the preference but does not switch
    /// quality.
    /// </summary>
    private IEventDispatcher dispatcher = null;

    public static GameQualityManager Instance()
    {
        return _instance;
    }
    void Awake()
    {
        if (null != _instance)
        {

            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Init(IEventDispatcher disp)
    {
        dispatcher = disp;

    }

    public void SetQuality(QualityLevel level)
    {
        QualitySettings.SetQualityLevel(level.Equals(QualityLevel.High) ? 5 : 0, true);
    }


    /// <summary>
    /// 执行大厅帧率侦听,每次点击协议登录都会侦听
    /// </summary>
    public void StartHallFrameListener()
    {
        // This also cancels a pending table listener or delayed quality switch from an earlier
        // cycle.
        StopAllCoroutines();
        StartCoroutine(_startHallFrameListener());
        _firstLogin = true;
    }

    /// <summary>
    /// 执行牌桌帧率侦听
    /// </summary>
    public void StartAKGameFrameListener()
    {
        if (!_firstLogin) return;
        StopAllCoroutines();
        // If the lobby phase is cut short, its average covers only the samples gathered so far.
        if (!_finishHallListen)
        {
            _hallAverageframe = _calculateAverageFrame();
            _finishHallListen = true;
        }
        StartCoroutine(_startAKGameFrameListener());
    }


    /// <summary>
    /// 侦听完成
    /// </summary>
    public void FinishListener()
    {
        // Runs once per cycle. With a lobby average of 40 and a table average of 16, the mean is
        // 28, which is below 30, so quality is set low after a 0.5-second delay.
        if (!_firstLogin || _finishTableListen) return;
        _firstLogin = false;
        _finishTableListen = true;
        StopAllCoroutines();

        _akGameAverageframe = _calculateAverageFrame();
        if ((_hallAverageframe + _akGameAverageframe) / 2 < targetFrame)
        {
            PlayerPrefs.SetFloat("ScreenQuality", 0);
            if (dispatcher != null)
                StartCoroutine(waitTime(0.5f,QualityLevel.Low));
        }
    }

    IEnumerator waitTime(float time,QualityLevel level)
    {
        yield return Yielders.GetWaitForSeconds(time);
        SetQuality(level);
    }

    IEnumerator _startHallFrameListener()
    {
        _finishHallListen = false;
        m_hallDetectionTime = 0.0f;
        _reset();
        while (m_hallDetectionTime <= targetListenTime)
        {
            UpdateTick();
            m_hallDetectionTime += Time.deltaTime;
            yield return Yielders.EndOfFrame;
        }
        _hallAverageframe = _calculateAverageFrame();
        _finishHallListen = true;
    }

    IEnumerator _startAKGameFrameListener()
    {
        _finishTableListen = false;
        m_akGameDetectionTime = 0.0f;
        _reset();
        while (m_akGameDetectionTime <= targetListenTime)
        {
            UpdateTick();
            m_akGameDetectionTime += Time.deltaTime;
            yield return Yielders.EndOfFrame;
        }
        // FinishListener computes the table average; the tip below then tells the player about the
        // switch under the same threshold test.
        FinishListener();
        if ((_hallAverageframe + _akGameAverageframe) / 2 < targetFrame)
        {
            TipParamConfig results = new TipParamConfig(Type_Common_Tip.Type_Top_Common_Tip);
            results.Content = LocalizationManager.Instance().GetLocalizationText("SwitchLowQualityTip");
            results.TopTipConfig.TopTipType = TipParamConfig.TypeTopTip.Type_Without_Title_Button;
            dispatcher.Dispatch("ShowCommonTip", results);
        }
        _finishTableListen = true;
    }

    private List<long> _frameList = new List<long>();

    /// <summary>
    /// Averages the per-second samples: [50, 40, 30] gives 40. An empty list gives 0. The list is
    /// cleared so the next phase starts with no samples.
    /// </summary>
    private float _calculateAverageFrame()
    {

        if (_frameList == null) return 0.0f;
        long totalFrame = 0;
        long average;
        for (int i = 0; i < _frameList.Count; i++)
        {
            totalFrame += _frameList[i];
        }
        if (_frameList.Count == 0)
            return 0.0f;
        average = _frameList.Count;

        _frameList.Clear();
        return totalFrame / (float)average;
    }

    private void _reset()
    {
        _frameCount = 0;
        _lastFrameTime = 0;
    }

    /// <summary>
    /// Counts frames and converts DateTime ticks to milliseconds. The first call only sets the
    /// baseline. Once at least 1000 ms have passed it stores frames divided by elapsed seconds: 45
    /// frames in 1.2 s stores 37.
    /// </summary>
    private void UpdateTick()
    {
        _frameCount++;
        long currentTime = (DateTime.Now.Ticks / 10000);
        if (_lastFrameTime == 0)
        {
            _lastFrameTime = currentTime;
        }
        if ((currentTime - _lastFrameTime) >= 1000)//1s的刷新的一次
        {
            long frame = (long)(_frameCount / ((currentTime - _lastFrameTime) / 1000.0f));
            _frameList.Add(frame);
            _lastFrameTime = currentTime;
            _frameCount = 0;
        }
    }

}
