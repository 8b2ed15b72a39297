using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// 对象池: inactive copies of a prefab kept under this object until they are needed.
    /// </summary>
    public class ObjectPoolManager : Manager {
        private class Pool {
            public GameObject prefab;
            public int maxSize;
            public Stack<GameObject> free = new Stack<GameObject>();
        }

        private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

        public void CreatePool(string poolName, int initSize, int maxSize, GameObject prefab) {
            Pool pool = new Pool();
            pool.prefab = prefab;
            pool.maxSize = maxSize;
            pools[poolName] = pool;
            for (int i = 0; i < initSize; i++) {
                Keep(pool, Instantiate(prefab));
            }
        }

        /// <summary>
        /// A pooled copy, or a new one when none is left.
        /// </summary>
        public GameObject Get(string poolName) {
            Pool pool = pools[poolName];
            while (pool.free.Count > 0) {
                GameObject go = pool.free.Pop();
                if (go != null) return go;
            }
            return Instantiate(pool.prefab);
        }

        /// <summary>
        /// Kept while the pool holds fewer than maxSize, else destroyed.
        /// </summary>
        public void Release(string poolName, GameObject go) {
            Pool pool = pools[poolName];
            if (pool.free.Count < pool.maxSize) {
                Keep(pool, go);
            } else {
                Destroy(go);
            }
        }

        private void Keep(Pool pool, GameObject go) {
            go.SetActive(false);
            go.transform.SetParent(transform);
            pool.free.Push(go);
        }
    }
}
