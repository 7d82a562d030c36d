/*
 * Lazily finds the scene's one object of type T by type search and caches it in a static field
 * kept per T, so later reads skip the search.
 */
using System;
using UnityEngine;

public class CachedMonoBehavior<T> where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get {
            if (CachedMonoBehavior<T>._instance == null)
            {
                CachedMonoBehavior<T>._instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
 
                // This check runs only on a lookup read. When there are duplicates it logs and
                // still returns whichever object the search above found.
                if (UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 1)
                {
                    Debug.LogError("[Singleton] Something went really wrong " +
                                   " - there should never be more than 1 singleton!" +
                                   " Reopening the scene might fix it.");
                    return _instance;
                }
 
                if (CachedMonoBehavior<T>._instance == null)
                {
                    throw new InvalidOperationException();
                }
            }
 
            return CachedMonoBehavior<T>._instance;
        }
    }
}
