/*
 * Records performance samples to text files inside a folder under the app's persistent data path,
 * named by the start time. A coroutine counts frames each second, buffers "time fps" lines and
 * writes them to FpsInfo.txt every 20 samples. CPU lines are built from a '|'-separated string
 * passed to GetDeviceStatusCallback. Each CPU line combines a usage ratio, three further fields
 * and an optional tag typed into the on-screen field, and lines are written every 10 samples.
 * Writers are flushed and closed on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VELLAVO.Manager;
using UnityEngine;

public class PropertyRecordManager : MonoBehaviour
{
    private int _lastFrameCount = 0;
    private int _lastFps = 0;
    private int _fpsRecordCount = 0;
    private long _lastCpuAppTime;
    private long _lastCpuTotalTime;
    private float _cpuUsedRate;
    private int _cpuRecordCount = 0;
    private String _content = "";
    private String _tag = "";
    StreamWriter _cpuSW;
    StreamWriter _fpsSW;
    private StringBuilder _fpsBuilder = new StringBuilder();
    private StringBuilder _cpuBuilder = new StringBuilder();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        CreateWriteFiles();
        StartCoroutine(GetFbs_i());
    }

    void OnDestroy()
    {
        if(_cpuSW != null)
        {
            _cpuSW.Flush();
            _cpuSW.Close();
            _cpuSW.Dispose();
        }
        if(_fpsSW != null)
        {
            _fpsSW.Flush();
            _fpsSW.Close();
            _fpsSW.Dispose();
        }
    }

    void OnGUI()
    {
        // _content holds the typed text on every frame. Only pressing the button copies it to
        // _tag, which the next CPU line uses.
        _content = GUI.TextField(new Rect(30, 20, Screen.width / 10, Screen.height / 20), _content, new GUIStyle().fontSize = Screen.height / 25);
        if (GUI.Button(new Rect(Screen.width / 10 + 50, 20, Screen.width / 15, Screen.height / 20), "确认"))
        {
            _tag = _content;
        }
    }

    void CreateWriteFiles()
    {
        Debug.Log(Application.persistentDataPath);
        // HH-mm-ss names the folder by time of day only, so runs that start at the same second on
        // different days append to the same folder.
        string fileDir = string.Format("{0}/{1}", Application.persistentDataPath, DateTime.Now.ToString("HH-mm-ss"));
        if (!Directory.Exists(fileDir))
        {
            Directory.CreateDirectory(fileDir);
        }
        _fpsSW = File.AppendText(string.Format("{0}/FpsInfo.txt", fileDir));
    }

    IEnumerator GetFbs_i()
    {
        while (true)
        {
            yield return Yielders.GetWaitForSeconds(1.0f);
            // The frames counted since the previous sample, over a wait of about one second, give
            // the fps. The first sample counts every frame since startup.
            _lastFps = Time.frameCount - _lastFrameCount;
            _lastFrameCount = Time.frameCount;
            _fpsBuilder.AppendLine(string.Format("{0} {1}", Time.time, _lastFps));
            _fpsRecordCount++;
            // Example: on the 20th sample all 20 buffered lines are written at once and the count
            // starts again.
            if (_fpsRecordCount == 20)
            {
                WriteLine(_fpsSW, _fpsBuilder);
                _fpsRecordCount = 0;
            }
        }
    }

    IEnumerator GetDeviceStatus_i()
    {
        GetDeviceStatus();
        while (true)
        {
            yield return Yielders.GetWaitForSeconds(2f);
            GetDeviceStatus();
        }
    }

    void GetDeviceStatus()
    {
        CallNativeManager.Instance().CallGetDeviceStatus();
    }

    void GetDeviceStatusCallback(string data)
    {
        string[] statusList = data.Split('|');//cpu信息
        long cpuAppTime = long.Parse(statusList[0]);
        long cpuTotalTime = long.Parse(statusList[1]);
        float usedRate;
        // The first reading only sets the baseline and records a usage of 0.
        if (_lastCpuAppTime == 0)
        {
            _lastCpuAppTime = cpuAppTime;
            _lastCpuTotalTime = cpuTotalTime;
            usedRate = 0;
        }
        else
        {
            // Usage is the app CPU time delta divided by the total CPU time delta, measured from
            // the first reading because the baseline is never moved. Example: app 150 against 100
            // and total 1100 against 100 gives 0.05.
            usedRate = (float)((cpuAppTime - _lastCpuAppTime) / (float)(cpuTotalTime - _lastCpuTotalTime));
        }
        _cpuBuilder.Append(Time.time);

        _cpuBuilder.Append(" ");
        _cpuBuilder.Append(usedRate);

        _cpuBuilder.Append(" ");
        _cpuBuilder.Append(statusList[2]);
        
        _cpuBuilder.Append(" ");
        _cpuBuilder.Append(statusList[3]);

        _cpuBuilder.Append(" ");
        _cpuBuilder.Append(statusList[4]);

        // A tag is attached to one line only, then both the tag and the typed text are cleared.
        if (!string.IsNullOrEmpty(_tag))
        {
            _cpuBuilder.Append(" ");
            _cpuBuilder.Append(_tag);
            _tag = "";
            _content = "";
        }

        _cpuRecordCount++;
        if (_cpuRecordCount < 10)
        {
            _cpuBuilder.AppendLine("");
            return;
        }
        WriteLine(_cpuSW, _cpuBuilder);
        _cpuRecordCount = 0;
    }

    void WriteLine(StreamWriter sw, StringBuilder sb)
    {
        try
        {
            sw.WriteLine(sb.ToString());
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // The buffer is cleared even when the write failed, so those samples are dropped rather
        // than retried.
        sb.Remove(0, sb.Length);
    }
}
