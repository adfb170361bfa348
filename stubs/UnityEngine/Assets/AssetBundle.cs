// Stand-in for Unity's AssetBundle, AssetBundleCreateRequest and AssetBundleRequest, read from placeholder files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A bundle's bytes are a placeholder text file naming the assets the code asks for, one a line as
    /// "KIND NAME" (KIND an engine type such as GameObject, Sprite, Texture2D, AudioClip, AnimationClip, TextAsset,
    /// Material, or a full type name); a line "bundle NAME" names the bundle itself (else the file's name, or "" from
    /// memory); blank lines and lines starting with '#' are skipped. Its assets are blank ones under those names
    /// (GameObjects are placeholder prefabs), made once.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _open = new List<AssetBundle>();
        private readonly List<(Type type, string name)> _entries = new List<(Type, string)>();
        private Object[] _assets;

        private AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return AssetBundleCreateRequest.Start(LoadFromFile(path)); }

        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary, ""); }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return AssetBundleCreateRequest.Start(LoadFromMemory(binary)); }

        private static AssetBundle Open(byte[] bytes, string defaultName)
        {
            var bundle = Parse(bytes, defaultName);
            if (bundle == null) return null;
            if (bundle.name != "" && _open.Exists(b => b.name == bundle.name))
            {
                Debug.LogError("The AssetBundle '" + bundle.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            _open.Add(bundle);
            return bundle;
        }

        private static AssetBundle Parse(byte[] bytes, string defaultName)
        {
            if (bytes == null || bytes.Length == 0 || StartsWith(bytes, "UnityFS") || StartsWith(bytes, "UnityWeb") || StartsWith(bytes, "UnityRaw"))
            {
                Debug.LogError("Failed to read data for the AssetBundle (not a placeholder bundle file).");
                return null;
            }
            var bundle = new AssetBundle { name = defaultName };
            foreach (var raw in Encoding.UTF8.GetString(bytes).Split('\n'))
            {
                string line = raw.Trim().TrimStart('\uFEFF');
                if (line.Length == 0 || line[0] == '#') continue;
                int space = line.IndexOfAny(new[] { ' ', '\t' });
                if (space < 0)
                {
                    Debug.LogWarning("AssetBundle placeholder line without a name: " + line);
                    continue;
                }
                string kind = line.Substring(0, space), assetName = line.Substring(space + 1).Trim();
                if (kind == "bundle") { bundle.name = assetName; continue; }
                var type = BlankAsset.Kind(kind);
                if (type == null) Debug.LogWarning("AssetBundle placeholder line of an unknown kind: " + line);
                else bundle._entries.Add((type, assetName));
            }
            return bundle;
        }

        private static bool StartsWith(byte[] bytes, string prefix)
        {
            if (bytes.Length < prefix.Length) return false;
            for (int i = 0; i < prefix.Length; i++) if (bytes[i] != prefix[i]) return false;
            return true;
        }

        public Object[] LoadAllAssets()
        {
            if (_assets == null)
            {
                _assets = new Object[_entries.Count];
                for (int i = 0; i < _entries.Count; i++) _assets[i] = BlankAsset.Create(_entries[i].type, _entries[i].name);
            }
            return (Object[])_assets.Clone();
        }

        public AssetBundleRequest LoadAllAssetsAsync() { return AssetBundleRequest.Start(LoadAllAssets()); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _open.Remove(this);
            if (unloadAllLoadedObjects && _assets != null)
                foreach (var asset in _assets) DestroyImmediate(asset);
            _assets = null;
            _destroyed = true;
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }

        /// <summary>Done at the start of the next frame, as Unity's loads finish a frame or more later.</summary>
        internal static AssetBundleCreateRequest Start(AssetBundle bundle)
        {
            var request = new AssetBundleCreateRequest { assetBundle = bundle };
            EngineLoop.Post(request.Complete);
            return request;
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; private set; }
        public Object asset => allAssets != null && allAssets.Length > 0 ? allAssets[0] : null;

        internal static AssetBundleRequest Start(Object[] assets)
        {
            var request = new AssetBundleRequest { allAssets = assets };
            EngineLoop.Post(request.Complete);
            return request;
        }
    }
}
