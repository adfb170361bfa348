/*
 * Scene root that builds HallContext in Awake, passing itself as the context view, and logs the
 * construction time in milliseconds.
 */
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    // 大厅场景的根节点
    public class HallRoot : ContextView
    {
        void Awake()
        {
            float startTime = Time.realtimeSinceStartup;

            context = new HallContext(this);

            TFDebugUtils.GetTimeDeltaMs(startTime, "HallRoot", "AwakeEndDelta");
        }
    }
}
