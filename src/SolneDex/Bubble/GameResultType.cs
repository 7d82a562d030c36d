/*
 * Result of a game: win, loss, or None, the zero default.
 */
namespace SolneDex.Bubble
{
    public enum GameResultType
    {
        None = 0,
        Win,
        Lost,
    }
}
