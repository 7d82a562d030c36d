/*
 * Declares a class that holds no fields, properties or methods.
 */
namespace SolneDex.Bubble.Play
{
    public class BubbleHitResult
    {
    }
}
