/*
 * Keeps, per resource name, a queue of inactive GameObject instances in a static dictionary. Init
 * must run first; until then Allocate returns null and Free does nothing. Allocate reuses a queued
 * instance when one exists, and otherwise clones a prefab that is loaded once through the asset
 * cache. Free detaches an instance, deactivates it and queues it under its name. GC and Clear
 * destroy the queued instances, and Clear also drops the dictionary, so Init is needed again
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace VELLAVO.Utils
{
    public class GameObjectPool
    {
        private class ObjectItem
        {
            public GameObject Origin;
            public Queue<GObject> Objects;
        }
        private class GObject
        {   
            public GameObject GO;                                     
        }        

        /// <summary>
        /// Null until Init, and null again after Clear; keyed by resource name.
        /// </summary>
        private static Dictionary<string, ObjectItem> m_ObjectPool;

        public static void Init()
        {
            m_ObjectPool = new Dictionary<string, GameObjectPool.ObjectItem>();
        }

        public static bool Exist(string ResName)
        {
            if (null == m_ObjectPool)
            {
                return false;
            }
            // True only when an instance is waiting in the queue, not merely when the name has
            // been allocated before.
            return (m_ObjectPool.ContainsKey(ResName)) && (m_ObjectPool[ResName].Objects.Count > 0);
        }

        //为被加载对象构造一个缓存池
        public static GameObject Allocate(string pResName)
        {
            if (null == m_ObjectPool)
            {
                return null;
            }
            if (string.IsNullOrEmpty(pResName))
            {
                return null;
            }

            ObjectItem item;
            // The entry is registered here even if loading fails later, and Free queues objects
            // only under names that already have an entry.
            if (!m_ObjectPool.TryGetValue(pResName, out item))
            {
                item = new ObjectItem();
                item.Objects = new Queue<GObject>();
                m_ObjectPool[pResName] = item;
            }

            if (item.Objects.Count > 0)
            {
                // Reused instances come back as Free left them: inactive and unparented.
                var obj = item.Objects.Dequeue();
                return obj.GO;
            }

            if (null == item.Origin)
            {
                item.Origin = VELLAVO.Manager.AssetCacheManager.Instance().LoadGameObjectWithCache(pResName);
                if (null == item.Origin)
                {
                    return null;
                }
            }

            // New clones are deactivated before return, so they match reused instances; the caller
            // activates them.
            var ret = GameObject.Instantiate(item.Origin);
            if (null != ret)
            {
                ret.SetActive(false);                
                return ret;
            }
            return null;
        }

        public static GameObject CreateChildObj(string pResName, Transform pParent)
        {
            var go = Allocate(pResName);
            if (null != go)
            {
                go.transform.SetParent(pParent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
                return go;
            }
            return null;
        }

        public static void Free(string ResName, GameObject GO)
        {
            if (null == m_ObjectPool)
            {
                return;
            }

            if (null == GO)
            {
                Debug.LogErrorFormat("Free Resource GO is null :{0}", ResName);
                return;
            }

            if (GO.transform.parent != null)
            {
                GO.transform.SetParent(null);
            }
            if (GO.activeSelf)
            {
                GO.SetActive(false);
            }
            ObjectItem item = null;
            // An object freed under a name that was never allocated is detached and deactivated,
            // but not queued or destroyed.
            if (m_ObjectPool.TryGetValue(ResName, out item))
            {
                GObject obj = new GObject();
                obj.GO = GO;
                item.Objects.Enqueue(obj);
            }
        }

        public static void Clear()
        {
            if (null != m_ObjectPool)
            {
                DestroyObjects();
                m_ObjectPool.Clear();
                // After this, Allocate returns null until Init runs again.
                m_ObjectPool = null;   
            }
        }

        public static void GC()
        {
            if (null != m_ObjectPool)
            {
                DestroyObjects();
                // Unlike Clear, this keeps the dictionary, so the pool stays usable and entries
                // are re-created on the next Allocate.
                m_ObjectPool.Clear();
            }
        }

        /// <summary>
        /// Only queued instances are destroyed; instances handed out and not freed are left alone.
        /// </summary>
        private static void DestroyObjects()
        {
            foreach (var objectItem in m_ObjectPool)
            {
                ObjectItem item = objectItem.Value;
                while (item.Objects.Count > 0)
                {
                    var obj = item.Objects.Dequeue();
                    GameObject.DestroyImmediate(obj.GO);
                }
                item.Origin = null;
            }
        }
    }
}
