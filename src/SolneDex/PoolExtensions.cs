/*
 * Adds extension methods for pooled spawning. RecyclableGameObject prefabs use a FastPool that is
 * created through FastPoolManager and cached on the prefab with SetPool. SpawnEntity creates the
 * pool lazily if none was made beforehand, and Despawn returns the instance to the pool it was
 * spawned from. The plain GameObject overloads simply forward to NormalPools.
 */
using UnityEngine;
using SolneDex.Bubble.FW;

namespace SolneDex
{
    public static class PoolExtensions
    {
        private static FastPool CreatePool(this GameObject prefab, int preloadCount, int capacity)
        {
            // If FastPoolManager already has a pool for this prefab, an error is logged and the
            // existing pool is returned instead of creating a second one.
            FastPool pool = FastPoolManager.GetPool(prefab);
            if (pool != null)
            {
                Debug.LogError("CreatePool fail, pool is exit for " + prefab);
                return pool;
            }
            pool = FastPoolManager.CreatePool(prefab, false, preloadCount, capacity, true);
            return pool;
        }

        public static FastPool CreatePool(this RecyclableGameObject prefab, int preloadCount, int capacity)
        {
            // The pool cached on the prefab is returned first, so repeated calls reuse one pool
            // and ignore the new counts.
            if (prefab.GetPool() != null)
            {
                return prefab.GetPool();
            }
            var pool = CreatePool(prefab.gameObject, preloadCount, capacity);
            prefab.SetPool(pool);
            return pool;
        }

        public static T SpawnEntity<T>(this T prefab) where T : RecyclableGameObject
        {
            var pool = prefab.GetPool();
            if (pool == null)
            {
                Debug.LogWarning("spawn with no pool created " + prefab.gameObject);
                // A missing pool is created here with 0 preload and 0 capacity, and a warning is
                // logged.
                pool = prefab.CreatePool(0, 0);
            }
            var ins = pool.FastInstantiate(null, true);
            // Pooled instances may come back inactive, so the instance is switched on before
            // OnSpawnInPool receives the pool.
            if (!ins.gameObject.activeSelf)
            {
                ins.gameObject.SetActive(true);
            }
            var entity = ins.GetComponent<T>();
            entity.OnSpawnInPool(pool);
            return entity;
        }

        public static void Despawn(this RecyclableGameObject entity)
        {
            var pool = entity.GetPool();
            // OnDespawn runs before the instance goes back to the pool. If there is no pool, the
            // object is destroyed outright after an error is logged.
            entity.OnDespawn();
            if (pool != null)
            {
                pool.FastDestroy(entity);
            }
            else
            {
                Debug.LogError("despawn with no pool " + entity.gameObject);
                GameObject.Destroy(entity.gameObject);
            }
        }

        public static GameObject SpawnFromPool(this GameObject prefab, Transform parent = null, bool active = true)
        {
            return NormalPools.SpawnFromPool(prefab, parent, active);
        }


        public static T SpawnFromPool<T>(this GameObject prefab, Transform parent = null, bool active = true)
            where T : MonoBehaviour
        {
            // GetComponent returns null if the spawned object has no T component.
            return NormalPools.SpawnFromPool(prefab, parent, active).GetComponent<T>();
        }

        public static void Despawn(this GameObject ins)
        {
            NormalPools.Despawn(ins);
        }
    }
}
