// Stands in for Fabric's GetFabricManager accessor.
namespace Fabric
{
    public static class GetFabricManager
    {
        public static FabricManager Instance()
        {
            return FabricManager.s_instance;
        }
    }
}
