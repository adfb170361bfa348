using UnityEngine;

namespace VELLAVO.Manager
{
    // 场景图片加载完的回调
    public delegate void LoadTextureCallback(Texture texture, bool isSuccessed);
}
