/*
 * Pairs a target RawImage with its load callback for one raw image load; both start null.
 */
using UnityEngine.UI;

public class RawImageLoadInfo
{
    public RawImage m_RawImgNode;               //Raw图片结点(不能删除,否则会死循环)
    public LoadRawImgCallback m_Callback;       // RawImg图片加载回调

    public RawImageLoadInfo()
    {
        m_RawImgNode = null;
        m_Callback = null;
    }
}
