// Stands in for PoolManager (Path-o-logical Games, PathologicalGames): PoolManager.Pools, the pools by name.
// The scenes that would hold the game's pools are not written: a pool asked for by name
// (indexer, TryGetValue) that nobody made is made blank on that first ask, as the scene would hold it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                TryGetValue(key, out pool);
                return pool;
            }
        }

        public SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            Remove(pool);
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        public bool ContainsKey(string poolName)
        {
            return Get(poolName) != null;
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            spawnPool = Get(poolName);
            if (spawnPool == null)
            {
                spawnPool = Create(poolName);
            }
            return true;
        }

        // Destroys the pool's GameObject (and so its instances) and forgets the pool.
        public bool Destroy(string poolName)
        {
            SpawnPool pool = Get(poolName);
            _pools.Remove(poolName);
            if (pool == null)
            {
                return false;
            }
            Object.Destroy(pool.gameObject);
            return true;
        }

        internal void Add(SpawnPool pool)
        {
            _pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool kept;
            if (_pools.TryGetValue(pool.poolName, out kept) && kept == pool)
            {
                _pools.Remove(pool.poolName);
            }
        }

        // A destroyed pool (its scene unloaded) no longer counts.
        private SpawnPool Get(string poolName)
        {
            SpawnPool pool;
            if (_pools.TryGetValue(poolName, out pool) && pool == null)
            {
                _pools.Remove(poolName);
                pool = null;
            }
            return pool;
        }
    }
}
