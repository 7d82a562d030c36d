using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.FW
{
    /// <summary>
    /// Pools of plain GameObjects, one per prefab. A despawned instance leaves its parent at once
    /// and waits, inactive, under a hidden root until it is spawned again.
    /// </summary>
    public static class NormalPools
    {
        private static Dictionary<GameObject, Stack<GameObject>> s_freeInstances = new Dictionary<GameObject, Stack<GameObject>>();
        private static Dictionary<GameObject, GameObject> s_prefabOfInstance = new Dictionary<GameObject, GameObject>();
        private static Transform s_poolRoot;

        public static GameObject SpawnFromPool(GameObject prefab, Transform parent, bool active)
        {
            GameObject ins = null;
            Stack<GameObject> free;
            if (s_freeInstances.TryGetValue(prefab, out free))
            {
                // Instances destroyed with their scene are skipped.
                while (ins == null && free.Count > 0)
                {
                    ins = free.Pop();
                }
            }
            if (ins == null)
            {
                ins = Object.Instantiate(prefab);
                s_prefabOfInstance[ins] = prefab;
            }
            ins.transform.SetParent(parent, false);
            ins.SetActive(active);
            return ins;
        }

        /// <summary>
        /// An object that did not come from a pool is destroyed.
        /// </summary>
        public static void Despawn(GameObject ins)
        {
            GameObject prefab;
            if (!s_prefabOfInstance.TryGetValue(ins, out prefab))
            {
                Object.Destroy(ins);
                return;
            }
            if (s_poolRoot == null)
            {
                GameObject root = new GameObject("NormalPools");
                root.SetActive(false);
                Object.DontDestroyOnLoad(root);
                s_poolRoot = root.transform;
            }
            ins.SetActive(false);
            ins.transform.SetParent(s_poolRoot, false);
            Stack<GameObject> free;
            if (!s_freeInstances.TryGetValue(prefab, out free))
            {
                free = new Stack<GameObject>();
                s_freeInstances[prefab] = free;
            }
            free.Push(ins);
        }
    }
}
