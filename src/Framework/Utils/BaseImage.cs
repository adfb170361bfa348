using UnityEngine.UI;

namespace VELLAVO.Common
{
    // 项目的图片控件，按图片尺寸等比缩放见 ImageHelper.AdaptImageSize(BaseImage)
    public class BaseImage : Image
    {
    }
}
