// Stands in for PoolManager (Path-o-logical Games, PathologicalGames): SpawnPool and PrefabPool.
// Real pooling: Spawn reuses a despawned instance or instantiates the prefab under the pool,
// Despawn deactivates the instance and keeps it; instances get the OnSpawned/OnDespawned messages.
// A prefab asked for by a name the pool does not know is loaded with Resources.Load, as the
// unwritten scene's pool would have had it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        // The spawned instances, in the order they were spawned.
        private readonly List<Transform> _spawned = new List<Transform>();

        public int Count
        {
            get { return _spawned.Count; }
        }

        public Transform this[int index]
        {
            get { return _spawned[index]; }
        }

        private void Awake()
        {
            if (poolName == "")
            {
                // Only "Pool" is removed from the object's name here; PoolManager's SpawnPool also
                // removes "(Clone)".
                poolName = gameObject.name.Replace("Pool", "");
            }
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public PrefabPool AddPrefabPool(Transform prefab)
        {
            PrefabPool prefabPool;
            if (prefabPools.TryGetValue(prefab.name, out prefabPool))
            {
                return prefabPool;
            }
            prefabPool = new PrefabPool(this, prefab);
            prefabPools[prefab.name] = prefabPool;
            prefabs[prefab.name] = prefab;
            return prefabPool;
        }

        /// <summary>
        /// Only the by-name overload exists here; PoolManager's Spawn also takes a prefab, a
        /// position, a rotation and a parent.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            PrefabPool prefabPool;
            if (!prefabPools.TryGetValue(prefabName, out prefabPool))
            {
                GameObject prefab = Resources.Load<GameObject>(prefabName);
                if (prefab == null)
                {
                    Debug.LogError(string.Format("SpawnPool {0}: no prefab named '{1}'", poolName, prefabName));
                    return null;
                }
                prefab.name = prefabName;
                prefabPool = AddPrefabPool(prefab.transform);
            }
            return prefabPool.Spawn();
        }

        /// <summary>
        /// There is no timed despawn here; PoolManager's Despawn also takes a delay in seconds.
        /// </summary>
        public void Despawn(Transform instance)
        {
            Despawn(instance, true);
        }

        // reparent: put the instance back under the pool.
        public void Despawn(Transform instance, bool reparent)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.Despawn(instance, reparent))
                {
                    return;
                }
            }
            Debug.LogWarning(string.Format("SpawnPool {0}: {1} was not spawned by this pool", poolName, instance == null ? "null" : instance.name));
        }

        public void DespawnAll()
        {
            DespawnAll(t => true);
        }

        // Despawns the spawned instances that match.
        public void DespawnAll(System.Predicate<Transform> match)
        {
            foreach (Transform instance in new List<Transform>(_spawned))
            {
                if (match(instance))
                {
                    Despawn(instance, true);
                }
            }
        }

        public bool IsSpawned(Transform instance)
        {
            return _spawned.Contains(instance);
        }

        internal void Spawned(Transform instance, bool spawned)
        {
            if (spawned)
            {
                _spawned.Add(instance);
            }
            else
            {
                _spawned.Remove(instance);
            }
        }
    }

    /// <summary>
    /// There is no instance limit, preloading or culling of despawned instances here, which
    /// PoolManager's PrefabPool offers.
    /// </summary>
    public class PrefabPool
    {
        public Transform prefab;
        public GameObject prefabGO;
        public SpawnPool spawnPool;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(SpawnPool spawnPool, Transform prefab)
        {
            this.spawnPool = spawnPool;
            this.prefab = prefab;
            prefabGO = prefab.gameObject;
        }

        public int totalCount
        {
            get { return spawned.Count + despawned.Count; }
        }

        // Instantiates a new instance under the pool and counts it as spawned.
        public Transform SpawnNew()
        {
            GameObject go = Object.Instantiate(prefabGO, spawnPool.transform);
            go.name = prefab.name + (totalCount + 1).ToString("#000");
            Transform instance = go.transform;
            spawned.Add(instance);
            spawnPool.Spawned(instance, true);
            return instance;
        }

        internal Transform Spawn()
        {
            despawned.RemoveAll(t => t == null);
            Transform instance;
            if (despawned.Count > 0)
            {
                instance = despawned[0];
                despawned.RemoveAt(0);
                spawned.Add(instance);
                spawnPool.Spawned(instance, true);
            }
            else
            {
                instance = SpawnNew();
            }
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", spawnPool, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        internal bool Despawn(Transform instance, bool reparent)
        {
            if (!spawned.Remove(instance))
            {
                return false;
            }
            despawned.Add(instance);
            spawnPool.Spawned(instance, false);
            instance.gameObject.BroadcastMessage("OnDespawned", spawnPool, SendMessageOptions.DontRequireReceiver);
            if (reparent)
            {
                instance.SetParent(spawnPool.transform);
            }
            instance.gameObject.SetActive(false);
            return true;
        }
    }
}
