using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes on a hidden object that survives scene loads.
/// </summary>
public static class MainThreadDispatcher
{
    private class Runner : MonoBehaviour
    {
    }

    private static Runner _runner;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_runner == null)
        {
            var go = new GameObject("MainThreadDispatcher");
            Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<Runner>();
        }
        return _runner.StartCoroutine(routine);
    }
}
