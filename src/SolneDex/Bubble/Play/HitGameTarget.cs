namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Target of the hit mode: for a collection level, each bubble that leaves the roof row is
    /// collected.
    /// </summary>
    public class HitGameTarget : BaseGameTarget
    {
        public override void OnBubbleRemoved(BubbleEntity bubble)
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            if (m_type == TargetType.Collection && bubble.m_gridSpace != null && bubble.m_gridSpace.m_hexPoint.Y == level.m_roofRowHeight)
            {
                OnCollectTarget();
            }
        }
    }
}
