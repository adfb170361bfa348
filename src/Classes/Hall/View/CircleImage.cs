using UnityEngine.UI;

namespace VELLAVO.Views
{
    // 圆形头像图片
    public class CircleImage : Image
    {
    }
}
