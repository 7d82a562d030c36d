using UnityEngine;

/// <summary>
/// Simple extension method class to easily access and use the pooling and instantiating system.
/// </summary>
public static class FastPoolExtensions
{
    /// <summary>
    /// Instantiates a pooled clone of the prefab asset.
    /// Without a poolID the prefab asset's pool is used; with a poolID a custom number is used as its pool ID.
    /// The pool is created if it doesn't exist yet.
    /// </summary>
    /// <returns>The returned GameObject clone.</returns>
    /// <param name="sourcePrefab">The prefab asset.</param>
    /// <param name="position">The position of the clone.</param>
    /// <param name="rotation">The rotation of the clone.</param>
    /// <param name="parentTransform">Optional parent transform.</param>
    public static GameObject FastInstantiate(this GameObject sourcePrefab, Transform parentTransform = null)
    {
        // The true flag lets GetPool create the prefab's pool on first use, as the summary above
        // states.
        return FastPoolManager.GetPool(sourcePrefab, true).FastInstantiate(parentTransform, true);
    }
    public static GameObject FastInstantiate(this GameObject sourcePrefab, Vector3 position, Quaternion rotation, Transform parentTransform = null)
    {
        return FastPoolManager.GetPool(sourcePrefab, true).FastInstantiate(position, rotation, parentTransform, true);
    }
    /// <summary>
    /// The poolID overloads look the pool up by that number instead of by the prefab. This lets one
    /// prefab feed several separate pools.
    /// </summary>
    public static GameObject FastInstantiate(this GameObject sourcePrefab, int poolID, Transform parentTransform = null)
    {
        return FastPoolManager.GetPool(poolID, sourcePrefab, true).FastInstantiate(parentTransform, true);
    }
    public static GameObject FastInstantiate(this GameObject sourcePrefab, int poolID, Vector3 position, Quaternion rotation, Transform parentTransform = null)
    {
        return FastPoolManager.GetPool(poolID, sourcePrefab, true).FastInstantiate(position, rotation, parentTransform, true);
    }

    /// <summary>
    /// Gets called to destroy a GameObject by returning it to its pool.
    /// </summary>
    /// <param name="objectToDestroy">Object to destroy.</param>
    /// <param name="sourcePrefab">The prefab asset reference.</param>
    public static void FastDestroy(this GameObject objectToDestroy, GameObject sourcePrefab)
    {
        // This passes the same true flag that FastInstantiate uses, so the pool lookup by prefab
        // behaves the same on return as on spawn.
        FastPoolManager.GetPool(sourcePrefab, true).FastDestroy(objectToDestroy);
    }
    public static void FastDestroy(this GameObject objectToDestroy, Component sourcePrefab)
    {
        FastPoolManager.GetPool(sourcePrefab, true).FastDestroy(objectToDestroy);
    }
    public static void FastDestroy(this GameObject objectToDestroy, FastPool pool)
    {
        pool.FastDestroy(objectToDestroy);
    }
    public static void FastDestroy(this GameObject objectToDestroy, int poolID)
    {
        // The (GameObject) cast picks one GetPool overload for the null literal. With no prefab
        // and the flag false, this relies on a pool with this ID already existing.
        FastPoolManager.GetPool(poolID, (GameObject)null, false).FastDestroy(objectToDestroy);
    }
}
