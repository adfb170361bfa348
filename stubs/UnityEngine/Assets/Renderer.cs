// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer: hold their material; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;
        [NonSerialized] private Material _material;

        public bool enabled { get; set; } = true;

        /// <summary>On a placeholder (prefab content that is not written) a blank material.</summary>
        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null && gameObject != null && gameObject.isPlaceholder) _sharedMaterial = new Material { name = name };
                return _sharedMaterial;
            }
            set { _sharedMaterial = value; _material = null; }
        }

        /// <summary>This renderer's own copy of its shared material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (_material == null && sharedMaterial != null)
                {
                    _material = new Material(sharedMaterial);
                    _material.name = sharedMaterial.name + " (Instance)";
                    _sharedMaterial = _material;
                }
                return _material;
            }
            set { _material = value; _sharedMaterial = value; }
        }

        public Material[] materials => material != null ? new[] { material } : new Material[0];
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
