// Stands in for Fabric's GroupComponent: a node grouping child components (muting it mutes them).
namespace Fabric
{
    public class GroupComponent : Component
    {
    }
}
