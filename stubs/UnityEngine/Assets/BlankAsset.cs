// Helper of the asset stand-ins (Resources, AssetBundle): blank assets of a kind, and prefabs.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A prefab is a placeholder object kept out of the scene under an inactive holder, so it gets no Awake,
    /// survives scene loads and is not found by GameObject.Find; Instantiate copies it into the scene as an active placeholder.
    /// </summary>
    internal static class BlankAsset
    {
        private const int Size = 100;
        private static GameObject _holder;

        public static GameObject Prefab(string name)
        {
            if (_holder == null)
            {
                _holder = new GameObject("[Assets]");
                _holder.SetActive(false);
                _holder.SetRoot(false);
            }
            var go = GameObject.Placeholder(name);
            go.transform.SetParent(_holder.transform, false);
            return go;
        }

        /// <summary>A blank asset of the given kind (a component kind gives that component on a placeholder prefab).</summary>
        public static Object Create(Type type, string name)
        {
            if (type == typeof(GameObject)) return Prefab(name);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(name).GetComponent(type);
            if (type == typeof(Sprite))
            {
                var sprite = Sprite.Create(new Texture2D(Size, Size) { name = name }, new Rect(0, 0, Size, Size), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            Object asset;
            if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(Size, Size);
            else if (type == typeof(RenderTexture)) asset = new RenderTexture(Size, Size, 24);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) asset = (Object)Activator.CreateInstance(type, true);
            else return null;
            asset.name = name;
            return asset;
        }

        /// <summary>The kind named in a placeholder file: an engine type ("Sprite") or a full type name.</summary>
        public static Type Kind(string kind)
        {
            var t = typeof(Object).Assembly.GetType("UnityEngine." + kind);
            if (t != null && typeof(Object).IsAssignableFrom(t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = asm.GetType(kind);
                if (t != null && typeof(Object).IsAssignableFrom(t)) return t;
            }
            return null;
        }
    }
}
