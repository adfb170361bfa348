// Stand-in for the game's Android activity (its Java side is not here): the calls that a desktop answers at once
// reply as the activity does, by UnitySendMessage to the named object on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class AndroidActivity
    {
        private const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

        // method -> the reply sent back, and which arguments name the object and its method to answer: a desktop has no
        // permission prompts, so every permission is granted; its Google Play billing keeps no purchases and no saved orders
        private static readonly Dictionary<string, (string reply, int objectArg, int callbackArg)> _replies = new Dictionary<string, (string, int, int)>
        {
            { "RequestPermissions", ("1", 1, 2) },
            { "CheckPermissions", ("1", 1, 2) },
            { "checkGooglePurchasedItems", ("", 0, 1) },
            { "getLocalSavedGoogleOrder", ("", 0, 1) },
            // Google Play services are there: the activity calls back the push registration (CheckGoogleServices {object, method})
            { "CheckGoogleServices", ("1", 0, 1) },
        };

        /// <summary>What the user types into the edit box the game opens next (StartEditBoxDialog {object, cancel callback,
        /// text callback, ...}), taken (null again) when the box opens; null: no one types, the box is not answered.</summary>
        public static string EditBoxText { get; set; }

        /// <summary>Answers a call as the activity would; false when the desktop has nothing to answer.</summary>
        public static bool Answer(string className, string methodName, object[] args)
        {
            var box = args.Length == 1 && args[0] is string[] boxArgs ? boxArgs : Array.ConvertAll(args, a => a as string);
            if (className == Activity && methodName == "StartEditBoxDialog" && EditBoxText != null && box.Length > 2)
            {
                // the box takes as many characters as the game allows (its 6th argument, -1: no limit); combining marks do not count
                string typed = EditBoxText;
                if (box.Length > 5 && int.TryParse(box[5], out int max) && max > 0)
                {
                    int count = 0, end = 0;
                    for (; end < typed.Length; end++)
                    {
                        if (char.GetUnicodeCategory(typed[end]) != System.Globalization.UnicodeCategory.NonSpacingMark && ++count > max) break;
                    }
                    typed = typed.Substring(0, end);
                }
                EditBoxText = null;
                EngineLoop.Post(() => UnitySendMessage(box[0], box[2], typed));
                return true;
            }
            if (className == Activity && methodName == "takePhoto") return TakePhoto(args);
            if (className != Activity || !_replies.TryGetValue(methodName, out var answer)) return false;
            var param = args.Length == 1 && args[0] is string[] list ? list : Array.ConvertAll(args, a => a as string);
            if (param.Length <= Math.Max(answer.objectArg, answer.callbackArg)) return false;
            string objectName = param[answer.objectArg], callback = param[answer.callbackArg], reply = answer.reply;
            EngineLoop.Post(() => UnitySendMessage(objectName, callback, reply));
            return true;
        }

        // the photo album {object, callback, pick mode, save folder, save name}: the desktop's album holds one blank picture,
        // which is saved where asked and its name sent back, as the activity does once a photo is picked
        private static bool TakePhoto(object[] args)
        {
            var param = args.Length == 1 && args[0] is string[] list ? list : Array.ConvertAll(args, a => a as string);
            if (param.Length < 5) return false;
            System.IO.Directory.CreateDirectory(param[3]);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(param[3], param[4]), new Texture2D(4, 4).EncodeToJPG());
            EngineLoop.Post(() => UnitySendMessage(param[0], param[1], param[4]));
            return true;
        }

        private static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var target = GameObject.Find(objectName);
            if (target != null) target.SendMessage(methodName, message);
        }
    }
}
