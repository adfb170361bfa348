using UnityEngine.UI;

// 网络图片加载到RawImage后的回调
public delegate void LoadRawImgCallback(RawImage img, bool isSuccessed);
