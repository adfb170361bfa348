/*
 * Holds the cache name, target Image and callback for one image load, all starting empty or null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLoadInfo
{
    public string m_cacheName;             //缓存名称
    public Image m_imgNode;                //图片结点(不能删除,否则会死循环)
    public LoadImgCallback m_callback;     //图片加载回调

    public ImageLoadInfo()
    {
        m_cacheName = "";
        m_imgNode = null;
        m_callback = null;
    }
}
