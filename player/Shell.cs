// The player's hand and eye: typed lines `click PATH`, `type PATH TEXT`, `tree [PATH]`, `wait SECONDS`, `quit`.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Carries out typed commands against the live scene. Paths are resolved from root objects
    /// through active children, and after a click or a type it runs a short burst of frames so the
    /// game can react before the answer returns.
    /// </summary>
    public static class Shell
    {
        /// <summary>Runs frames at the game's frame rate for the given time.</summary>
        public static void RunFor(double seconds)
        {
            var clock = Stopwatch.StartNew();
            // The do-while runs at least one frame even for zero seconds. After each frame it
            // sleeps 1000 / rate ms, for example 33 ms at 30 frames per second, and never less
            // than 1 ms.
            do
            {
                EngineLoop.RunFrame();
                // A target frame rate of zero or below falls back to 30.
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                System.Threading.Thread.Sleep(Math.Max(1, 1000 / rate));
            } while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>Finds an object by its path from a scene root, as `tree` prints it.</summary>
        public static GameObject Find(string path)
        {
            // Splits only at the first slash, after trimming the outer slashes:
            // "/Root/MainView/UIRoot/" becomes "Root" and "MainView/UIRoot".
            var parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                // Several roots may share the first name; each is tried in turn and the first with
                // a full match wins. A path of one name returns the root without checking that it
                // is active.
                if (root.parent != null || root.name != parts[0]) continue;
                if (parts.Length == 1) return root.gameObject;
                var found = FindActive(root, parts[1].Split('/'), 0);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        private static Transform FindActive(Transform t, string[] names, int index)
        {
            if (index == names.Length) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                // Inactive children never match, and same-named siblings are all tried: if the
                // first has no match for the remaining names, the search moves on to the next.
                if (child.name != names[index] || !child.gameObject.activeInHierarchy) continue;
                var found = FindActive(child, names, index + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Prints the active objects under a path (all roots when empty), with each Text's text.</summary>
        public static string Tree(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                // With no path, every object without a parent is printed as a root.
                foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
                    if (t.parent == null) Print(t, t.name, sb);
            }
            else
            {
                var go = Find(path);
                if (go == null) return "no object at " + path + "\n";
                // The printed prefix is the trimmed path, so printed lines can be given back to
                // click and tree as paths.
                Print(go.transform, path.Trim('/'), sb);
            }
            return sb.ToString();
        }

        private static void Print(Transform t, string path, StringBuilder sb)
        {
            sb.Append(path);
            t.TryGetComponent<Text>(out var text);
            // Line breaks in a Text are escaped as \n so each object stays on one printed line.
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            t.TryGetComponent<InputField>(out var input);
            if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
            t.TryGetComponent<Toggle>(out var toggle);
            if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeInHierarchy) Print(child, path + "/" + child.name, sb);
            }
        }

        /// <summary>Carries out one typed line; returns what it prints, or null on quit.</summary>
        public static string Execute(string line)
        {
            // Splits into at most three words: the command, a first argument, and the rest of the
            // line kept whole. So type's TEXT may hold spaces while its PATH may not.
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // a path may hold spaces, as object names do ("SkeletonGraphic (98K_GiftBox)"): tree and click take the rest of the line
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "quit":
                    return null;
                case "wait":
                    // Without an argument, wait runs one second of frames. Numbers are parsed in
                    // the invariant culture, so "0.5" means half a second.
                    double seconds = 1;
                    if (words.Length > 1 && !double.TryParse(words[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        return "not a number of seconds: " + words[1] + "\n";
                    RunFor(seconds);
                    return "";
                case "tree":
                    return Tree(rest);
                case "click":
                {
                    var go = rest.Length > 0 ? Find(rest) : null;
                    if (go == null) return "no active object at " + rest + "\n";
                    bool taken = UserInput.Click(go);
                    // A tenth of a second of frames lets the game handle the click before the
                    // answer is returned, whether or not anything took it.
                    RunFor(0.1);
                    return taken ? "" : "nothing took the click at " + rest + "\n";
                }
                case "type":
                {
                    var go = words.Length > 1 ? Find(words[1]) : null;
                    // A missing path, an object not found, or UserInput.Type refusing the object
                    // all give this one message; TEXT defaults to empty.
                    if (go == null || !UserInput.Type(go, words.Length > 2 ? words[2] : "")) return "no input field to type in at " + (words.Length > 1 ? words[1] : "") + "\n";
                    RunFor(0.1);
                    return "";
                }
                default:
                    return "unknown command: " + words[0] + " (click PATH, type PATH TEXT, tree [PATH], wait SECONDS, quit)\n";
            }
        }
    }
}
