namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Target of the hit mode, counted as bubbles leave the board: for a collection level each one
    /// of the roof row, each devil for a destroy-devil level, each animal for a save-animal level.
    /// A saved ghost is counted when it reaches the target.
    /// </summary>
    public class HitGameTarget : BaseGameTarget
    {
        public override void OnBubbleRemoved(BubbleEntity bubble)
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            bool collected;
            switch (m_type)
            {
                case TargetType.Collection:
                    collected = bubble.m_gridSpace != null && bubble.m_gridSpace.m_hexPoint.Y == level.m_roofRowHeight;
                    break;
                case TargetType.DestroyDevil:
                    collected = bubble.m_bubbleType == BubbleType.Type.DevilBubble;
                    break;
                case TargetType.SaveAnimal:
                    collected = BubbleUtility.IsAnimalType(bubble.m_bubbleType);
                    break;
                default:
                    collected = false;
                    break;
            }
            if (collected)
            {
                OnCollectTarget();
            }
        }
    }
}
