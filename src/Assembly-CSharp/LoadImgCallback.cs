using UnityEngine.UI;

// 网络图片加载到Image后的回调
public delegate void LoadImgCallback(Image img, bool isSuccessed);
