// Stand-in for Unity's Transform and RectTransform: parent, children, paths, positions kept as values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override void Attach(GameObject go) { base.Attach(go); }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount => _children.Count;

        internal List<Transform> Children() { return new List<Transform>(_children); }

        public Transform GetChild(int index) { return _children[index]; }

        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            // Parenting to itself returns silently and a descendant is accepted here; Unity logs
            // an error for the first and refuses the second.
            if (p == this || _parent == p) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var world = position;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            go.SetRoot(p == null);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (was && !now) go.SleepHierarchy();
            else if (!was && now) go.WakeHierarchy();
        }

        internal void Detach()
        {
            if (_parent != null) _parent._children.Remove(this);
            _parent = null;
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t._children) if (c.name == part) { next = c; break; }
                if (next == null)
                {
                    // Only a placeholder parent gets a missing child made for it; Unity's Find
                    // just returns null when a name is not found.
                    if (!t.gameObject.isPlaceholder) return null;
                    var go = new GameObject(part, true);
                    go._placeholderDepth = t.gameObject._placeholderDepth + 1;
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            index = Math.Max(0, Math.Min(index, _parent._children.Count));
            _parent._children.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }


        /// <summary>
        /// Translate adds to localPosition along the parent's axes; Unity's default Space.Self
        /// moves along this transform's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition += translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) Rotate(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        internal virtual void CopyValuesFrom(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }
    }

    public sealed class RectTransform : Transform
    {

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// offsetMin and offsetMax are stored apart here; Unity derives them from anchors, pivot,
        /// sizeDelta and anchoredPosition.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        /// <summary>
        /// Size always comes from sizeDelta here; in Unity that holds only when anchorMin equals
        /// anchorMax.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyValuesFrom(Transform from)
        {
            base.CopyValuesFrom(from);
            if (from is RectTransform r)
            {
                anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta;
                offsetMin = r.offsetMin; offsetMax = r.offsetMax;
            }
        }
    }
}
