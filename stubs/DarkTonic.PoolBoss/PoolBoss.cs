// Stand-in for DarkTonic Pool Boss: pools of prefab instances. CreateNewPoolItem registers a
// prefab and makes its first inactive instances; a spawn reuses an inactive (despawned) instance
// of the prefab, or makes one with Instantiate while the pool is under its hard limit (or, with
// recycling, takes back the oldest spawned one); Despawn deactivates an instance with
// SetActive(false) so it can be spawned again. A prefab spawned without a pool item gets one made
// for it, with no limit (Pool Boss's auto-add of missing items).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.PoolBoss
{
    public class PoolBoss : MonoBehaviour
    {
        class PoolItem
        {
            public Transform prefab;
            public bool allowInstantiateMore, allowRecycle;
            public int hardLimit;
            public string category;
            public readonly List<Transform> despawned = new List<Transform>();
            public readonly List<Transform> spawned = new List<Transform>();
        }

        /// <summary>
        /// Pools are kept in static dictionaries in this stub, so they need no PoolBoss object in
        /// the scene, unlike Pool Boss, whose pools belong to its PoolBoss object in the scene.
        /// </summary>
        static readonly Dictionary<Transform, PoolItem> s_items = new Dictionary<Transform, PoolItem>();
        static readonly Dictionary<Transform, PoolItem> s_instances = new Dictionary<Transform, PoolItem>();

        public static void CreateNewPoolItem(Transform itemTrans, int preloadQty, bool allowInstantiateMore, int itemHardLimit, bool allowRecycle, string categoryName, bool isTemporary)
        {
            if (itemTrans == null) { Debug.LogError("Pool Boss: no prefab given for a new pool item."); return; }
            if (s_items.ContainsKey(itemTrans)) { Debug.LogWarning("Pool Boss: " + itemTrans.name + " already has a pool item."); return; }
            var item = new PoolItem
            {
                prefab = itemTrans,
                allowInstantiateMore = allowInstantiateMore,
                hardLimit = itemHardLimit,
                allowRecycle = allowRecycle,
                category = categoryName,
            };
            s_items[itemTrans] = item;
            for (int i = 0; i < preloadQty; i++)
            {
                Transform instance = Make(item);
                instance.gameObject.SetActive(false);
                item.despawned.Add(instance);
            }
        }

        public static void RemovePoolItem(Transform itemTrans)
        {
            PoolItem item;
            if (itemTrans == null || !s_items.TryGetValue(itemTrans, out item)) return;
            s_items.Remove(itemTrans);
            foreach (Transform instance in item.despawned) { s_instances.Remove(instance); if (instance) Destroy(instance.gameObject); }
            foreach (Transform instance in item.spawned) { s_instances.Remove(instance); if (instance) Destroy(instance.gameObject); }
        }

        // Spawns at the top of the scene rather than under the pool.
        public static Transform SpawnOutsidePool(Transform transToSpawn, Vector3 position, Quaternion rotation)
        {
            if (transToSpawn == null) { Debug.LogError("Pool Boss: no prefab given to spawn."); return null; }
            PoolItem item;
            if (!s_items.TryGetValue(transToSpawn, out item))
            {
                CreateNewPoolItem(transToSpawn, 0, true, int.MaxValue, false, null, false);
                item = s_items[transToSpawn];
            }
            item.despawned.RemoveAll(t => !t);
            item.spawned.RemoveAll(t => !t);

            Transform instance = null;
            if (item.despawned.Count > 0)
            {
                instance = item.despawned[0];
                item.despawned.RemoveAt(0);
            }
            else if (item.allowInstantiateMore && item.spawned.Count < item.hardLimit)
            {
                instance = Make(item);
            }
            else if (item.allowRecycle && item.spawned.Count > 0)
            {
                instance = item.spawned[0];
                item.spawned.RemoveAt(0);
                instance.gameObject.SetActive(false);
            }
            if (instance == null)
            {
                Debug.LogWarning("Pool Boss: the pool of " + transToSpawn.name + " has no instance left to spawn.");
                return null;
            }
            instance.SetParent(null);
            instance.position = position;
            instance.rotation = rotation;
            item.spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public static void Despawn(Transform transToDespawn)
        {
            if (transToDespawn == null) return;
            PoolItem item;
            if (!s_instances.TryGetValue(transToDespawn, out item))
            {
                Debug.LogWarning("Pool Boss: " + transToDespawn.name + " is not a pooled instance; it is deactivated only.");
                transToDespawn.gameObject.SetActive(false);
                return;
            }
            if (!item.spawned.Remove(transToDespawn)) return;
            transToDespawn.gameObject.SetActive(false);
            item.despawned.Add(transToDespawn);
        }

        static Transform Make(PoolItem item)
        {
            Transform instance = Instantiate(item.prefab);
            instance.name = item.prefab.name;
            s_instances[instance] = item;
            return instance;
        }
    }
}
