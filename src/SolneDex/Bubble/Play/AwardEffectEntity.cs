namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// One award token flying to the shooter; AwardBubbleVisualEffect moves and despawns it.
    /// </summary>
    public class AwardEffectEntity : EntityBase
    {
        /// <summary>
        /// Place of the token in its chain, 0 for the first and minus two radii per token after.
        /// </summary>
        public float splineLenght;
    }
}
