/*
 * Sets a layer on a GameObject and, depth first, on every descendant, however deeply nested.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public static class GameObjectHelper
    {
        public static void SetLayerRecursively(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }
    }
}
