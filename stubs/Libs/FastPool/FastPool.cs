// Stands in for the FastPool asset's pool: clones of one prefab, reused after FastDestroy.
using System.Collections.Generic;
using UnityEngine;

public class FastPool
{
    readonly GameObject m_prefab;
    readonly Transform m_cacheRoot;
    readonly Stack<GameObject> m_cache = new Stack<GameObject>();
    readonly int m_preloadCount;
    readonly int m_capacity;
    readonly bool m_reparentOnDestroy;
    bool m_warmed;

    // capacity 0 keeps any number of cached clones; preloading happens now or on first use.
    internal FastPool(GameObject prefab, Transform cacheRoot, bool warmOnLoad, int preloadCount, int capacity, bool reparentOnDestroy)
    {
        m_prefab = prefab;
        m_cacheRoot = cacheRoot;
        m_preloadCount = preloadCount;
        m_capacity = capacity;
        m_reparentOnDestroy = reparentOnDestroy;
        if (warmOnLoad)
        {
            Warm();
        }
    }

    void Warm()
    {
        m_warmed = true;
        while (m_cache.Count < m_preloadCount)
        {
            var clone = Object.Instantiate(m_prefab, m_cacheRoot, false);
            clone.SetActive(false);
            m_cache.Push(clone);
        }
    }

    // A cached clone is reused (skipping clones destroyed meanwhile), else a new one is made.
    public GameObject FastInstantiate(Transform parent, bool activate)
    {
        if (!m_warmed)
        {
            Warm();
        }
        GameObject clone = null;
        while (clone == null && m_cache.Count > 0)
        {
            clone = m_cache.Pop();
        }
        if (clone == null)
        {
            clone = Object.Instantiate(m_prefab, parent, false);
        }
        else
        {
            Transform tr = clone.transform;
            tr.SetParent(parent, false);
            tr.localPosition = m_prefab.transform.localPosition;
            tr.localRotation = m_prefab.transform.localRotation;
            tr.localScale = m_prefab.transform.localScale;
        }
        if (activate)
        {
            clone.SetActive(true);
        }
        return clone;
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent, bool activate)
    {
        var clone = FastInstantiate(parent, activate);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }

    public T FastInstantiate<T>(Transform parent) where T : Component
    {
        return FastInstantiate(parent, true).GetComponent<T>();
    }

    // The clone is deactivated and kept for reuse, or destroyed when the cache is full.
    public void FastDestroy(GameObject clone)
    {
        if (m_cache.Contains(clone))
        {
            return;
        }
        if (m_capacity > 0 && m_cache.Count >= m_capacity)
        {
            Object.Destroy(clone);
            return;
        }
        clone.SetActive(false);
        if (m_reparentOnDestroy)
        {
            clone.transform.SetParent(m_cacheRoot, false);
        }
        m_cache.Push(clone);
    }

    public void FastDestroy<T>(T component) where T : Component
    {
        FastDestroy(component.gameObject);
    }

    // Destroys the clones waiting in the cache; clones in use are left to their scene.
    internal void DestroyCache()
    {
        while (m_cache.Count > 0)
        {
            Object.Destroy(m_cache.Pop());
        }
    }
}
