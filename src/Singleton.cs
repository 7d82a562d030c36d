using UnityEngine;

/// <summary>
/// Finds the live T, or creates a GameObject named after T that holds it and survives scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Object.FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Unlike Instance, never creates one.
    /// </summary>
    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    protected virtual void OnApplicationQuit()
    {
    }
}
