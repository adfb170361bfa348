// Stand-in for Unity's GameObject: components, activation, hierarchy; a placeholder object (prefab or scene content
// that is not written) makes the children and components that the code asks for.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly Dictionary<Assembly, HashSet<int>> _addedByCode = new Dictionary<Assembly, HashSet<int>>();
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _placeholder;
        internal int _placeholderDepth;

        /// <summary>
        /// Any string is taken as a tag in this stub, while Unity throws when a tag that is not
        /// defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool placeholder)
        {
            this.name = name;
            _placeholder = placeholder;
            // Every object here gets a RectTransform, even outside a canvas, unlike Unity, where a
            // new GameObject gets a plain Transform.
            transform = new RectTransform();
            transform.Attach(this);
            _components.Add(transform);
            _roots.Add(this);
        }

        /// <summary>A blank object standing for prefab or scene content that is not written.</summary>
        public static GameObject Placeholder(string name) { return new GameObject(name, true); }

        /// <summary>A placeholder prefab: an asset, kept out of the scene, whose copies wake.</summary>
        public static GameObject PlaceholderPrefab(string name) { return BlankAsset.Prefab(name); }

        public bool isPlaceholder => _placeholder;

        internal static List<GameObject> Roots() { return new List<GameObject>(_roots); }

        internal void SetRoot(bool isRoot)
        {
            _roots.Remove(this);
            if (isRoot) _roots.Add(this);
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject gameObject => this;

        public SceneManagement.Scene scene => SceneManagement.SceneManager.SceneOf(this);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) WakeHierarchy();
            else SleepHierarchy();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.Children())
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        internal List<Component> Components() { return new List<Component>(_components); }

        /// <summary>Awake and OnEnable for the behaviours under this object that are now active.</summary>
        internal void WakeHierarchy()
        {
            if (!activeInHierarchy) return;
            var list = new List<GameObject>(SelfAndDescendants());
            foreach (var go in list)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.Components())
                    if (c is MonoBehaviour mb && !mb._destroyed) mb.Activate();
            }
        }

        internal void SleepHierarchy()
        {
            foreach (var go in new List<GameObject>(SelfAndDescendants()))
            {
                foreach (var c in go.Components())
                    if (c is MonoBehaviour mb) mb.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return AddComponent(componentType, false); }

        /// <summary>prefabContent: the component stands for one the prefab holds (GetComponent on a placeholder found none);
        /// one that the code adds at run time keeps its fields of the project's behaviours null, as Unity leaves them.</summary>
        private Component AddComponent(Type componentType, bool prefabContent)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            _components.Add(c);
            if (_placeholder) FillPlaceholders(c, prefabContent);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        internal Component AddComponentQuiet(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            _components.Add(c);
            return c;
        }

        /// <summary>Null serialized object fields of a behaviour on a placeholder become placeholder children or blank
        /// assets, as the prefab would have set them; the engine's own components get their object references too.</summary>
        internal void FillPlaceholders(Component c, bool prefabContent = true)
        {
            if (!(c is Behaviour) || _placeholderDepth > 6) return;
            for (var type = c.GetType(); type != null && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    // a toggle's group is shared by its sibling toggles and often none: a placeholder group per toggle would keep each one on
                    if (ft == typeof(UI.ToggleGroup)) continue;
                    // a scroll rect's scrollbar is often none too: a prefab's is set by its part line
                    if (ft == typeof(UI.Scrollbar) && c is UI.ScrollRect) continue;
                    if (!prefabContent && typeof(Behaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly) continue;
                    if (ft == typeof(GameObject))
                        f.SetValue(c, PlaceholderChild(f.Name).gameObject);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        var child = PlaceholderChild(f.Name);
                        f.SetValue(c, ft == typeof(Transform) || ft == typeof(RectTransform) ? child : child.gameObject.GetComponent(ft));
                    }
                    else if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft))
                        f.SetValue(c, BlankAsset.Create(ft, f.Name));
                    else if (ft == typeof(AnimationCurve))
                        f.SetValue(c, new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0)));
                    // Unity gives a serialized UnityEvent field an instance
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                    else if (engineType)
                        continue;
                    else if (ft == typeof(string))
                        f.SetValue(c, "");
                    else if (ft.IsArray)
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        private Transform PlaceholderChild(string childName)
        {
            var existing = transform.Find(childName);
            if (existing != null) return existing;
            var child = new GameObject(childName, true);
            child._placeholderDepth = _placeholderDepth + 1;
            child.transform.SetParent(transform, false);
            return child.transform;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Deactivate();
            if (c is MonoBehaviour mb2) mb2.CallDestroy();
            _components.Remove(c);
            c._destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (type.IsInstanceOfType(c)) return c;
            // On a placeholder, a component the object lacks is made, attached and returned here,
            // whereas Unity's GetComponent returns null for a component the object does not hold.
            if (_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !AddedByCode(type)) return AddComponent(type, true);
            return null;
        }

        /// <summary>Whether the project's code adds this component itself (calls AddComponent&lt;T&gt; on it): one a prefab lacks,
        /// so a placeholder does not make it up and the code's own "get, else add and set up" runs; a prefab holding it has a part line.</summary>
        private static bool AddedByCode(Type type)
        {
            var assembly = type.Assembly;
            if (assembly == typeof(Object).Assembly) return false;
            if (!_addedByCode.TryGetValue(assembly, out var tokens))
            {
                _addedByCode[assembly] = tokens = new HashSet<int>();
                using (var pe = new PEReader(System.IO.File.OpenRead(assembly.Location)))
                {
                    var md = pe.GetMetadataReader();
                    for (int row = 1; row <= md.GetTableRowCount(TableIndex.MethodSpec); row++)
                    {
                        var spec = md.GetMethodSpecification(MetadataTokens.MethodSpecificationHandle(row));
                        var name = spec.Method.Kind == HandleKind.MemberReference ? md.GetMemberReference((MemberReferenceHandle)spec.Method).Name : md.GetMethodDefinition((MethodDefinitionHandle)spec.Method).Name;
                        if (!md.StringComparer.Equals(name, "AddComponent")) continue;
                        var blob = md.GetBlobReader(spec.Signature);
                        blob.ReadByte();
                        blob.ReadCompressedInteger();
                        if (blob.ReadSignatureTypeCode() == SignatureTypeCode.TypeHandle) tokens.Add(MetadataTokens.GetToken(blob.ReadTypeHandle()));
                    }
                }
            }
            return tokens.Contains(type.MetadataToken);
        }

        public Component GetComponent(string type)
        {
            foreach (var c in _components) if (c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = default;
            foreach (var c in _components) if (c is T t) { component = t; return true; }
            return false;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in _components) if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go._components) if (c is T t) return t;
            }
            return _placeholder ? GetComponent<T>() : default;
        }

        /// <summary>
        /// This overload also searches inactive objects here, unlike Unity's one-argument
        /// GetComponentInChildren(Type), which skips inactive ones.
        /// </summary>
        public Component GetComponentInChildren(Type type)
        {
            foreach (var go in SelfAndDescendants())
                foreach (var c in go._components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go._components) if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Inactive objects on the way up are searched too here, unlike Unity's
        /// GetComponentInParent without includeInactive, which skips them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject._components) if (c is T found) return found;
            return default;
        }

        /// <summary>
        /// As above, components on inactive parents are included here, unlike Unity's
        /// GetComponentsInParent without includeInactive.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject._components) if (c is T found) list.Add(found);
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    // "/a/b": a is a root; "a/b": a may have a parent (as Unity's Find)
                    var path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    var starts = name.StartsWith("/") ? new List<GameObject> { root } : new List<GameObject>(root.SelfAndDescendants());
                    foreach (var start in starts)
                    {
                        if (!start.activeInHierarchy || start.name != path.Substring(0, slash)) continue;
                        var t = start.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                    continue;
                }
                foreach (var go in root.SelfAndDescendants())
                    if (go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        public bool CompareTag(string value) { return tag == value; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is ignored in this stub: nothing is reported when no behaviour
        /// receives the message, while Unity logs an error for RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var c in Components())
                if (c is MonoBehaviour mb) mb.CallByName(methodName, value);
        }

        /// <summary>Copies this object and its children; the map pairs each source object and component with its copy.</summary>
        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, _placeholder) { _activeSelf = _activeSelf, tag = tag, layer = layer, _placeholderDepth = _placeholderDepth };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyValuesFrom(transform);
            foreach (var c in _components)
            {
                if (c is Transform) continue;
                map[c] = copy.AddComponentQuiet(c.GetType());
            }
            foreach (var child in transform.Children())
            {
                var childCopy = child.gameObject.CloneHierarchy(map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void DestroyHierarchy()
        {
            if (_destroyed) return;
            foreach (var child in transform.Children()) child.gameObject.DestroyHierarchy();
            foreach (var c in Components())
            {
                if (c is MonoBehaviour mb) { mb.Deactivate(); mb.CallDestroy(); }
            }
            foreach (var c in _components) c._destroyed = true;
            _destroyed = true;
            transform.Detach();
            _roots.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
