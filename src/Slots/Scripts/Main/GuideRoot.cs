/*
 * Scene root that builds GuideContext in Awake, passing itself as the context view, and logs the
 * construction time in milliseconds.
 */
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    // 新手引导场景的根节点
    public class GuideRoot : ContextView
    {
        void Awake()
        {
            float startTime = Time.realtimeSinceStartup;

            context = new GuideContext(this);

            TFDebugUtils.GetTimeDeltaMs(startTime, "GuideRoot", "AwakeEndDelta");
        }
    }
}
