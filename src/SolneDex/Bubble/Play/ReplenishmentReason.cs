/*
 * Why a replenishment happened; Replenishment is 0 and Award follows as 1.
 */
namespace SolneDex.Bubble.Play
{
    public enum ReplenishmentReason
    {
        Replenishment = 0,
        Award,
    }
}
