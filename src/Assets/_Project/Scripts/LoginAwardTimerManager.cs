/*
 * Keeps one login-award countdown running across scene loads as a singleton. StartTimer registers
 * a one-second tick with TimerManager under a fixed name. Each tick writes the remaining seconds
 * into the saved LoginAwardInfo and passes them to subscribed listeners, and the finish callback
 * resets the state. While the app is paused, wall-clock time is measured and subtracted on resume,
 * and a running countdown is registered again with the shorter time.
 */
using VELLAVO.Utils;
using UnityEngine;
using VELLAVO.ApiModel;

public class LoginAwardTimerManager : MonoBehaviour
{
    private Callback<int> _handleCallback;
    private Callback _finishCallback;
    public static LoginAwardTimerManager Instance { get; private set; }
    private const string TIMER_NAME = "LoginAwardTimer";
    /// <summary>
    /// -1 means no tick has arrived yet or the countdown has finished; TimerHandle and
    /// OnApplicationPause overwrite it.
    /// </summary>
    int _countDownTime = -1;
    int _enterBackgroundTime;
    LoginAwardInfo _saveInfo;
    bool _bIsRunning = false;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        // Only the live singleton unregisters, so a duplicate destroyed in Awake leaves the shared
        // timer alone.
        if (Instance != this)
            return;
        TimerManager.Instance.UnRegister(TIMER_NAME);
    }

    public void StartTimer(int outTime)
    {
        // Unregistering first leaves one timer under TIMER_NAME, so a negative outTime just stops
        // the countdown.
        StopTimer();
        if (outTime >= 0)
        {
            _bIsRunning = true;
            TimerManager.Instance.Register(TIMER_NAME, outTime, 1f, TimerHandle, TimerFinished);
        }
    }

    public void StopTimer()
    {
        _bIsRunning = false;
        TimerManager.Instance.UnRegister(TIMER_NAME);
    }

    public void UpdateListener(bool toAdd, Callback<int> handleCallback, Callback finishCallback)
    {
        if (handleCallback != null)
        {
            if (toAdd)
                _handleCallback += handleCallback;
            else
                _handleCallback -= handleCallback;
        }

        if (finishCallback != null)
        {
            if (toAdd)
                _finishCallback += finishCallback;
            else
                _finishCallback -= finishCallback;
        }
    }

    void TimerFinished()
    {
        _countDownTime = -1;
        _bIsRunning = false;
        if (_finishCallback != null)
            _finishCallback();
    }


    void TimerHandle(int outTime)
    {
        _saveInfo = LoginAwardModel.Instance.GetLoginAwardInfo;
        if (_saveInfo != null)
        {
            _saveInfo.OutTime = outTime;
            LoginAwardModel.Instance.SaveLoginAwardInfo(_saveInfo);
        }
        _countDownTime = outTime;
        if (_handleCallback != null)
            _handleCallback(outTime);
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
            _enterBackgroundTime = FormatUtil.GetUTCTimestamp();
        else
        {
            // Example: paused with 300 seconds left and resumed 120 seconds later gives 180.
            // Resuming after 400 seconds clamps to 0, and StartTimer(0) still registers because 0
            // is not negative.
            int passTime = FormatUtil.GetUTCTimestamp() - _enterBackgroundTime;
            _countDownTime = _countDownTime - passTime;
            _countDownTime = _countDownTime > 0 ? _countDownTime : 0;
            if(_bIsRunning)
                StartTimer(_countDownTime);
        }
    }
}
