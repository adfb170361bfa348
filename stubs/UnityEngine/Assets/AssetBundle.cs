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
    /// A line "part PREFAB/PATH KIND [FIELD=VALUE ...]" writes prefab content that the code finds without naming it and so
    /// no placeholder can stand for (a list's item template under its content, an inspector value such as a list's item
    /// count): the object at PATH in the prefab PREFAB gets a KIND component (KIND "GameObject": the object alone;
    /// "RectTransform": its transform) with those serialized fields or properties set; a VALUE is a number, true/false, an
    /// enum name, "x,y" for a Vector2, N for a list of assets (N blank ones), for an object field a path from the component's object
    /// (".." its parent), or for an array of objects their paths, comma-separated. "PATH GameObject _placeholder=false",
    /// after the lines that give that object its components and children, marks it as fully written: Find and GetComponent on it
    /// find only what it holds (for code that asks whether a component is there before adding its own).
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _open = new List<AssetBundle>();
        private readonly List<(Type type, string name)> _entries = new List<(Type, string)>();
        private readonly List<string[]> _parts = new List<string[]>();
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
                if (kind == "part") { bundle._parts.Add(assetName.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)); continue; }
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
                foreach (var part in _parts) MakePart(part);
            }
            return (Object[])_assets.Clone();
        }

        private void MakePart(string[] part)
        {
            int slash = part[0].IndexOf('/');
            string prefabName = slash < 0 ? part[0] : part[0].Substring(0, slash);
            var prefab = Array.Find(_assets, a => a is GameObject && a.name == prefabName) as GameObject;
            var kind = part.Length > 1 ? BlankAsset.Kind(part[1]) : null;
            if (prefab == null || kind == null)
            {
                Debug.LogWarning("AssetBundle placeholder part of no prefab or of an unknown kind: " + string.Join(" ", part));
                return;
            }
            var go = slash < 0 ? prefab : prefab.transform.Find(part[0].Substring(slash + 1)).gameObject;
            object target = kind == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(kind) ? go.transform : (object)Array.Find(go.GetComponents(kind), k => true) ?? go.AddComponentQuiet(kind);
            for (int i = 2; i < part.Length; i++)
            {
                int eq = part[i].IndexOf('=');
                if (eq < 0 || !SetMember(target, go, part[i].Substring(0, eq), part[i].Substring(eq + 1)))
                    Debug.LogWarning("AssetBundle placeholder part: cannot set " + part[i] + " on " + part[0] + " " + part[1]);
            }
            if (target is Component c && !(c is Transform)) go.FillPlaceholders(c);
        }

        private static bool SetMember(object target, GameObject go, string member, string text)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, flags | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null) { field.SetValue(target, Value(field.FieldType, text, go)); return true; }
                var property = type.GetProperty(member, flags | System.Reflection.BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite) { property.SetValue(target, Value(property.PropertyType, text, go)); return true; }
            }
            return false;
        }

        private static object Value(Type type, string text, GameObject go)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (type == typeof(Vector2))
            {
                var xy = text.Split(',');
                return new Vector2(float.Parse(xy[0], inv), float.Parse(xy[1], inv));
            }
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                // a list of assets (an inspector list of sprites, clips...): "N" makes N blank ones
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                for (int i = 0; i < int.Parse(text, inv); i++) list.Add(BlankAsset.Create(type.GetGenericArguments()[0], "Blank" + i));
                return list;
            }
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                // an inspector array of the prefab's own objects: their paths, comma-separated
                var paths = text.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), paths.Length);
                for (int i = 0; i < paths.Length; i++) array.SetValue(Value(type.GetElementType(), paths[i], go), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var t = text == ".." ? go.transform.parent : go.transform.Find(text);
                if (type == typeof(GameObject)) return t.gameObject;
                return typeof(Transform).IsAssignableFrom(type) ? (object)t : t.gameObject.GetComponent(type);
            }
            return Convert.ChangeType(text, type, inv);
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

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in _open.ToArray()) bundle.Unload(unloadAllObjects);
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
