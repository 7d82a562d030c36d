/*
 * Picks which of UIInOutAnimation's two animation sets plays: In shows, Out hides.
 */
namespace SolneDex.UI.InOut
{
    public enum UIAnimationType
    {
        In,
        Out,
    }
}
