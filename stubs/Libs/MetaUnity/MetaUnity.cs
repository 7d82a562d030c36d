// Stands in for the iOS native ad bridge (MetaUnity): logs each call; no native side answers here.
using UnityEngine;

public static class MetaUnity
{
    public static string invokeMeta(int code, string json)
    {
        Debug.Log("[MetaUnity] invokeMeta " + code + " " + json);
        return string.Empty;
    }
}
