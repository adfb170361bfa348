using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Xml;
using VELLAVO.Utils;

using VELLAVO.Manager;

/// <summary>
/// 角色模型服饰XML配置信息导出
/// </summary>
public class RoleSkinInitHelper
{
    #region member
    public static GameObject contextView { get; set; }

    public static volatile bool _ParseXmlCompleted = false;
    #endregion

    #region Public Method
    public static void Execute()
    {
        string url = string.Empty;

#if UNITY_ANDROID
        url = StringBuilderHelper.GetPathString("jar:file://", Application.dataPath, "!/assets/RoleSkinConfig.xml");
#endif
        if (!string.IsNullOrEmpty(url))
        {
            contextView.GetComponent<MonoBehaviour>().StartCoroutine(ReadXml(url));
            return;
        }
        Debug.LogError("xml path cannot find");
    }

    public static void Clear()
    {
        if (m_DictAvatarData!=null)
        {
            m_DictAvatarData.Clear();
        }
    }
    #endregion

    #region Private Method
    private static Dictionary<string, RoleSkinData> m_DictAvatarData;

    /// <summary>
    /// 读取XML外部配置文件并转换成XmlDocument
    /// </summary>
    /// <param name="pPath"></param>
    /// <returns></returns>
    private static IEnumerator ReadXml(string pPath)
    {
        UnityWebRequest request = UnityWebRequest.Get(pPath);
        yield return request.SendWebRequest();

        if (request.isDone)
        {
            AsyncParseXmlStream(request.downloadHandler.text);
            request.Dispose();
        }
    }

    /// <summary>
    /// 异步执行数据解析
    /// </summary>
    /// <param name="stream"></param>
    private static void AsyncParseXmlStream(string stream)
    {
        AsyncParserDelegate _asyncdelegate = ReadXmlStream;

        // delegates have no BeginInvoke/EndInvoke on .NET: a task carries the same call and state
        System.Threading.Tasks.Task.Factory.StartNew(s => _asyncdelegate(stream), _asyncdelegate).ContinueWith(OnAsyncParserCallBack);
    }

    private static void OnAsyncParserCallBack(IAsyncResult result)
    {
        AsyncParserDelegate _async = (AsyncParserDelegate)result.AsyncState;
        var task = (System.Threading.Tasks.Task)result;
        if (task.IsFaulted)
        {
            Debug.LogException(task.Exception);
        }

        // 解析完成，执行赋值功能
        RoleSkinManager.GetInstance().SetData(m_DictAvatarData);

        _ParseXmlCompleted = true;
    }

    public delegate void AsyncParserDelegate(string text);

    /// <summary>
    /// 把资源文件下的xml解析成XMLDocument
    /// </summary>
    /// <param name="stream"></param>
    private static void ReadXmlStream(string stream)
    {
        XmlDocument pXmlDoc = new XmlDocument();
        pXmlDoc.XmlResolver = null;
        try
        {
            pXmlDoc.LoadXml(stream);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }

        XmlNode pNode = pXmlDoc.SelectSingleNode("root");
        m_DictAvatarData = new Dictionary<string, RoleSkinData>(pNode.ChildNodes.Count);
        foreach (XmlNode node in pNode.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
                continue;
            RoleSkinData skin = new RoleSkinData();

            string pSkinID = node.Attributes["id"].Value;
            skin.v_SkinID = pSkinID;

            ParseAvatarOwnerID(node.ChildNodes[0], ref skin);
            ParseAvatarModelRes(node.ChildNodes[1], ref skin);
            ParseAvatarDefaultState(node.ChildNodes[2], ref skin);
            m_DictAvatarData[pSkinID] = skin;
        }
    }


    /// <summary>
    /// 获取解析所用ModelID
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseAvatarOwnerID(XmlNode pNode, ref RoleSkinData pData)
    {
        if (pNode != null)
        {
            pData.v_OwnerModelID = pNode.InnerText;
        }
    }

    /// <summary>
    /// 获取Model资源ID
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseAvatarModelRes(XmlNode pNode, ref RoleSkinData pData)
    {
        if (pNode != null)
        {
            pData.v_ResModelID = pNode.InnerText;
        }
    }

    /// <summary>
    /// 解析是否是所用默认服饰
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseAvatarDefaultState(XmlNode pNode, ref RoleSkinData pData)
    {
        if (pNode != null)
        {
            string pResult = pNode.InnerText;
            if (pResult == "1")
            {
                pData.v_IsDefaultSkin = true;
            }
            else
            {
                pData.v_IsDefaultSkin = false;
            }
        }
    }
    #endregion
}
