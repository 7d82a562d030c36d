/*
 * Kinds of in-game tutorial; Inventory is the only one, value 0.
 */
namespace SolneDex.Bubble.Play
{
    public enum TutorialType
    {
        Inventory,
    }
}
