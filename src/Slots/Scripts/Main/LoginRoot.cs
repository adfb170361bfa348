/*
 * Root view of the login scene: Awake builds the LoginContext bound to this view and records both
 * the start time and the elapsed time of that setup.
 */
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    public class LoginRoot : ContextView
    {
        void Awake()
        {
            TFDebugUtils.GetTimeDeltaMs(0, "LoginRoot", "AwakeStartTime");

            float startTime = Time.realtimeSinceStartup;

            TFDebugTimeRecord.LoginRootStartTime = startTime;

            context = new LoginContext(this);

            TFDebugUtils.GetTimeDeltaMs(startTime, "LoginRoot", "AwakeEndDelta");
        }
    }
}
