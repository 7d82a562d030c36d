// Stands in for Fabric's EventAction: what a posted event does to the components answering it.
namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        SetSwitch
    }
}
