/*
 * Tracks, per URL, which Image and RawImage nodes are waiting for a network picture and the
 * callback each one wants, in two separate tables with matching methods. A URL counts as loading
 * exactly while it has an entry. The first Add for that URL creates the entry, and the Remove
 * methods delete it. The Get methods hand back the stored list itself, and one shared instance is
 * created lazily by GetInstance.
 */
using System.Collections.Generic;
using UnityEngine.UI;

// 正在加载中的网络图片：同一url只下载一次，下载完成后通知所有等待的节点
public class ImageLoadMgr
{
    private static ImageLoadMgr _instance;

    public static ImageLoadMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ImageLoadMgr();
        }
        return _instance;
    }

    private Dictionary<string, List<ImageLoadInfo>> _loadingImages = new Dictionary<string, List<ImageLoadInfo>>();
    private Dictionary<string, List<RawImageLoadInfo>> _loadingRawImages = new Dictionary<string, List<RawImageLoadInfo>>();

    public bool IsImageLoading(string url)
    {
        return _loadingImages.ContainsKey(url);
    }

    public void AddImageInfo(string url, Image img, LoadImgCallback callback)
    {
        List<ImageLoadInfo> list;
        if (!_loadingImages.TryGetValue(url, out list))
        {
            list = new List<ImageLoadInfo>();
            _loadingImages[url] = list;
        }
        // 同一节点只保留最后一次请求
        list.RemoveAll(info => info.m_imgNode == img);
        // Any older entry for this node has just been dropped, so two requests from one Image
        // leave a single entry holding the later callback.
        ImageLoadInfo item = new ImageLoadInfo();
        item.m_cacheName = url;
        item.m_imgNode = img;
        item.m_callback = callback;
        list.Add(item);
    }

    public List<ImageLoadInfo> GetLoadingImageNodes(string url)
    {
        List<ImageLoadInfo> list;
        // Returns null, not an empty list, when the URL has no waiters.
        _loadingImages.TryGetValue(url, out list);
        return list;
    }

    public void RemoveImageInfos(string url)
    {
        _loadingImages.Remove(url);
    }

    public void RemoveAllImageInfo()
    {
        _loadingImages.Clear();
    }

    public bool IsRawImageLoading(string url)
    {
        return _loadingRawImages.ContainsKey(url);
    }

    public void AddRawImageInfo(string url, RawImage img, LoadRawImgCallback callback)
    {
        List<RawImageLoadInfo> list;
        if (!_loadingRawImages.TryGetValue(url, out list))
        {
            list = new List<RawImageLoadInfo>();
            _loadingRawImages[url] = list;
        }
        // Same rule as for Image nodes: a RawImage keeps only its latest request. Unlike
        // ImageLoadInfo, the item gets no cache name.
        list.RemoveAll(info => info.m_RawImgNode == img);
        RawImageLoadInfo item = new RawImageLoadInfo();
        item.m_RawImgNode = img;
        item.m_Callback = callback;
        list.Add(item);
    }

    public List<RawImageLoadInfo> GetLoadingRawImageNodes(string url)
    {
        List<RawImageLoadInfo> list;
        _loadingRawImages.TryGetValue(url, out list);
        return list;
    }

    public void RemoveRawImageInfos(string url)
    {
        _loadingRawImages.Remove(url);
    }

    public void RemoveAllRawImageInfo()
    {
        _loadingRawImages.Clear();
    }
}
