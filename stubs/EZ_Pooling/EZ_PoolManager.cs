// Stand-in for EZ_Pooling: a small working object pool written from the calls in src/.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace EZ_Pooling
{
    public class EZ_PoolManager : MonoBehaviour
    {
        static EZ_PoolManager instance;
        static readonly Dictionary<Transform, List<Transform>> idle = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
        static readonly ConditionalWeakTable<Transform, Transform> prefabOf = new ConditionalWeakTable<Transform, Transform>();
        static readonly ConditionalWeakTable<Transform, object> despawned = new ConditionalWeakTable<Transform, object>();

        // The pool's object (despawned copies wait under it); made when first needed and kept across scenes.
        public static EZ_PoolManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("EZ_PoolManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<EZ_PoolManager>();
                }
                return instance;
            }
        }

        void Awake() { if (instance == null) instance = this; }

        public static Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform t = null;
            if (idle.TryGetValue(prefab, out var list))
                while (t == null && list.Count > 0)
                {
                    t = list[list.Count - 1]; // copies destroyed meanwhile compare equal to null and are dropped
                    list.RemoveAt(list.Count - 1);
                }
            if (t == null)
            {
                t = (Transform)Instantiate(prefab, pos, rot);
                prefabOf.AddOrUpdate(t, prefab);
            }
            despawned.Remove(t);
            t.SetParent(null);
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public static void Despawn(Transform t)
        {
            if (t == null || despawned.TryGetValue(t, out _)) return;
            despawned.AddOrUpdate(t, null);
            t.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            t.gameObject.SetActive(false);
            t.SetParent(Instance.transform);
            if (!prefabOf.TryGetValue(t, out var prefab)) return; // not made by the pool: only put away
            if (!idle.TryGetValue(prefab, out var list)) idle[prefab] = list = new List<Transform>();
            list.Add(t);
        }
    }
}
