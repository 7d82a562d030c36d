using System.Collections.Generic;
using System.IO;
using SolneDex;
using SolneDex.Bubble;
using UnityEngine;

public static class GameUtil
{
    /// <summary>
    /// The outermost Canvas above rt (rt's own included).
    /// </summary>
    public static Canvas GetRootCanvas(RectTransform rt)
    {
        Canvas root = null;
        for (Transform t = rt; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null)
            {
                root = canvas;
            }
        }
        return root;
    }

    /// <summary>
    /// Projects a world-space rect to screen pixels through cam.
    /// </summary>
    public static Rect GetScreenRect(Rect worldRect, Camera cam)
    {
        Vector3 min = cam.WorldToScreenPoint(worldRect.min);
        Vector3 max = cam.WorldToScreenPoint(worldRect.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    public static Rect GetScreenRect(RectTransform rt, Camera cam)
    {
        Rect rect = rt.rect;
        return GetScreenRect(new Rect(rt.TransformPoint(rect.position), rt.TransformVector(rect.size)), cam);
    }

    /// <summary>
    /// A URL for WWW: StreamingAssets/folder/fileName, with "file://" except on Android.
    /// </summary>
    public static string GetStreamAssetFullPath(string folder, string fileName)
    {
        string path = Path.Combine(Application.streamingAssetsPath, folder, fileName);
        if (Application.platform != RuntimePlatform.Android)
        {
            path = "file://" + path;
        }
        return path;
    }

    public static void DrawGizmosRect(Rect rect)
    {
        Gizmos.DrawWireCube(rect.center, rect.size);
    }

    public static void DrawGizmosRect(Bounds bounds)
    {
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    /// <summary>
    /// Hex points are axial (X along the row, Y the row, growing upward); offset points are
    /// (column, row) with odd rows shifted half a cell right. Row -1 is odd.
    /// </summary>
    public static void HexPointToOffsetPoint(int x, int y, out int offsetX, out int offsetY)
    {
        offsetX = x + (y >> 1);
        offsetY = y;
    }

    public static Vector2Int HexPointToOffsetPoint(HexPoint p)
    {
        int x, y;
        HexPointToOffsetPoint(p.X, p.Y, out x, out y);
        return new Vector2Int(x, y);
    }

    public static HexPoint OffsetPointToHexPoint(int offsetX, int offsetY)
    {
        return new HexPoint(offsetX - (offsetY >> 1), offsetY);
    }

    public static HexPoint OffsetPointToHexPoint(Vector2Int p)
    {
        return OffsetPointToHexPoint(p.x, p.y);
    }

    /// <summary>
    /// Drops the pools of every pooled RecyclableGameObject prefab with their cached clones, so
    /// nothing pooled by a scene outlives it; the next CreatePool starts afresh.
    /// </summary>
    public static void DestroyAllRecycleGameObjectPool()
    {
        foreach (var prefab in new List<GameObject>(FastPoolManager.PooledPrefabs))
        {
            var recyclable = prefab != null ? prefab.GetComponent<RecyclableGameObject>() : null;
            if (recyclable == null)
            {
                continue;
            }
            FastPoolManager.DestroyPool(prefab);
            recyclable.SetPool(null);
        }
    }
}
