using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Xml;
using VELLAVO.Utils;
using VELLAVO.Manager;

/// <summary>
/// 角色模型动画XML配置信息导出
/// </summary>
public class RoleModelInitHelper
{
    #region member
    // 大厅控制state名字
    private const string C_HALLCONTROLLER = "HallController";
    // 房间控制state名字
    private const string C_ROOMCONTROLLER = "RoomController";

    public static GameObject contextView { get; set; }

    public static volatile bool _ParseXmlCompleted = false;

    // 数据容器
    private static Dictionary<string, RoleAnimData> _animDataDict;
    // 列表形式，存储查询数据
    private static List<RoleAnimData> _dataList;
    #endregion

    #region Public Method
    /// <summary>
    /// 载入模型动画配置数据
    /// </summary>
    public static void Execute()
    {
        string url = string.Empty;

#if UNITY_ANDROID
        url = StringBuilderHelper.GetPathString("jar:file://", Application.dataPath, "!/assets/RoleModelConfig.xml");
#endif
        if (!string.IsNullOrEmpty(url))
        {
            contextView.GetComponent<MonoBehaviour>().StartCoroutine(ReadXml(url));
            return;
        }
        Debug.LogError("xml path cannot find");
    }
    #endregion

    #region Private Method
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
        RoleAnimManager.GetInstance().SetData(_animDataDict, _dataList);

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
        _animDataDict = new Dictionary<string, RoleAnimData>(pNode.ChildNodes.Count);
        _dataList = new List<RoleAnimData>(pNode.ChildNodes.Count);
        foreach (XmlNode node in pNode.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
                continue;
            RoleAnimData anim = new RoleAnimData();

            string modelId = node.Attributes["id"].Value;
            anim.v_ModelId = modelId;
            string modelName = node.Attributes["name"].Value;
            anim.v_ModelName = modelName;
            string modelPath = node.Attributes["path"].Value;
            anim.v_ModelPath = modelPath;

            ParseAnimCtrler(node.ChildNodes[0], ref anim);
            ParseCollider(node.ChildNodes[1], ref anim);
            ParseBodyRoot(node.ChildNodes[2], ref anim);
            ParseSex(node.ChildNodes[3], ref anim);
            ParseBodyScale(node.ChildNodes[4], ref anim);
            ParseAssetBundle(node.ChildNodes[5], ref anim);
            ParseAssetType(node.ChildNodes[6], ref anim);
            // 特殊处理 解析所用需要的服装ID
            if (anim.v_IsRoleType)
            {
                // 解析所用皮肤ID
                ParseSkinList(node.ChildNodes[7], ref anim);
                _animDataDict[modelId] = anim;
                _dataList.Add(anim);
            }
            else
            {
                _animDataDict[modelId] = anim;
                _dataList.Add(anim);
            }
        }
    }
    /// <summary>
    /// 获取动画控制器列表
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseAnimCtrler(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            Dictionary<string, string> animDict = new Dictionary<string, string>(pNode.ChildNodes.Count);

            foreach (XmlNode childNode in pNode)
            {
                string name = childNode.Attributes["name"].Value;
                animDict[name] = childNode.Attributes["path"].Value;
            }

            pData.v_HallCtrlerRes = animDict[C_HALLCONTROLLER];
            pData.v_RoomCtrlerRes = animDict[C_ROOMCONTROLLER];
        }
    }
    /// <summary>
    /// 获取碰撞体
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseCollider(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            XmlNode childNode = pNode.FirstChild;
            Vector3 size;
            ParseVector3Text(childNode.Attributes["size"].Value, out size);
            pData.v_BoxColliderSize = size;
            Vector3 center;
            ParseVector3Text(childNode.Attributes["center"].Value, out center);
            pData.v_BoxColliderCenter = center;
        }
    }

    /// <summary>
    /// 挂点相关信息
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseBodyRoot(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {

            for (int i = 0; i < pNode.ChildNodes.Count; i++)
            {
                XmlNode node = pNode.ChildNodes[i];
                if (node == null)
                {
                    break;
                }

                if (0 == i)
                {
                    string pPokerParent = node.Attributes["pokerParent"].Value;
                    pData.v_PokerModelBodyRoot = pPokerParent;
                }
                else if (1 == i)
                {
                    // 发送道具挂点----------
                    string pSendPropPoint = node.Attributes["sendPropPoint"].Value;
                    pData.v_SendPropBodyRoot = pSendPropPoint;
                    // 不需要直接修改坐标使用
                    Vector3 tempPos;
                    ParseVector3Text(node.Attributes["center"].Value, out tempPos);
                    pData.v_SendPropCenter = tempPos;
                }
                else if (2 == i)
                {
                    // 接受道具挂点-------------
                    string pRecvPropPoint = node.Attributes["recvPropPoint"].Value;
                    pData.v_RecvPropBodyRoot = pRecvPropPoint;
                    Vector3 tempPos;
                    ParseVector3Text(node.Attributes["center"].Value, out tempPos);
                    pData.v_RecvPropCenter = tempPos;
                }
                else
                {
                    // 扑克落定位置根节点
                    string pRightHandRootPointPoint = node.Attributes["rightHandRootPoint"].Value;
                    pData.v_RightHandRootPoint = pRightHandRootPointPoint;

                }
            }
        }
    }

    /// <summary>
    /// 性别
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseSex(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            XmlNode node = pNode.FirstChild;
            string strType = node.Attributes["type"].Value;
            int type = 0;
            int.TryParse(strType, out type);
            pData.v_RoleSex = (EM_RoleSex)type;
        }
    }

    /// <summary>
    /// 角色缩放
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseBodyScale(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            string strScale = pNode.Attributes["Scale"].Value;
            Vector3 scale;
            ParseVector3Text(strScale, out scale);
            pData.v_RoleScale = scale;
        }
    }

    private static void ParseAssetBundle(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            pData.v_RoleAssetBundleName = pNode.InnerText;
        }
    }
    /// <summary>
    /// 是否是角色类型的资源文件
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseAssetType(XmlNode pNode, ref RoleAnimData pData)
    {
        int type = 0;
        if (pNode != null)
        {
            string strType = pNode.InnerText;
            bool isParseSuccess = int.TryParse(strType, out type);
            if (!isParseSuccess)
            {
                Debug.LogErrorFormat("Parse fail:{0}", strType);
            }
        }

        pData.v_IsRoleType = (type == 0);
    }

    /// <summary>
    /// 所用皮肤ID
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pData"></param>
    private static void ParseSkinList(XmlNode pNode, ref RoleAnimData pData)
    {
        if (pNode != null)
        {
            if (pData.v_ListSkinID == null)
            {
                pData.v_ListSkinID = new List<string>();
            }
            string[] resA = pNode.InnerText.Split('|');
            for (int i = 0; i < resA.Length; i++)
            {
                pData.v_ListSkinID.Add(resA[i]);
            }
        }
    }

    // xml "x,y,z"转换为Vector3
    private static void ParseVector3Text(string pText, out Vector3 pOutPut)
    {
        string[] arr = pText.Split(',');
        float[] fArr = new float[arr.Length];

        for (int i = 0; i < arr.Length; i++)
        {
            fArr[i] = float.Parse(arr[i], System.Globalization.CultureInfo.InvariantCulture);
        }

        pOutPut = new Vector3(fArr[0], fArr[1], fArr[2]);
    }
    #endregion
}
