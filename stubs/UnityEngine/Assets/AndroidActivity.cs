// Stand-in for the game's Android activity (its Java side is not here): the calls that a desktop answers at once
// reply as the activity does, by UnitySendMessage to the named object on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class AndroidActivity
    {
        private const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

        // method -> the reply sent back: a desktop has no permission prompts, so every permission is granted
        private static readonly Dictionary<string, string> _replies = new Dictionary<string, string>
        {
            { "RequestPermissions", "1" },
            { "CheckPermissions", "1" },
        };

        /// <summary>Answers a call as the activity would; false when the desktop has nothing to answer.</summary>
        public static bool Answer(string className, string methodName, object[] args)
        {
            if (className != Activity || !_replies.TryGetValue(methodName, out var reply)) return false;
            var param = args.Length == 1 && args[0] is string[] list ? list : Array.ConvertAll(args, a => a as string);
            if (param.Length < 3) return false;
            string objectName = param[1], callback = param[2];
            EngineLoop.Post(() => UnitySendMessage(objectName, callback, reply));
            return true;
        }

        private static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var target = GameObject.Find(objectName);
            if (target != null) target.SendMessage(methodName, message);
        }
    }
}
