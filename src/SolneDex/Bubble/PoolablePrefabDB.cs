/*
 * Looks up a poolable prefab by using a PrefabName value as an index into the serialized array.
 * The array order in the inspector must therefore match the enum order. A name beyond the array
 * length throws.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class PoolablePrefabDB : MonoBehaviour
    {

        [SerializeField]
        private EntityBase[] _poolableList;

        private static PoolablePrefabDB GetInstance()
        {
            return CachedMonoBehavior<PoolablePrefabDB>.Instance;
        }

        public static EntityBase GetPrefabByName(PrefabName name)
        {
            var instance = GetInstance();
            return instance._poolableList[(int)name];
        }
    }
}
