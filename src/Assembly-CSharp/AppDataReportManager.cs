/*
 * Keeps one persistent instance that collects client telemetry and posts it to the API host. It
 * runs three streams: a ping loop that sends batches of millisecond timestamps, per-reason failure
 * counts uploaded once per timed window, and one-second FPS samples sent as average, minimum and
 * maximum. StartReport picks the path: if the saved last scene name is "Login" it starts all three
 * loops, otherwise it only sends any FPS samples already gathered. StopReport halts the loops that
 * are running and sends what they held. Each report method clears its accumulators after handing
 * its package to WWWApiCall.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using MiniJSON;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;

public class AppDataReportManager : NetworkMediator
{
    private static AppDataReportManager _instance;

    // ReportGameLogicData
    private int _gameLogicReportInteval = 180;
    /// <summary>
    /// Coroutine handles; null means the loop is not running, which both the start guards and
    /// StopReport rely on.
    /// </summary>
    private Coroutine _fbsCo;
    private Coroutine _gameDataCo;
    /// <summary>
    /// Created only by StartGameLogicDataReport when _gameLogicSwitch is on; while it is null the
    /// three Record methods drop their calls.
    /// </summary>
    private GameLogicDataParam _gameLogicData;

    public bool _gameLogicSwitch;
    /// <summary>
    /// Number of one-second samples per FPS upload, so with 60 a report goes out about once a
    /// minute.
    /// </summary>
    private int _fpsReportCount = 60;
    /// <summary>
    /// Running sum and count of per-second FPS samples, used for the average and zeroed by
    /// ReportFpsData.
    /// </summary>
    private int _totalFps = 0;
    private int _recordCount = 0;
    private FpsDataParam _fpsData;

    /// <summary>
    /// Time.frameCount at the previous sample; the difference one second later is the frames
    /// rendered in that second.
    /// </summary>
    public int _lastFrameCount;
    public int _lastFps;
    public bool _fpsSwitch;

    public static AppDataReportManager Instance()
    {
        return _instance;
    }
    /// <summary>
    /// The first instance becomes the singleton and any later copy destroys itself, so only one set
    /// of report loops exists across scene loads.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            // Returning here keeps the destroyed duplicate from also being marked
            // DontDestroyOnLoad.
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Init(IEventDispatcher disp)
    {
        // Assigns the dispatcher field that this class inherits from NetworkMediator.
        dispatcher = disp;
    }

    public void StartReport()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so a first run takes
        // the else branch.
        if (PlayerPrefs.GetString("##LastSceneName").Equals("Login"))
        {
            StartPingReport();
            StartGameLogicDataReport();
            StartFbsReport();
        }
        else
        {
            // ReportFpsData returns early when the FPS switch is off or no samples exist, so this
            // can be a no-op.
            ReportFpsData();
        }
    }

    /// <summary>
    /// Each stream is flushed only if its coroutine was running, so calling this twice sends
    /// nothing the second time.
    /// </summary>
    public void StopReport()
    {
        if (_gameDataCo != null)
        {
            StopCoroutine(_gameDataCo);
            _gameDataCo = null;

            ReportGameLogicData();
        }

        if (_fbsCo != null)
        {
            StopCoroutine(_fbsCo);
            _fbsCo = null;

            ReportFpsData();
        }
    }

    void StartPingReport()
    {
        StartCoroutine(StartPing());
    }

    /// <summary>
    /// Sends the token as "k" and the pending timestamp list as "t" to /ping, encrypting when
    /// configured. Nothing is awaited between rounds except the request, so the next ping follows
    /// each reply at once. On result "0" the list is cleared and then loaded from the reply's "p"
    /// list, and the next round adds one fresh timestamp. For example, if the reply carries 3
    /// entries, the next request sends those 3 plus a new one. The loop ends on a network error, an
    /// empty body, a non-"0" code, or when the list holds 10 or more entries.
    /// </summary>
    IEnumerator StartPing()
    {
        var timeList = new List<string>();

        IDictionary dict = new Dictionary<string, object>();
        dict["k"] = AccountManager.Instance().GetUserToken();
        string url = WWWManager.Instance().GetApiHost() + "/ping?s=100";

        while (true)
        {
            timeList.Add(FormatUtil.GetTimeStampMilliseconds().ToString());
            // The dictionary holds the list itself, so each serialization picks up the current
            // contents.
            dict["t"] = timeList;

            string jData = Json.Serialize(dict);
            // The same flag also decides whether the reply is decrypted before parsing.
            if (ConfigManager.Instance()._apiEncrypt)
            {
                jData = StringUtil.AESEncrypt(jData);
            }

            var request = new UnityWebRequest(url, "POST");
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "text/plain");

            yield return request.SendWebRequest();

            if (request.error != null)
            {
                Debug.LogErrorFormat("{0} [AppDataReportManager] www error: {1} url: {2}", DateTime.Now.TimeOfDay, request.error, request.url);
                yield break; // 终止整个Ping
            }

            string text = request.downloadHandler.text;
            if (string.IsNullOrEmpty(text))
            {
                Debug.LogErrorFormat("{0} [AppDataReportManager] www response:IsNullOrEmpty  url: {1}", DateTime.Now.TimeOfDay, request.url);
                yield break; // 终止整个Ping
            }

            IDictionary json = Json.Deserialize(ConfigManager.Instance()._apiEncrypt ? StringUtil.AESDecrypt(text) : text) as IDictionary;

            string resultCode = json["r"] as string;
            if (resultCode.Equals("0"))
            {
                timeList.Clear();
            }
            else
            {
                Debug.LogError("Ping ErrorCode:" + resultCode);
                break;  // 终止整个Ping
            }

            ApiParamHelper.TryGetStringListFromIList(json["p"] as IList, timeList);
            if (timeList.Count >= 10)
            {
                yield break; // 终止整个Ping
            }
        }
    }

    /// <summary>
    /// Does nothing while the switch is off; the null check on _gameDataCo stops a second window
    /// loop from starting.
    /// </summary>
    void StartGameLogicDataReport()
    {
        if (_gameLogicSwitch)
        {
            if (_gameLogicData == null)
            {
                _gameLogicData = new GameLogicDataParam();
            }

            if (_gameDataCo == null)
            {
                _gameDataCo = StartCoroutine(ReportGameLogicData_i());
            }
        }
    }

    /// <summary>
    /// Stamps the window start, waits _gameLogicReportInteval seconds, stamps the end and uploads.
    /// ResetData zeroes both times, and the next pass stamps a new start.
    /// </summary>
    IEnumerator ReportGameLogicData_i()
    {
        while (true)
        {
            _gameLogicData._startTime = FormatUtil.GetTimeStampMilliseconds();
            yield return Yielders.GetWaitForSeconds(_gameLogicReportInteval);
            _gameLogicData._endTime = FormatUtil.GetTimeStampMilliseconds();

            ReportGameLogicData();
        }
    }

    /// <summary>
    /// Builds an upload_node_data call with a 5-second timeout and 3 retries. The counters are
    /// cleared right after WWWApiCall is issued, without waiting for the callback, which only logs
    /// success.
    /// </summary>
    void ReportGameLogicData()
    {
        if (!_gameLogicSwitch)
            return;

        IWWWPackage package = ApiPackage.Builder()
        .Url(WWWManager.Instance().GetApiHost())
        .ApiModule("astat.direct")
        .ApiRoute("astat")
        .ApiName("upload_node_data")
        .ApiToken(AccountManager.Instance().GetUserToken())
        .ApiSyncParameter(_gameLogicData)
        .CallTimeout(5)
        .RetryTimes(3)
        .Build();


        WWWApiCall(package, delegate (IWWWPackage apiResponse) //接受回调的代理函数
        {
            if (apiResponse.ApiResultCode().Equals("0"))
            {
                Debug.Log("Report data successed");
            }
        });

        _gameLogicData.ResetData();
    }

    /// <summary>
    /// Counts failures by reason: the first report of a reason stores 1 and each repeat adds 1, so
    /// "timeout" three times gives {timeout: 3}. The enter-desk and game-command methods below
    /// follow the same rule with their own dictionaries.
    /// </summary>
    public void MatchRoomFailedRecord(string reason)
    {
        if (_gameLogicData == null)
            return;

        if (_gameLogicData._matchRoomFailedDic.ContainsKey(reason))
            _gameLogicData._matchRoomFailedDic[reason]++;
        else
            _gameLogicData._matchRoomFailedDic.Add(reason, 1);
    }

    public void EnterDeskFailedRecord(string reason)
    {
        if (_gameLogicData == null)
            return;
        if (_gameLogicData._enterDeskFailedDic.ContainsKey(reason))
            _gameLogicData._enterDeskFailedDic[reason]++;
        else
            _gameLogicData._enterDeskFailedDic.Add(reason, 1);
    }

    public void GameCommandFailedRecord(string reason)
    {
        if (_gameLogicData == null)
            return;
        if (_gameLogicData._gameCommandFailedDic.ContainsKey(reason))
            _gameLogicData._gameCommandFailedDic[reason]++;
        else
            _gameLogicData._gameCommandFailedDic.Add(reason, 1);
    }

    /// <summary>
    /// Records the active scene. It sets the frame baseline just before the loop starts, so the
    /// first sample covers only the first second.
    /// </summary>
    void StartFbsReport()
    {
        if (_fpsSwitch)
        {
            if (_fpsData == null)
            {
                _fpsData = new FpsDataParam();
            }

            _fpsData._curScene = SceneManager.GetActiveScene().name;


            if (_fbsCo == null)
            {
                _lastFrameCount = Time.frameCount;
                _fbsCo = StartCoroutine(FbsRecordToServer());
            }
        }
    }
    /// <summary>
    /// Every second, FPS is the count of frames since the previous sample. Max and min are updated,
    /// with a min of 0 read as unset after a reset. For samples 58, 45 and 60 this gives min 45 and
    /// max 60. When the count reaches _fpsReportCount, ReportFpsData zeroes it so the equality test
    /// can fire again.
    /// </summary>
    IEnumerator FbsRecordToServer()
    {
        while (true)
        {
            yield return Yielders.GetWaitForSeconds(1);

            //每秒刷新一次
            _lastFps = Time.frameCount - _lastFrameCount;
            _lastFrameCount = Time.frameCount;

            if (_lastFps > _fpsData._maxFps)
            {
                _fpsData._maxFps = _lastFps;
            }

            if (_lastFps < _fpsData._minFps || _fpsData._minFps == 0)
            {
                _fpsData._minFps = _lastFps;
            }

            _totalFps += _lastFps;
            _recordCount++;

            if (_recordCount == _fpsReportCount)
            {
                ReportFpsData();
            }
        }
    }

    public void ReportFpsData()
    {
        if (!_fpsSwitch)
            return;

        if (_recordCount == 0)
            return;

        // Integer division drops the fraction: 3545 over 60 samples gives 59. The zero check above
        // prevents division by zero.
        _fpsData._avgFps = _totalFps / _recordCount;

        IWWWPackage package = ApiPackage.Builder()
        .Url(WWWManager.Instance().GetApiHost())
        .ApiModule("astat.direct")
        .ApiRoute("astat")
        .ApiName("upload_fps_data")
        .ApiToken(AccountManager.Instance().GetUserToken())
        .ApiSyncParameter(_fpsData)
        .CallTimeout(5)
        .RetryTimes(3)
        .Build();


        WWWApiCall(package, delegate (IWWWPackage apiResponse) //接受回调的代理函数
        {
            if (apiResponse.ApiResultCode().Equals("0"))
            {
                Debug.Log("Report data successed");
            }
        });

        _totalFps = 0;
        _recordCount = 0;
        // ResetData also relabels the data with the scene active now, so the next batch is tagged
        // with the scene in which it starts.
        _fpsData.ResetData();
    }

    /// <summary>
    /// Upload payload for one window. ToDictionary sends the times as strings under "s" and "e",
    /// and each reason dictionary under "mr", "ed" and "gc".
    /// </summary>
    private class GameLogicDataParam : ApiParameter
    {
        public long _startTime;
        public long _endTime;
        public Dictionary<string, int> _matchRoomFailedDic; // 匹配桌子失败: key: 失败原因  value: 次数
        public Dictionary<string, int> _enterDeskFailedDic; // 进桌子失败: 同上
        public Dictionary<string, int> _gameCommandFailedDic; // 游戏信令失败: 同上

        public GameLogicDataParam()
        {
            _matchRoomFailedDic = new Dictionary<string, int>();
            _enterDeskFailedDic = new Dictionary<string, int>();
            _gameCommandFailedDic = new Dictionary<string, int>();
        }

        public void ResetData()
        {
            _startTime = 0;
            _endTime = 0;
            _matchRoomFailedDic.Clear();
            _enterDeskFailedDic.Clear();
            _gameCommandFailedDic.Clear();
        }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, System.Object>();

            dict["s"] = _startTime.ToString();
            dict["e"] = _endTime.ToString();

            dict["mr"] = GetReasonCountDic(_matchRoomFailedDic);
            dict["ed"] = GetReasonCountDic(_enterDeskFailedDic);
            dict["gc"] = GetReasonCountDic(_gameCommandFailedDic);

            return dict;
        }

        /// <summary>
        /// Joins reasons and counts into two parallel "|"-separated strings in the dictionary's
        /// enumeration order. For example, {timeout: 2, full: 1} becomes r "timeout|full" and c
        /// "2|1". An empty dictionary yields empty strings for both, which also avoids trimming a
        /// separator that was never added.
        /// </summary>
        IDictionary GetReasonCountDic(Dictionary<string, int> fromDic)
        {
            IDictionary toDic = new Dictionary<string, string>();
            if (fromDic.Count == 0)
            {
                toDic["r"] = "";
                toDic["c"] = "";
                return toDic;
            }

            var sbR = new StringBuilder();
            var sbC = new StringBuilder();
            Dictionary<string, int>.Enumerator it = fromDic.GetEnumerator();
            while (it.MoveNext())
            {
                sbR.Append(it.Current.Key);
                sbC.Append(it.Current.Value);

                sbR.Append("|");
                sbC.Append("|");
            }
            // remove the last separator
            sbR.Remove(sbR.Length - 1, 1);
            sbC.Remove(sbC.Length - 1, 1);

            toDic["r"] = sbR.ToString();
            toDic["c"] = sbC.ToString();

            return toDic;
        }
    }

    /// <summary>
    /// FPS payload; ToDictionary sends the scene as "a" and the average, min and max as strings
    /// under "b", "c" and "d".
    /// </summary>
    private class FpsDataParam : ApiParameter
    {
        public string _curScene;
        public int _avgFps;
        public int _minFps;
        public int _maxFps;

        public void ResetData()
        {
            _curScene = SceneManager.GetActiveScene().name;
            _minFps = 0;
            _maxFps = 0;
            _avgFps = 0;
        }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, System.Object>();

            dict["a"] = _curScene;
            dict["b"] = _avgFps.ToString();
            dict["c"] = _minFps.ToString();
            dict["d"] = _maxFps.ToString();

            return dict;
        }
    }
}
