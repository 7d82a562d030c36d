/*
 * Names the two bubble slots, First numbered 0 and Second 1.
 */
namespace SolneDex.Bubble.Play
{
    public enum BubbleSlotName
    {
        First = 0,
        Second,
    }
}
