// Stand-in for Unity's Resources: text files in the folder "Resources" beside the program, other kinds blank.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A text asset is a file of that path (any extension) under AppContext.BaseDirectory/Resources; other kinds
    /// are blank assets under the asked name. A path loads the same object each time, as in Unity.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (_loaded.TryGetValue((path, typeof(T)), out var found) && found != null) return (T)found;
            string name = Path.GetFileName(path);
            Object asset;
            if (typeof(T) == typeof(TextAsset))
            {
                string file = FindFile(path);
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = name;
            }
            else asset = BlankAsset.Create(typeof(T), name);
            _loaded[(path, typeof(T))] = asset;
            return (T)asset;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (var f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name) return f;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
