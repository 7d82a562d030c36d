// Stands in for the FastPool asset's manager: finds or creates the pool of a prefab (or of a custom id).
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    static FastPoolManager s_instance;
    readonly Dictionary<GameObject, FastPool> m_prefabPools = new Dictionary<GameObject, FastPool>();
    readonly Dictionary<int, FastPool> m_idPools = new Dictionary<int, FastPool>();

    // Lives on a DontDestroyOnLoad object that also holds the cached clones.
    static FastPoolManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                var go = new GameObject("[FastPool]");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<FastPoolManager>();
            }
            return s_instance;
        }
    }

    // An existing pool for the prefab is returned as it is.
    public static FastPool CreatePool(GameObject prefab, bool warmOnLoad = true, int preloadCount = 0, int capacity = 0, bool reparentOnDestroy = true)
    {
        var pool = GetPool(prefab);
        if (pool == null)
        {
            pool = new FastPool(prefab, Instance.transform, warmOnLoad, preloadCount, capacity, reparentOnDestroy);
            Instance.m_prefabPools[prefab] = pool;
        }
        return pool;
    }

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = false)
    {
        FastPool pool;
        if (Instance.m_prefabPools.TryGetValue(prefab, out pool))
        {
            return pool;
        }
        return createIfNotExists ? CreatePool(prefab) : null;
    }

    public static FastPool GetPool(Component prefab, bool createIfNotExists = false)
    {
        return GetPool(prefab.gameObject, createIfNotExists);
    }

    public static FastPool GetPool(int id, GameObject prefab, bool createIfNotExists = false)
    {
        FastPool pool;
        if (!Instance.m_idPools.TryGetValue(id, out pool) && createIfNotExists)
        {
            pool = new FastPool(prefab, Instance.transform, true, 0, 0, true);
            Instance.m_idPools[id] = pool;
        }
        return pool;
    }

    public static IEnumerable<GameObject> PooledPrefabs
    {
        get { return Instance.m_prefabPools.Keys; }
    }

    // Forgets the prefab's pool and destroys its cached clones.
    public static void DestroyPool(GameObject prefab)
    {
        FastPool pool;
        if (Instance.m_prefabPools.TryGetValue(prefab, out pool))
        {
            Instance.m_prefabPools.Remove(prefab);
            pool.DestroyCache();
        }
    }
}
