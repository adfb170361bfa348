/*
 * Reads SceneBundleConfig.xml from the app package through a jar:file URL, parses it on a
 * background task, and passes the asset bundle name lists it finds to AssetBundleManager. Execute
 * needs contextView set first, because the read coroutine runs on that object's MonoBehaviour.
 * ReadXml downloads the text, and AsyncParseXmlStream runs ReadXmlStream on a task that fills the
 * static lists and dictionaries. The continuation then passes each non-null collection to
 * AssetBundleManager and finally sets _ParseXmlCompleted, which other code can poll to know the
 * lists are in place.
 */
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using VELLAVO.Utils;
using VELLAVO.Manager;

public class AssetBundleInitHelper : MonoBehaviour
{
    public static GameObject contextView { get; set; }

    public delegate void AsyncParserDelegate(string text);

    /// <summary>
    /// Filled from the first child group of the root: "Common" nodes go to the pre list and every
    /// other node goes to the last list. Both stay null if nothing is found.
    /// </summary>
    static List<string> m_ListPreCommonAssetBundleName;
    static List<string> m_ListLastCommonAssetBundleName;
    /// <summary>
    /// Scene name to bundle list, from "Scene" elements and from all other elements of the second
    /// group respectively.
    /// </summary>
    static Dictionary<string, List<string>> m_DictSceneToAssetBundleName;
    static Dictionary<string, List<string>> m_DictSceneToLastAssetBundleName;

    /// <summary>
    /// Written by the task continuation rather than the main loop; volatile so readers on other
    /// threads see the update.
    /// </summary>
    public volatile static bool _ParseXmlCompleted = false;

    public static void Execute()
    {
        string xmlPath = string.Empty;

        xmlPath = StringBuilderHelper.GetPathString("jar:file://", Application.dataPath, "!/assets/SceneBundleConfig.xml");

        if (!string.IsNullOrEmpty(xmlPath))
        {
            contextView.GetComponent<MonoBehaviour>().StartCoroutine(ReadXml(xmlPath));
        }
        else
        {
            Debug.LogError("xml path cannot find");
        }
    }

    /// <summary>
    /// After the request completes, takes the response text, disposes the request and starts
    /// parsing off the main thread.
    /// </summary>
    static IEnumerator ReadXml(string pPath)
    {
        UnityWebRequest www = UnityWebRequest.Get(pPath);
        yield return www.SendWebRequest();
        if (www.isDone)
        {
            string stream = www.downloadHandler.text;
            www.Dispose();

            AsyncParseXmlStream(stream);
        }
        else
        {
            Debug.LogErrorFormat("ReadXml has error:{0}", www.error);
        }
    }

    static void AsyncParseXmlStream(string pStream)
    {
        // The parser delegate is passed as the task state so the continuation can read it back
        // through AsyncState.
        AsyncParserDelegate parser = ReadXmlStream;
        // delegates have no BeginInvoke/EndInvoke on .NET: a task carries the same call and state
        System.Threading.Tasks.Task.Factory.StartNew(s => parser(pStream), parser).ContinueWith(OnAsyncParserCallBack);
    }

    /// <summary>
    /// Runs after the parse task whether or not it threw. A fault is logged, and whatever
    /// collections were filled are still handed over. The completion flag is set last, so seeing it
    /// true means every Set call above has run.
    /// </summary>
    static void OnAsyncParserCallBack(System.IAsyncResult result)
    {
        AsyncParserDelegate parser = (AsyncParserDelegate)result.AsyncState;
        var task = (System.Threading.Tasks.Task)result;
        if (task.IsFaulted)
        {
            Debug.LogException(task.Exception);
        }
        if (m_ListPreCommonAssetBundleName != null)
        {
            AssetBundleManager.Instance().SetCommonAssetBundleNameList(m_ListPreCommonAssetBundleName);
        }

        if (m_ListLastCommonAssetBundleName != null)
        {
            AssetBundleManager.Instance().SetLastCommonAssetBundleNameList(m_ListLastCommonAssetBundleName);
        }

        if (m_DictSceneToAssetBundleName != null)
        {
            AssetBundleManager.Instance().SetSceneCacheBundleNameDict(m_DictSceneToAssetBundleName);
        }

        if (m_DictSceneToLastAssetBundleName != null)
        {
            AssetBundleManager.Instance().SetLastSceneCacheBundleNameDict(m_DictSceneToLastAssetBundleName);
        }

        _ParseXmlCompleted = true;
    }

    /// <summary>
    /// Expects a "root" element whose first child holds the preload entries and whose second holds
    /// the scene entries. A "|"-separated text such as "ui|fonts" becomes two list items. If
    /// loading fails, parsing stops and the collections keep their earlier values. XmlResolver is
    /// null, so no external resources referenced by the document are fetched.
    /// </summary>
    static void ReadXmlStream(string stream)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        try
        {
            xmlDoc.LoadXml(stream);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return;
        }

        XmlNode rootNode = xmlDoc.SelectSingleNode("root");
        XmlNode preloadNode = rootNode.ChildNodes[0];
        foreach (XmlNode node in preloadNode)
        {
            var text = node.InnerText;
            if (node.Name == "Common")
            {
                if (string.IsNullOrEmpty(text))
                    continue;

                // Several "Common" nodes all append to the same list, because SplitStringText
                // reuses an existing list.
                SplitStringText(text, ref m_ListPreCommonAssetBundleName);
            }
            else
            {
                if (string.IsNullOrEmpty(text))
                    continue;

                SplitStringText(text, ref m_ListLastCommonAssetBundleName);
            }
        }

        XmlNode sceneNode = rootNode.ChildNodes[1];
        foreach (XmlNode node in sceneNode)
        {
            // Whitespace and comment nodes are skipped here, so only elements are sorted into
            // Scene versus other.
            if (node.NodeType != XmlNodeType.Element)
                continue;
            if (node.Name == "Scene")
            {
                var scene = node.Attributes["name"].Value;
                if (string.IsNullOrEmpty(scene))
                    continue;

                var assetBundles = node.Attributes["assetBundle"].Value;
                if (string.IsNullOrEmpty(assetBundles))
                    continue;
                // Each scene gets a new list; a later element with the same name attribute
                // replaces the earlier entry.
                List<string> list = null;
                SplitStringText(assetBundles, ref list);

                if (m_DictSceneToAssetBundleName == null)
                {
                    m_DictSceneToAssetBundleName = new Dictionary<string, List<string>>();
                }

                m_DictSceneToAssetBundleName[scene] = list;
            }
            else // LastScene
            {
                var scene = node.Attributes["name"].Value;
                if (string.IsNullOrEmpty(scene))
                    continue;

                var assetBundles = node.Attributes["assetBundle"].Value;
                if (string.IsNullOrEmpty(assetBundles))
                    continue;
                List<string> list = null;
                SplitStringText(assetBundles, ref list);

                if (m_DictSceneToLastAssetBundleName == null)
                {
                    m_DictSceneToLastAssetBundleName = new Dictionary<string, List<string>>();
                }

                m_DictSceneToLastAssetBundleName[scene] = list;
            }
        }
    }

    /// <summary>
    /// Creates the list when null, then appends every piece split on '|', empty pieces included:
    /// "a||b" adds "a", "" and "b".
    /// </summary>
    public static void SplitStringText(string pText, ref List<string> pList)
    {
        if (pList == null)
        {
            pList = new List<string>();
        }

        string[] content = pText.Split(new char[] { '|' });
        for (int j = 0; j < content.Length; j++)
        {
            pList.Add(content[j]);
        }
    }
}
