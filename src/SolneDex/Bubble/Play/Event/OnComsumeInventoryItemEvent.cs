/*
 * Event data naming a consumed inventory item type and a bubble type.
 */
namespace SolneDex.Bubble.Play.Event
{
    public class OnComsumeInventoryItemEvent
    {
        public GameItem.Type itemType;
        public BubbleType.Type bubbleType;
    }
}
