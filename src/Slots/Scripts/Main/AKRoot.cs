/*
 * Scene root that builds AKContext in Awake, passing itself as the context view, and logs how long
 * that construction took in milliseconds.
 */
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    // AK牌桌场景的根节点
    public class AKRoot : ContextView
    {
        void Awake()
        {
            float startTime = Time.realtimeSinceStartup;

            context = new AKContext(this);

            TFDebugUtils.GetTimeDeltaMs(startTime, "AKRoot", "AwakeEndDelta");
        }
    }
}
