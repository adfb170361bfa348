/*
 * How a data item is shown. None (0) is the default.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    //用于数据展示
    public enum EShowType
    {
        None,

        TextImage,

        DataImage
    }
}
