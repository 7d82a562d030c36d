/*
 * Marker event with no data; subscribers react to its type alone.
 */
namespace SolneDex.Bubble.Play.Event
{
    public class OnGameExitEvent
    {
    }
}
