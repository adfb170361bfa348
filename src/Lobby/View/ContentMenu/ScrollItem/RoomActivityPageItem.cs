/*
 * Page indicator whose Image_Highlight child marks the selected page: Awake finds that child and
 * hides it, and SetSelected turns it on or off, doing nothing if the child is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Views;

public class RoomActivityPageItem : UIView
{
    public GameObject _goImage_Highlight = null;

    protected override void Awake()
    {
        _goImage_Highlight = GetChildGameObject("Image_Highlight");
        if (_goImage_Highlight != null)
        {
            _goImage_Highlight.SetActive(false);
        }
    }

    /// <summary>
    /// 设置高亮显示
    /// </summary>
    /// <param name="bShow">传入true设置为高亮显示</param>
    public void SetSelected(bool bShow)
    {
        if (_goImage_Highlight != null)
        {
            _goImage_Highlight.SetActive(bShow);
        }
    }
}
