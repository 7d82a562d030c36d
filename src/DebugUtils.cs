/*
 * Wrappers over Unity's Debug log; assert logs an error on a false condition but neither throws
 * nor stops the caller.
 */
using UnityEngine;

public static class DebugUtils
{
    public static void assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed: " + message);
        }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
