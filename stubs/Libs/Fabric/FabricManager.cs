// Stands in for Fabric's FabricManager: the root of the audio components, found by name.
using UnityEngine;

namespace Fabric
{
    public class FabricManager : MonoBehaviour
    {
        internal static FabricManager s_instance;

        void Awake()
        {
            s_instance = this;
        }

        public Component GetComponentByName(string componentName)
        {
            foreach (var c in GetComponentsInChildren<Component>(true))
            {
                if (c.name == componentName) return c;
            }
            return null;
        }
    }
}
